/*
 * Builds a fake serial line for driver tests. socat links two pseudo-terminals: the driver opens
 * one end, and the test writes raw frame bytes into the other. Weights the driver reports are
 * queued as id:weight strings. Call Start before Send or Next, and dispose to stop socat and
 * remove the links.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using WELDAVIK.IOT.Weight;
using Xunit;

// 静态事件和原生状态是共享的，测试不能并行
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELDAVIK.Weight.Tests
{
    /// <summary>
    /// socat 造的一对伪终端：驱动打开 COM{port}，写到 scale{port} 的字节就是秤发来的帧；
    /// 同时记下监听到的每个重量（id:weight）
    /// </summary>
    sealed class ScaleLine : IDisposable
    {
        readonly int _port;
        readonly string[] _links;
        readonly Process _socat;
        readonly FileStream _scale;
        /// <summary>
        /// Listen fills this on the driver's thread and Next drains it, so reports cross threads
        /// without extra locking.
        /// </summary>
        readonly BlockingCollection<string> _weights = new BlockingCollection<string>();

        public ScaleLine(int port)
        {
            _port = port;
            _links = new[] { "COM" + port, "scale" + port };
            // Stale links from an earlier run are removed first, so the wait below only ends once
            // this socat has created them.
            foreach (string link in _links) File.Delete(link);
            _socat = Process.Start("socat", $"pty,raw,echo=0,link={_links[0]} pty,raw,echo=0,link={_links[1]}");
            while (!File.Exists(_links[0]) || !File.Exists(_links[1])) Thread.Sleep(50);
            _scale = new FileStream(_links[1], FileMode.Open, FileAccess.Write);
        }

        /// <summary>
        /// 宿主的步骤：监听、Id、Init、Open
        /// </summary>
        public WeightBase Start(WeightBase weight)
        {
            weight.OnReadWeight += Listen;
            weight.Id = _links[0];
            Assert.True(weight.Init(_port));
            Assert.True(weight.Open());
            return weight;
        }

        /// <summary>
        /// 秤发出一段字节；先留时间给驱动读完上一段
        /// </summary>
        public void Write(string frame)
        {
            Thread.Sleep(300);
            // Latin1 turns each char below 256 into exactly one byte, so control characters reach
            // the driver unchanged.
            _scale.Write(Encoding.Latin1.GetBytes(frame));
            _scale.Flush();
        }

        public void Listen(string id, float weight) => _weights.Add($"{id}:{weight}");

        /// <summary>
        /// 下一个监听到的重量，超时则为 null
        /// </summary>
        public string Next(int timeout = 5000) => _weights.TryTake(out string weight, timeout) ? weight : null;

        /// <summary>
        /// 像连续发送的秤一样重复同一帧，直到驱动上报重量（Linux 上 SerialPort 的 DataReceived 偶尔漏报）
        /// </summary>
        public string Send(string frame)
        {
            string weight = null;
            // Runs at most ten rounds of a 300 ms pause plus a 300 ms wait, about six seconds,
            // before giving up with null.
            for (int i = 0; i < 10 && weight == null; i++)
            {
                Write(frame);
                weight = Next(300);
            }
            return weight;
        }

        public void Dispose()
        {
            // The write end is closed before socat is killed, and the links are deleted only after
            // socat has exited.
            _scale.Dispose();
            _socat.Kill();
            _socat.WaitForExit();
            foreach (string link in _links) File.Delete(link);
        }
    }
}
