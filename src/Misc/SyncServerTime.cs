/*
 * Sets the Windows local clock from a DateTime through the Win32 SetLocalTime call.
 */
using System;
using System.Runtime.InteropServices;

namespace EVDANO.Common.Misc
{
    public class SyncServerTime
    {
        /// <summary>
        /// Sequential layout with these eight 16-bit fields in this order matches the Win32
        /// SYSTEMTIME structure that the call reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public short year;
            public short month;
            public short dayOfWeek;
            public short day;
            public short hour;
            public short minute;
            public short second;
            public short milliseconds;
        }
        [DllImport("kernel32.dll")]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        public static bool SetDate(DateTime dt)
        {
            SYSTEMTIME st;

            st.year = (short)dt.Year;
            st.month = (short)dt.Month;
            // .NET DayOfWeek numbers Sunday as 0, the same numbering SYSTEMTIME uses.
            st.dayOfWeek = (short)dt.DayOfWeek;
            st.day = (short)dt.Day;
            st.hour = (short)dt.Hour;
            st.minute = (short)dt.Minute;
            st.second = (short)dt.Second;
            st.milliseconds = (short)dt.Millisecond;
            // Returns false when Windows refuses the change, for example when the process lacks
            // the right to set the system time.
            return SetLocalTime(ref st);

         
        }
        

    }
}
