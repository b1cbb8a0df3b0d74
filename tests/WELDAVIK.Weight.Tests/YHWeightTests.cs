/*
 * Tests the DS3 driver over a ScaleLine, and tests the assembly's command-line entry point. The
 * DS3 frames are STX, eight digits, ETX and CRLF. The tests expect the digits to be read with two
 * decimals, so 00012345 gives 123.45.
 */
using System;
using System.IO;
using WELDAVIK.IOT.Weight;
using WELDAVIK.Weight.YH;
using Xunit;

namespace WELDAVIK.Weight.Tests
{
    public class YHWeightTests
    {
        const string Ds3Frame = "\u000200012345\u0003\r\n";

        [Fact]
        public void Ds3_ReportsLastWeightOnOpenThenFrame()
        {
            using ScaleLine line = new ScaleLine(84);
            WeightBase weight = line.Start(new YHDS3Weight());
            // Open itself reports the last weight, which is 0 before any frame arrives.
            Assert.Equal("COM84:0", line.Next());
            // 只到了一部分的帧不解析
            line.Write("\u0002000123");
            Assert.Null(line.Next(1000));
            Assert.Equal("COM84:123.45", line.Send(Ds3Frame));
            Assert.True(weight.Close());
        }

        [Fact]
        public void Ds3_SkipsRepeatsStrayBytesAndBadFrames()
        {
            using ScaleLine line = new ScaleLine(85);
            WeightBase weight = line.Start(new YHDS3Weight());
            // Drains the 0 reported on Open, so the next report must come from a frame.
            line.Next();
            Assert.Equal("COM85:123.45", line.Send(Ds3Frame));
            // 同样的重量不再上报；单独的杂字节被丢掉，之后的帧照读
            line.Write(Ds3Frame);
            line.Write("A");
            // Had the repeated 123.45 been reported, it would be taken here instead of 7.
            Assert.Equal("COM85:7", line.Send("\u000200000700\u0003\r\n"));
            // 非数字的帧不上报，之后的好帧照报
            line.Write("\u00020001x345\u0003\r\n");
            Assert.Equal("COM85:8", line.Send("\u000200000800\u0003\r\n"));
            weight.Close();
        }

        [Fact]
        public void Ds3_OpenFailsBeforeInitOrWithoutPort()
        {
            Assert.False(new YHDS3Weight().Open());
            WeightBase weight = new YHDS3Weight();
            weight.Init(86);
            // No socat pair exists for port 86, so Open fails with no COM86 link to open.
            Assert.False(weight.Open());
        }

        [Fact]
        public void Start_WithUnknownTypeListsDrivers()
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                // The unknown type "xx" makes the entry point print each driver as type, tab and
                // name, one per line.
                typeof(YHDS3Weight).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "xx", "5" } });
            }
            finally
            {
                // This is restored in finally, so a throwing entry point cannot leave Console
                // writing into the buffer.
                Console.SetOut(console);
            }
            Assert.Equal("yh_a27e\t耀华XK3190-A27+E,yh_a12e\t耀华XK3190-A12+E,yh_a28e\t耀华XK3190-A28+E,yh_a9\t耀华XK3190-A9,yh_ds3\t耀华XK3190-DS3",
                string.Join(",", output.ToString().TrimEnd().Split(Environment.NewLine)));
        }
    }
}
