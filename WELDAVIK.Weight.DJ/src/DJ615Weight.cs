/*
 * Connects a scale to a native driver library and relays its readings as WeightBase events. Init
 * hands the instance Id, port, baud rate and a callback to native code. Each reading that arrives
 * through that callback updates Weight and is re-raised on a static event, which OnReadWeight
 * subscribes to. Open and Close pass no id to their native calls.
 */
using WELDAVIK.IOT.Weight;
using System;
using System.Runtime.InteropServices;

namespace WELDAVIK.Weight.DJ
{
    public class DJ615Weight : WeightBase
    {
        public override string Type
        {
            get { return "dj_os2"; }
        }

        public override string Name
        {
            get { return "顶尖OS2"; }
        }

        /// <summary>
        /// Because add and remove forward to the static event, handlers added through any instance
        /// also hear other instances' readings.
        /// </summary>
        public override event WeightBase.ReadedWeight OnReadWeight
        {
            add { OnReadWeightGlobal += value; }
            remove { OnReadWeightGlobal -= value; }
        }

        public static event WeightBase.ReadedWeight OnReadWeightGlobal;

        public event MyReadedWeight OnMyReadWeight;

        private string _lastValue = string.Empty;
        private object _locker = new object();
        public bool Opened = false;

        public DJ615Weight()
        {
        }

        public override bool Init(int port, int baudRate = 9600, string extendData = null)
        {
            base.Port = port;
            OnMyReadWeight += DJ615Weight_OnMyReadWeight;
            return DJ615WeightNative.Init(base.Id, port, baudRate, OnMyReadWeight);
        }

        private void DJ615Weight_OnMyReadWeight(IntPtr idInt, float weight)
        {
            // Native code passes the id as a pointer to an ANSI string.
            string id = Marshal.PtrToStringAnsi(idInt);
            base.Weight = weight;
            if (OnReadWeightGlobal != null)
            {
                OnReadWeightGlobal(id, weight);
            }
        }

        public override bool Open()
        {
            return DJ615WeightNative.Open();
        }

        public override bool Close()
        {
            return DJ615WeightNative.Close();
        }

        public delegate void MyReadedWeight(IntPtr id, float weight);
    }
}
