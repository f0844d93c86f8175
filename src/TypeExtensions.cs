/*
 * Formats a time in seconds as mm:ss, or as mm:ss:cc with hundredths of a second.
 */
using UnityEngine;

namespace SolveTec
{
    public static class TypeExtensions
    {
        //mm:ss
        public static string FloatToFormattedTime(this float floatTime)
        {
            var minutes = Mathf.Floor(floatTime / 60);
            var seconds = Mathf.Floor(floatTime % 60);

            // 125 seconds gives 2 minutes and 5 seconds, so "02:05".
            return string.Format("{0:00}:{1:00}", minutes, seconds);
        }

        public static string FloatToFormattedTimeMS(this float floatTime)
        {
            var minutes = Mathf.Floor(floatTime / 60);
            var seconds = Mathf.Floor(floatTime % 60);
            var milliSeconds = floatTime * 1000;
            // The last field is hundredths: 65.25 gives 65250, then 250, then 25, so "01:05:25".
            milliSeconds = Mathf.Floor(milliSeconds % 1000 / 10);


            return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, milliSeconds);
        }
    }
}
