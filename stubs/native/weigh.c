/*
 * Stand-in for the native serial drivers /x64/WELDAVIK.Weigh.DJ.AOT.dll and
 * /x64/WELDAVIK.Weigh.YH.AOT.dll, which are not part of this project. Only the exports that
 * DJ615WeightNative, YHA9WeightNative (Init/Open/Close) and YHA27EWeightNative (YHA27_*) call.
 * Opens COM<port> relative to the working directory, reads 16-byte frames that start with 0x02
 * and reports the number at the start of the 9 bytes from offset 2 (e.g. "-00.018kg").
 */
#include <fcntl.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <unistd.h>

typedef void (*weight_cb)(const char *id, float weight);

struct scale {
    char *id;
    char path[32];
    int baud;
    weight_cb cb;
    int fd;
    volatile int running;
    pthread_t reader;
};

static struct scale plain, yha27;

static speed_t speed_of(int baud)
{
    switch (baud) {
    case 1200: return B1200;
    case 2400: return B2400;
    case 4800: return B4800;
    case 19200: return B19200;
    case 38400: return B38400;
    case 57600: return B57600;
    case 115200: return B115200;
    default: return B9600;
    }
}

/* One byte, or 0 once Close has been asked for. */
static int read_byte(struct scale *s, unsigned char *b)
{
    while (s->running)
        if (read(s->fd, b, 1) == 1) return 1;
    return 0;
}

static void *read_frames(void *arg)
{
    struct scale *s = arg;
    unsigned char frame[16];
    char text[10];
    while (read_byte(s, frame)) {
        if (frame[0] != 0x02) continue;
        int n = 1;
        while (n < 16 && read_byte(s, frame + n)) n++;
        if (n < 16) break;
        memcpy(text, frame + 2, 9);
        text[9] = 0;
        s->cb(s->id, strtof(text, NULL));
    }
    return NULL;
}

static int scale_init(struct scale *s, const char *id, int port, int btl, weight_cb cb)
{
    free(s->id);
    s->id = strdup(id ? id : "");
    snprintf(s->path, sizeof s->path, "COM%d", port);
    s->baud = btl;
    s->cb = cb;
    return 1;
}

static int scale_open(struct scale *s)
{
    struct termios tio;
    s->fd = open(s->path, O_RDWR | O_NOCTTY);
    if (s->fd < 0) return 0;
    tcgetattr(s->fd, &tio);
    cfmakeraw(&tio);
    cfsetspeed(&tio, speed_of(s->baud));
    tio.c_cc[VMIN] = 0;
    tio.c_cc[VTIME] = 1; /* read returns every 0.1 s, so the reader sees Close */
    tcsetattr(s->fd, TCSANOW, &tio);
    s->running = 1;
    pthread_create(&s->reader, NULL, read_frames, s);
    return 1;
}

static int scale_close(struct scale *s)
{
    if (s->running) {
        s->running = 0;
        pthread_join(s->reader, NULL);
        close(s->fd);
    }
    return 1;
}

int Init(const char *id, int port, int btl, weight_cb cb) { return scale_init(&plain, id, port, btl, cb); }
int Open(void) { return scale_open(&plain); }
int Close(void) { return scale_close(&plain); }
int YHA27_Init(const char *id, int port, int btl, weight_cb cb) { return scale_init(&yha27, id, port, btl, cb); }
int YHA27_Open(void) { return scale_open(&yha27); }
int YHA27_Close(void) { return scale_close(&yha27); }
