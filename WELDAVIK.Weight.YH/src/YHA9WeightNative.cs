/*
 * Declares the StdCall entry points the A9 driver calls. The library is the same one
 * YHA27EWeightNative uses, but the entry points are named Init, Open and Close instead of
 * YHA27_Init, YHA27_Open and YHA27_Close.
 */
using System.Runtime.InteropServices;

namespace WELDAVIK.Weight.YH;

public static class YHA9WeightNative
{
    /// <summary>
    /// Library path shared by every entry point below.
    /// </summary>
    internal const string Name = "/x64/WELDAVIK.Weigh.YH.AOT.dll";

    [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
    internal static extern bool Init(string id, int port, int btl, YHA9Weight.MyReadedWeight update);

    [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
    internal static extern bool Open();

    [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
    internal static extern bool Close();
}
