/*
 * Parses 24-hour "hh:mm" strings and moves the machine's local clock through the Win32
 * SetLocalTime call. SynchronizeDateTime adds a measured offset to the current time and passes the
 * result to SetWindowsDateTime. SetWindowsDateTime copies each DateTime part into a SYSTEMTIME
 * struct, logs the new time, calls the native function and, on success, raises the static
 * DateTimeChanged event with a null sender. Both clock methods catch exceptions and log them as
 * warnings through MessageManager instead of letting them propagate.
 */
using Lantedor.QualaZo.Common.Diagnostics;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Lantedor.QualaZo.Common
{
    public sealed class Time
    {
        /// <summary>
        /// Raised when the DateTime is changed in the current session.
        /// </summary>
        public static event EventHandler DateTimeChanged;

        /// <summary>
        /// Takes a time string in the format "hh:mm" (24-hour time) and returns the hours and minutes as a 2-element array
        /// of Int32; element 0 represents the hours, 1 the minutes. <br></br>
        /// Returns null of the input string isn't correctly formatted
        /// </summary>
        /// <param name="pTime">string to be formatted</param>
        /// <returns>int[] where element 0 represents the hours, 1 the minutes</returns>
        public static int[] GetHourMinute(string pTime)
        {
            // A null pTime throws NullReferenceException here instead of returning null.
            if (!pTime.Contains(":"))
                return null; // invalid
            // Splitting on ':' decides the shape: "7:05" gives two parts and ends as {7, 5}, while
            // "12:30:00" gives three and returns null.
            string[] Hms = pTime.Split(':');
            if (Hms.Length != 2)
                return null; // invalid
            int[] hourMinute = new int[2];
            // Non-numeric text such as "ab:10" returns null, as do a bad colon count and an
            // out-of-range number; leading zeros are fine,
            // and "07" reads as 7.
            if (!int.TryParse(Hms[0], out hourMinute[0]))
                return null; // invalid
            // Hours must fall in 0–23, so "24:00" and "-1:00" both return null before the minutes
            // are read.
            if (hourMinute[0] < 0 || hourMinute[0] > 23)
                return null; // invalid
            if (!int.TryParse(Hms[1], out hourMinute[1]))
                return null; // invalid
            if (hourMinute[1] < 0 || hourMinute[1] > 59)
                return null;// invalid
            return hourMinute;
        }

        /// <summary>
        /// Sets the local time of the device system clock.
        /// </summary>
        /// <param name="newDateTime">time to be set</param>
        /// <returns>0 if success, -1 if exception is thrown, or the error code otherwise</returns>
        public static int SetWindowsDateTime(DateTime newDateTime)
        {
            try
            {
                // The struct is filled field by field; wDayOfWeek takes the DayOfWeek enum value,
                // which counts from Sunday = 0.
                SYSTEMTIME st = new SYSTEMTIME();

                st.wYear = (ushort)newDateTime.Year;
                st.wMonth = (ushort)newDateTime.Month;
                st.wDayOfWeek = (ushort)newDateTime.DayOfWeek;
                st.wDay = (ushort)newDateTime.Day;
                st.wHour = (ushort)newDateTime.Hour;
                st.wMinute = (ushort)newDateTime.Minute;
                st.wSecond = (ushort)newDateTime.Second;
                st.wMilliseconds = (ushort)newDateTime.Millisecond;

                // The log line is written before the native call, so it appears even when the set
                // fails.
                MessageManager.This.PostInfo("Time", "Setting local time: " + newDateTime.ToString(@"yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));

                // Success is recognised only when SetLocalTime returns 1; any other result makes
                // the method return the code from GetLastError instead of 0.
                if (SetLocalTime(ref st) != 1)
                {
                    //An error occurred when setting the time.
                    return Marshal.GetLastWin32Error();
                }
                else
                {
                    SetLocalTime(ref st);
                    // Subscribers hear about the change only on the success path, after the clock
                    // has already moved.
                    if (DateTimeChanged != null)
                    {
                        DateTimeChanged(null, new EventArgs());
                    }
                    return 0;
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the logging call above, is logged and mapped
                // to -1 instead of propagating.
                MessageManager.This.PostWarning("Time", "Problem in SetWindowsDateTime()", e);
                return -1;
            }
        }

        /// <summary>
        /// Synchronizes Windows clock with cloud clock. Using last measured offset and applying it to the current time we should
        /// achieve a synchronized clock.
        /// </summary>
        /// <param name="offsetInMs">offset in milliseconds to apply to the current time</param>
        public static DateTime SynchronizeDateTime(double offsetInMs)
        {
            try
            {
                // An offset of exactly zero skips the clock write entirely, so no SetLocalTime
                // call is made and no DateTimeChanged event is raised when there is nothing to
                // correct.
                if (0.0 == offsetInMs)
                {
                    return DateTime.Now;
                }

                // The offset is applied to the current local time: 1500 moves the clock 1.5 s
                // ahead and -250 moves it a quarter second back. The int result of
                // SetWindowsDateTime is not checked, so on failure this still returns the
                // unchanged DateTime.Now.
                SetWindowsDateTime(DateTime.Now.AddMilliseconds(offsetInMs));
                MessageManager.This.PostInfo("Time", $"SynchronizeDateTime({offsetInMs}) returns {DateTime.Now}");
                return DateTime.Now;
            }
            catch (Exception ex)
            {
                MessageManager.This.PostWarning("Time", "Faulted exception in SynchronizeClock", ex);
                return DateTime.Now;
            }
        }

        // Native structures

        private struct SYSTEMTIME
        {
            /// <summary>
            /// Field order and 16-bit widths must stay exactly as declared, because the struct is
            /// passed by reference to native code that reads these eight fields in this sequence.
            /// </summary>
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        // Native functions ......................................................
        [DllImport("kernel32.dll")]
        private static extern uint GetLastError();

        /// <summary>
        /// Retrieves the current system time.
        /// </summary>
        /// <param name="lpSystemTime">pointer to a SYSTEMTIME structure to receive the current system date and time.</param>
        [DllImport("coredll.dll")]
        private static extern void GetSystemTime(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Sets the current local time and date. A process must have the SE_SYSTEMTIME_NAME privilege to use this function.
        /// </summary>
        /// <param name="lpSystemTime">pointer to a SYSTEMTIME structure that contains the current local date and time. Use the GetLocalTime() function to obtain the SYSTEMTIME data type.</param>
        /// <returns>Nonzero if successful, or zero otherwise.</returns>
        [DllImport(@"kernel32.dll", SetLastError = true)]
        private static extern uint SetLocalTime(ref SYSTEMTIME lpSystemTime);

        /// <summary>
        /// Sets the date and time according to Coordinated Universal Time (UTC) or Greenwich Mean Time (GMT).
        /// </summary>
        /// <param name="lpSystemTime">pointer to a SYSTEMTIME structure that contains the current system date and time.</param>
        /// <returns>Nonzero if successful, or zero otherwise. </returns>
        [DllImport("coredll.dll")]
        private static extern uint SetSystemTime(ref SYSTEMTIME lpSystemTime);
    }
}
