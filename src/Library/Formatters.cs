/*
 * Formats a minute count as hours and two-digit minutes, so 125 becomes "2:05".
 */
using System;

namespace OptimeTable.Core.Library
{
    public static class Formatters
    {
        public static string FromTime(int time) {
            
            return String.Format("{0}:{1}", time / 60, (time % 60).ToString("D2"));
        }
    }
}
