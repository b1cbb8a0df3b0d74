using WELDAVIK.IOT.Weight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace WELDAVIK.Weight.DJ
{
    class Program
    {
        private static void Weight_OnReadWeight(string id, float weight)
        {
            Console.WriteLine(id + ":" + weight.ToString());
        }

        /// <summary>
        /// 启动：&lt;port&gt; [baudRate]
        /// </summary>
        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            int baudRate = args.Length > 1 ? int.Parse(args[1]) : 9600;
            DJ615Weight weight = new DJ615Weight();
            weight.Id = "COM" + port;
            weight.OnReadWeight += Weight_OnReadWeight;
            weight.Init(port, baudRate);
            if (!weight.Open()) Console.WriteLine("打开串口失败：" + weight.Id);
            Console.ReadLine();
            weight.Close();
        }

        private static void test()
        {
            /**
             * 02 53 2d 30 30 2e 30 31 38 6b 67 65 03 04 00 01
             * 2   Start
             * 53  S means stable status
             * 2d  Weight negative sign
             * 30  Weight 0
             * 30  Weight 0
             * 2e  Weight .
             * 30  Weight 0
             * 31  Weight 1
             * 38  Weight 8
             * 6b  Unit kg
             * 67  g Means gross weight
             * e  Unit e means end of weightvalue
             * 03  End
             * 04  Check sum with 0x04 = (xor 'S' ^ '-'^0 ^ 0 ^ '.'^ ...‘k’) xor 0x04 = 00
             * 00  ZERO
             * 01  CRC16
            */

            string values = "02 53 2d 30 30 2e 30 31 38 6b 67 65 03 04 00 01";
            // The literal is always replaced below before it is read.
            string decimalText = "254,24,96,30,96,0,192,0,254,24,96,30,96,0,192,0,254,24";
            List<string> decimals = new List<string>();
            // Each space-separated token is parsed as hex, so "2d" becomes 45 and "6b" becomes
            // 107; a token that is not hex throws.
            foreach(string s in values.Split(' '))
            {
                int i=   Int32.Parse(s, System.Globalization.NumberStyles.HexNumber);
                decimals.Add(i.ToString());
            }
            // The decimal strings are joined and split again, then converted to bytes; a value
            // above 255 would make Convert.ToByte throw.
            decimalText = string.Join(",", decimals);
            string[] vals = decimalText.Split(',');
            byte[] bys = new byte[decimals.Count];
           
            for(int i=0;i<bys.Length;i++)
            {
                bys[i] = Convert.ToByte(vals[i]);
            }
            List<byte> bytes = new List<byte>();
            bytes.AddRange(bys);
           
            byte[] newBytes = new byte[9];
            // Takes the nine bytes from index 2, the sign through the last weight digit, so
            // weightText reads as the signed weight text "-00.018".
            bytes.CopyTo(2, newBytes, 0, 9);

            string frameText = Encoding.ASCII.GetString(bys);

            string weightText = Encoding.ASCII.GetString(newBytes);
        }
    }
}
