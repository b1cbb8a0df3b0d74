/*
 * Declares the StdCall entry points of the native scale library. Init registers the device id,
 * port number, baud rate and reading callback; Open and Close report success as bool.
 */
using System.Runtime.InteropServices;

namespace WELDAVIK.Weight.YH;

public static class YHA27EWeightNative
{
    /// <summary>
    /// Library path shared by every entry point below.
    /// </summary>
    internal const string Name = "/x64/WELDAVIK.Weigh.YH.AOT.dll";

    [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
    internal static extern bool YHA27_Init(string id, int port, int btl, YHA27EWeight.MyReadedWeight update);

    [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
    internal static extern bool YHA27_Open();

    [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
    internal static extern bool YHA27_Close();
}
