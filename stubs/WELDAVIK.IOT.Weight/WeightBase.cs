// 替身：WELDAVIK IOT 平台（加载这些驱动的宿主程序）的称重驱动基类 WeightBase。
// 宿主不在本项目中，这里只给出驱动用到的成员。
namespace WELDAVIK.IOT.Weight
{
    /// <summary>
    /// 称重驱动基类（宿主替身）
    /// </summary>
    public abstract class WeightBase
    {
        /// <summary>
        /// 读取到重量的回调
        /// </summary>
        public delegate void ReadedWeight(string id, float weight);

        /// <summary>
        /// 驱动类型
        /// </summary>
        public abstract string Type { get; }

        /// <summary>
        /// 驱动名称
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// 读取重量事件
        /// </summary>
        public abstract event ReadedWeight OnReadWeight;

        /// <summary>
        /// 设备编码编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 串口号
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public float Weight { get; set; }

        public abstract bool Init(int port, int baudRate = 9600, string extendData = null);

        public abstract bool Open();

        public abstract bool Close();
    }
}
