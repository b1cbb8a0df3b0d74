/*
 * Runs one scale driver from the command line. Arguments are a driver type, a serial port number
 * and an optional baud rate. It creates one instance of each driver and picks the one whose Type
 * matches the first argument. It subscribes a handler that prints each reading as id:weight, then
 * calls Init, then Open. It keeps reading until Enter is pressed, then closes the port. With no
 * match, or fewer than two arguments, it lists every driver's type and name instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WELDAVIK.IOT.Weight;

namespace WELDAVIK.Weight.YH
{
    internal class Program
    {
        private static void Weight_OnReadWeight(string id, float weight)
        {
            Console.WriteLine($"{id}:{weight}");
        }

        /// <summary>
        /// 启动：&lt;type&gt; &lt;port&gt; [baudRate]；没有或未知的类型时列出各驱动
        /// </summary>
        static void Main(string[] args)
        {
            WeightBase[] weights = { new YHA27EWeight(), new YHA12EWeight(), new YHA28EWeight(), new YHA9Weight(), new YHDS3Weight() };
            // A type alone is not enough, because a port is required. With only one argument the
            // driver list is shown. Example: "yh_ds3 3" selects YHDS3Weight on COM3 at 9600 baud.
            WeightBase weight = args.Length > 1 ? weights.FirstOrDefault(w => w.Type == args[0]) : null;
            if (weight == null)
            {
                foreach (WeightBase w in weights) Console.WriteLine($"{w.Type}\t{w.Name}");
                return;
            }
            // int.Parse throws on a non-numeric port, and nothing here catches it.
            int port = int.Parse(args[1]);
            int baudRate = args.Length > 2 ? int.Parse(args[2]) : 9600;
            // Id is set before Init because the native-backed drivers pass Id to their Init call.
            weight.Id = "COM" + port;
            // Subscribing before Open matters because YHDS3Weight.Open raises OnReadWeight
            // immediately with the current weight.
            weight.OnReadWeight += Weight_OnReadWeight;
            weight.Init(port, baudRate);
            if (!weight.Open()) Console.WriteLine($"打开串口失败：{weight.Id}");
            // Blocks the main thread so that callbacks keep printing until Enter is pressed.
            Console.ReadLine();
            weight.Close();
        }

        static void test()
        {
            string str = "02 53 2d 30 30 2e 30 31 38 6b 67 65 03 04 00 01";
            string data = "254,24,96,30,96,0,192,0,254,24,96,30,96,0,192,0,254,24";
            List<string> Source = new List<string>();
            string[] srcTemp = str.Split(' ');
            foreach (var item in srcTemp)
            {
                int b = int.Parse(item, System.Globalization.NumberStyles.HexNumber);
                Source.Add(b.ToString());
            }
            data = string.Join(",", Source);
            string[] Source1 = data.Split(',');
            byte[] byte2 = new byte[Source.Count];
            for (int i = 0; i < byte2.Length; i++)
            {
                byte2[i] = System.Convert.ToByte(Source1[i]);
            }

            List<byte> byteFrame = new List<byte>();
            byteFrame.AddRange(byte2);
            byte[] val = new byte[9];
            byteFrame.CopyTo(2, val, 0, 9);
            var frameText = Encoding.ASCII.GetString(byte2);
            var weightText = Encoding.ASCII.GetString(val);
        }
    }
}
