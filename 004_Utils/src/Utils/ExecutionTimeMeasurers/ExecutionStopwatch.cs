/*
 * Measures the CPU time the calling thread spends between Start and Stop, reading per-thread
 * counters through P/Invoke. Elapsed is only the difference of the two stored readings. It is zero
 * before either call, and it holds a stale or negative value if Start is called again without a
 * later Stop.
 */
namespace Utils.ExecutionTimeMeasurers
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Measures the processor time (kernel + user) of the calling thread between Start and Stop,
    /// which must both be called on the same thread: GetThreadTimes on Windows, the thread's CPU
    /// clock elsewhere.
    /// </summary>
    public class ExecutionStopwatch
    {
        /// <summary>
        /// The clock id passed to clock_gettime to read the calling thread's CPU time.
        /// </summary>
        const int CLOCK_THREAD_CPUTIME_ID = 3;

        [StructLayout(LayoutKind.Sequential)]
        struct Timespec
        {
            /// <summary>
            /// IntPtr fields take the pointer size of the process, so the struct matches the native
            /// timespec layout in 32-bit and 64-bit processes alike.
            /// </summary>
            public IntPtr Seconds;
            public IntPtr Nanoseconds;
        }

        [DllImport("kernel32.dll")]
        static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll")]
        static extern bool GetThreadTimes(IntPtr hThread, out long creationTime, out long exitTime, out long kernelTime, out long userTime);

        [DllImport("libc", EntryPoint = "clock_gettime")]
        static extern int ClockGetTime(int clockId, out Timespec time);

        TimeSpan startTime;
        TimeSpan endTime;

        public TimeSpan Elapsed
        {
            get { return endTime - startTime; }
        }

        public void Start()
        {
            startTime = GetThreadProcessorTime();
        }

        public void Stop()
        {
            endTime = GetThreadProcessorTime();
        }

        static TimeSpan GetThreadProcessorTime()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                long creationTime, exitTime, kernelTime, userTime;
                GetThreadTimes(GetCurrentThread(), out creationTime, out exitTime, out kernelTime, out userTime);
                // GetThreadTimes reports times in 100-nanosecond units, the same unit as a
                // TimeSpan tick, so the sum converts directly.
                return TimeSpan.FromTicks(kernelTime + userTime);
            }

            Timespec time;
            ClockGetTime(CLOCK_THREAD_CPUTIME_ID, out time);
            // Nanoseconds are divided by 100 to get ticks. For example, 2 s and 500,000,000 ns
            // give 20,000,000 + 5,000,000 = 25,000,000 ticks, which is 2.5 s.
            return TimeSpan.FromTicks(time.Seconds.ToInt64() * TimeSpan.TicksPerSecond + time.Nanoseconds.ToInt64() / 100);
        }
    }
}
