/*
 * Reads the DS3 scale directly through a managed SerialPort. Init creates COMn with 8 data bits,
 * no parity, one stop bit and the given baud rate, and hooks DataReceived. Open opens the port and
 * broadcasts the current weight. Each DataReceived call, under a lock, looks for header byte 2 and
 * reads 11 more bytes. It decodes bytes 1 to 8 as ASCII digits with two implied decimals and
 * raises OnReadWeight only when the value changes. Init must run before Open or Close, since SP is
 * null until then.
 */
using WELDAVIK.IOT.Weight;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Text;

namespace WELDAVIK.Weight.YH
{
    public class YHDS3Weight : WeightBase
    {
        protected SerialPort SP;
        string _lastValue = string.Empty;
        object _locker = new object();

        /// <summary>
        /// 驱动类型
        /// </summary>
        public override string Type => "yh_ds3";

        /// <summary>
        /// 驱动名称
        /// </summary>
        public override string Name => "耀华XK3190-DS3";
        /// <summary>
        /// DS3驱动自定义的读取重量事件
        /// </summary>
        public override event ReadedWeight OnReadWeight;

        /// <summary>
        /// 是否已经打开
        /// </summary>
        public bool Opened = false;
        /// <summary>
        ///  初始化
        /// </summary>
        /// <param name="port"></param>
        /// <param name="baudRate"></param>
        /// <returns></returns>
        public override bool Init(int port, int baudRate = 9600, string extendData = null)
        {
            Port = port;
            #region 初始化串口
            // A second Init keeps the existing port and its original baud rate, and still returns
            // true.
            if (SP == null)
            {
                string portName = "COM" + port.ToString();
                SP = new SerialPort(portName);
                SP.BaudRate = baudRate;
                //设置无奇偶效验
                SP.Parity = Parity.None;
                SP.DataBits = 8;
                SP.StopBits = StopBits.One;
                //注册事件
                SP.DataReceived += SP_DataReceived;
                Console.WriteLine("初始化YH DS3驱动程序成功！");
            }
            #endregion
            // Always true; problems opening the port only surface in Open.
            return true;
        }

        private void SP_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                #region 读取硬件数据

                // Serializes handler runs so that two events cannot interleave reads from the same
                // buffer.
                lock (_locker)
                {
                    // Close may have run between the event firing and the lock being taken.
                    if (!SP.IsOpen) return;
                    //2就是我们每次发送过来的数据的包头
                    byte bg = Convert.ToByte(SP.ReadByte());
                    // Any byte other than 2 is consumed and dropped, so the reader resynchronises
                    // on the next header.
                    if (bg == 2)
                    {
                        // If the frame is incomplete, the header already read is lost, and the
                        // rest of the frame is skipped on later events until another 2 arrives.
                        if (SP.BytesToRead < 11) return;
                        //然后按字节一个一个读取可以读到后面的各位
                        byte[] buf = new byte[12];
                        buf[0] = bg;
                        SP.Read(buf, 1, 11);
                        // Drops whatever followed the frame, so each event yields at most one
                        // reading, the first complete frame.
                        SP.DiscardInBuffer();
                        List<byte> byteFrame = new List<byte>();
                        byteFrame.AddRange(buf);
                        float weight = ConvertWeight(byteFrame);
                        // Unchanged readings raise no event.
                        if (weight == Weight) return;
                        if (OnReadWeight != null)
                        {
                            OnReadWeight(Id, weight);
                            // Weight only advances while a subscriber exists; without one it keeps
                            // its earlier value.
                            Weight = weight;
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Read timeouts and parse failures from ConvertWeight end here, so one bad frame
                // does not stop later events.
                Console.WriteLine("串口操作失败：" + ex.Message);
            }
        }
        /// <summary>
        /// 转换重量到浮点型
        /// </summary>
        /// <param name="byteFrame"></param>
        /// <returns></returns>
        /// 2 ：起始字符
        /// 第1~8字节：ASCII码重量，末两位为小数
        private float ConvertWeight(List<byte> byteFrame)
        {
            //截取重量
            byte[] val = new byte[8];
            // Skips the header at index 0 and takes the eight weight characters at indexes 1 to 8.
            byteFrame.CopyTo(1, val, 0, 8);
            string weightStr = Encoding.ASCII.GetString(val);
            if (weightStr.Length > 3)
            {
                // Eight decoded bytes always give an eight-character string, so the point is
                // always inserted. Example: "00012345" becomes "000123.45", which parses to
                // 123.45.
                weightStr = weightStr.Insert(weightStr.Length - 2, ".");
            }
            // Throws FormatException if the frame holds non-numeric bytes; the caller catches it.
            return float.Parse(weightStr);
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns></returns>
        public override bool Open()
        {
            // Stays false unless SP.Open succeeds, or the port was already open.
            bool result = false;
            try
            {
                // If already opened, the port is not reopened, but the method still returns true
                // and rebroadcasts.
                if (!Opened) SP.Open();
                result = true;
                //将重量广播出去
                Opened = true;
                if (OnReadWeight != null)
                {
                    // Sends the last stored weight right away, so subscribers have a value before
                    // the next frame arrives.
                    OnReadWeight(Id, Weight);
                }
            }
            catch (Exception ex)
            {
                // Also reached before Init, when SP is still null; the result stays false.
                Console.WriteLine("YH DS3串口打开失败：{0} ", ex.Message);
            }
            return result;
        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        public override bool Close()
        {
            // Closing an already closed port is skipped; Opened is reset either way so that Open
            // can open the port again.
            if (SP.IsOpen) SP.Close();
            Opened = false;
            return true;
        }
    }
}
