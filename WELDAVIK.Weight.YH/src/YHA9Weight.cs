using System;
using System.IO.Ports;
using WELDAVIK.IOT.Weight;

namespace WELDAVIK.Weight.YH;

public class YHA9Weight : WeightBase
{
    public delegate void MyReadedWeight(IntPtr id, float weight);

    string _lastValue = string.Empty;
    object _locker = new object();

    /// <summary>
    /// 驱动类型
    /// </summary>
    public override string Type => "yh_a9";

    /// <summary>
    /// 驱动名称
    /// </summary>
    public override string Name => "耀华XK3190-A9";

    /// <summary>
    /// 定义自己的事件
    /// </summary>
    public override event ReadedWeight OnReadWeight
    {
        add { OnReadWeightGlobal += value; }
        remove { OnReadWeightGlobal -= value; }
    }

    /// <summary>
    /// 全局回调事件
    /// </summary>
    public static event ReadedWeight OnReadWeightGlobal;

    /// <summary>
    /// 自定义的接口参数
    /// </summary>
    public event MyReadedWeight OnMyReadWeight;

    /// <summary>
    /// 是否已经打开
    /// </summary>
    public bool Opened = false;

    /// <summary>
    /// Works like YHA27EWeight but uses the YHA9WeightNative entry points.
    /// </summary>
    public override bool Init(int port, int baudRate = 9600, string extendData = null)
    {
        Port = port;
        OnMyReadWeight += YHA9Weight_OnMyReadWeight;
        return YHA9WeightNative.Init(Id, port, baudRate, OnMyReadWeight);
    }

    /// <summary>
    /// The id from the native side, not the instance, tells which device a weight belongs to.
    /// </summary>
    private void YHA9Weight_OnMyReadWeight(IntPtr idInt, float weight)
    {
        string id = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(idInt);
        Weight = weight;
        if (OnReadWeightGlobal != null) OnReadWeightGlobal(id, weight);
    }

    /// <summary>
    /// 打开串口
    /// </summary>
    /// <returns></returns>
    public override bool Open()
    {
        return YHA9WeightNative.Open();
    }

    /// <summary>
    /// 关闭串口
    /// </summary>
    /// <returns></returns>
    public override bool Close()
    {
        return YHA9WeightNative.Close();
    }
}
