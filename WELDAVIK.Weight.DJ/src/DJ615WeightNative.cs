/*
 * Declares the stdcall entry points of the native scale library at a fixed x64 path; Init takes a
 * MyReadedWeight delegate through which DJ615Weight receives each id pointer and weight.
 */
using System.Runtime.InteropServices;

namespace WELDAVIK.Weight.DJ
{
    public static class DJ615WeightNative
    {
        internal const string Name = "/x64/WELDAVIK.Weigh.DJ.AOT.dll";

        [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool Init(string id, int port, int btl, DJ615Weight.MyReadedWeight update);

        [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool Open();

        [DllImport(Name, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool Close();

    }
}
