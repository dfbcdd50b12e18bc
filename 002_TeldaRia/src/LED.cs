using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace TeldaRia
{
    /// <summary>
    /// The vibrator of the device, switched through the notification LED driver of coredll.
    /// </summary>
    public class LED
    {
        private const int NLED_SETTINGS_INFO_ID = 2;
        private const int VibratorLed = 1;

        [StructLayout(LayoutKind.Sequential)]
        private struct NLED_SETTINGS_INFO
        {
            public int LedNum;
            public int OffOnBlink;
            public int TotalCycleTime;
            public int OnTime;
            public int OffTime;
            public int MetaCycleOn;
            public int MetaCycleOff;
        }

        [DllImport("coredll.dll")]
        private static extern bool NLedSetDevice(int nDeviceId, ref NLED_SETTINGS_INFO pInput);

        /// <summary>
        /// Switches the vibrator on, waits, and switches it off again.
        /// </summary>
        public void Vibrate(int milliseconds)
        {
            NLED_SETTINGS_INFO info = new NLED_SETTINGS_INFO();
            info.LedNum = VibratorLed;
            info.OffOnBlink = 1;
            NLedSetDevice(NLED_SETTINGS_INFO_ID, ref info);
            Thread.Sleep(milliseconds);
            info.OffOnBlink = 0;
            NLedSetDevice(NLED_SETTINGS_INFO_ID, ref info);
        }
    }
}
