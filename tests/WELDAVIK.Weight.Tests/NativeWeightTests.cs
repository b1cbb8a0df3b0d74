/*
 * Runs each native-library driver through a socat pseudo-terminal pair, sends two frames, and
 * checks that each reported weight is tagged with the COM id.
 */
using System;
using WELDAVIK.IOT.Weight;
using WELDAVIK.Weight.DJ;
using WELDAVIK.Weight.YH;
using Xunit;

namespace WELDAVIK.Weight.Tests
{
    /// <summary>
    /// 通过原生库读串口的驱动：顶尖 OS2、耀华 A27+E、A9
    /// </summary>
    public class NativeWeightTests
    {
        [Theory]
        [InlineData(typeof(DJ615Weight), 81)]
        [InlineData(typeof(YHA27EWeight), 82)]
        [InlineData(typeof(YHA9Weight), 83)]
        public void ReportsEachFrameWithItsId(Type driver, int port)
        {
            using ScaleLine line = new ScaleLine(port);
            WeightBase weight = line.Start((WeightBase)Activator.CreateInstance(driver));
            // Init 之后才加的监听也收到重量
            float late = 0;
            weight.OnReadWeight += (id, w) => late = w;
            // The reported text is the Id set by Start, a colon, then the parsed weight, so
            // -00.018 comes back as -0.018.
            Assert.Equal($"COM{port}:-0.018", line.Send("\u0002S-00.018kge\u0003\u0004\u0000\u0001"));
            Assert.Equal($"COM{port}:12.345", line.Send("\u0002S+12.345kge\u0003\u0004\u0000\u0001"));
            Assert.Equal(12.345f, weight.Weight);
            Assert.True(weight.Close());
            // A handler added after Open still received the last frame's weight.
            Assert.Equal(12.345f, late);
        }
    }
}
