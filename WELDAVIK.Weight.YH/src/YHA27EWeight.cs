/*
 * Drives the scale through a native library rather than a managed SerialPort. Init puts a managed
 * handler into OnMyReadWeight and hands that delegate, with Id, port and baud rate, to the native
 * YHA27_Init. Native readings arrive as an ANSI id pointer and a float; the handler stores Weight
 * and raises the static OnReadWeightGlobal. Because OnReadWeight forwards to that static event, a
 * subscriber on any instance, including the A12E and A28E subclasses, receives readings from every
 * instance, and only the id tells them apart. Init must be called before Open.
 */
using System;
using System.IO.Ports;
using WELDAVIK.IOT.Weight;
using System.Runtime.InteropServices;

namespace WELDAVIK.Weight.YH;

public class YHA27EWeight : WeightBase
{
    /// <summary>
    /// The native callback signature; id arrives as a pointer to an ANSI string, not as a managed
    /// string.
    /// </summary>
    public delegate void MyReadedWeight(IntPtr id, float weight);

    string _lastValue = string.Empty;
    object _locker = new object();

    /// <summary>
    /// 驱动类型
    /// </summary>
    public override string Type => "yh_a27e";

    /// <summary>
    /// 驱动名称
    /// </summary>
    public override string Name => "耀华XK3190-A27+E";

    /// <summary>
    /// 定义自己的事件
    /// </summary>
    public override event ReadedWeight OnReadWeight
    {
        // Adding a handler here subscribes it to the static event shared by all instances, not to
        // this instance.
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

    public override bool Init(int port, int baudRate = 9600, string extendData = null)
    {
        Port = port;
        // The instance keeps the delegate passed to native code referenced through this event
        // field.
        OnMyReadWeight += YHA27EWeight_OnMyReadWeight;
        return YHA27EWeightNative.YHA27_Init(Id, port, baudRate, OnMyReadWeight);
    }

    private void YHA27EWeight_OnMyReadWeight(IntPtr idInt, float weight)
    {
        // The id comes from the native side, so it is the id given at Init, not necessarily the
        // current Id property.
        string id = Marshal.PtrToStringAnsi(idInt);
        // Weight is stored before subscribers run, so they can read the new value from the
        // instance.
        Weight = weight;
        if (OnReadWeightGlobal != null) OnReadWeightGlobal(id, weight);
    }

    /// <summary>
    /// 打开串口
    /// </summary>
    /// <returns></returns>
    public override bool Open()
    {
        return YHA27EWeightNative.YHA27_Open();
    }

    /// <summary>
    /// 关闭串口
    /// </summary>
    /// <returns></returns>
    public override bool Close()
    {
        return YHA27EWeightNative.YHA27_Close();
    }
}
