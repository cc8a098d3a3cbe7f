/*
 * Creates a random Guid whose last six bytes are overwritten with the day count since the base
 * date and the time of day, both taken from local time.
 */
using System;
namespace EVDANO.Common.Misc
{
    public class CombGUID
    {
        public static Guid NewGUID()
        {
            var guidArray = System.Guid.NewGuid().ToByteArray();

            DateTime baseDate = new DateTime(1900, 1, 1);
            DateTime now = DateTime.Now;

            var days = new TimeSpan(now.Ticks - baseDate.Ticks);
            TimeSpan msecs = now.TimeOfDay;


            var daysArray = BitConverter.GetBytes(days.Days);
            // At 12:00:00 the time part is 43,200,000 ms divided by 3.333333, which gives about
            // 12,960,001.
            var msecsArray = BitConverter.GetBytes((long)(msecs.TotalMilliseconds / 3.333333));

            Array.Reverse(daysArray);
            Array.Reverse(msecsArray);

            Array.Copy(daysArray, daysArray.Length - 2, guidArray, guidArray.Length - 6, 2);
            Array.Copy(msecsArray, msecsArray.Length - 4, guidArray, guidArray.Length - 4, 4);

            return new Guid(guidArray);
        }
    }
}
