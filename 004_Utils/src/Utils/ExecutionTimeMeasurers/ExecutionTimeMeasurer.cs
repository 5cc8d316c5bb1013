using System;
using System.Windows.Forms;

namespace Utils.ExecutionTimeMeasurers
{
    /// <summary>
    /// Для измерения времени исполнения функций. Подсчитывает реальное время на работу этой функций и 
    /// процессорное время приходящееся на весь процесс и на поток из которого запущена функция.
    /// 
    /// Возможные значения потраченного времени:
    /// Настоящее время = значени возвращенное DateTime.Now
    /// 
    /// cpuUtilizationPerProcess = время расчитанное через System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime
    /// Кернел + юзер.
    /// 
    /// cpuUtilizationPerThread = время расчитанное через класс ExecutionStopwatch.
    /// </summary>
    public class ExecutionTimeMeasurer
    {
        DateTime processingBegin;
        DateTime processingEnd;

        TimeSpan cpuUtilizationPerProcessBegin;
        TimeSpan cpuUtilizationPerProcessEnd;

        ExecutionStopwatch executionStopWatch;

        /// <summary>
        /// Start must be called before Stop and GetResult, because Stop uses the stopwatch that
        /// Start creates.
        /// </summary>
        public void Start()
        {
            // Wall-clock time comes from DateTime.Now, so a change to the system clock while
            // measuring skews TotalTime.
            processingBegin = DateTime.Now;
            // Process CPU time counts every thread of the process, so it can exceed wall-clock
            // time on several cores.
            cpuUtilizationPerProcessBegin = System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime;
            executionStopWatch = new ExecutionStopwatch();
            executionStopWatch.Start();
        }

        public void Stop()
        {
            processingEnd = DateTime.Now;
            cpuUtilizationPerProcessEnd = System.Diagnostics.Process.GetCurrentProcess().TotalProcessorTime;
            executionStopWatch.Stop();
        }

        public ProcessingTime GetResult()
        {
            ProcessingTime timeResult = new ProcessingTime();
            // TotalTime is wall-clock time, TotalProcessTime is the process CPU delta, and
            // TotalThreadTime is what the stopwatch measured.
            timeResult.TotalTime = processingEnd - processingBegin;
            timeResult.TotalProcessTime = cpuUtilizationPerProcessEnd - cpuUtilizationPerProcessBegin;
            timeResult.TotalThreadTime = executionStopWatch.Elapsed;

            return timeResult;
        }
    }

    public class ProcessingTime
    {
        public TimeSpan TotalTime { get; set; }
        public TimeSpan TotalProcessTime { get; set; }
        public TimeSpan TotalThreadTime { get; set; }

        /// <summary>
        /// The "mm" format drops hours, so a 1h02m span prints as 02 minutes; the last field holds
        /// microseconds.
        /// </summary>
        public string GetPrintString()
        {
            var result = string.Format("\r\nProcessingTime: TotalTime:        {0}" +
                "\r\nProcessingTime: TotalProcessTime: {1}" +
                "\r\nProcessingTime: TotalThreadTime:  {2}\r\n",

                TotalTime.ToString("mm':'ss':'ffffff"),
                TotalProcessTime.ToString("mm':'ss':'ffffff"),
                TotalThreadTime.ToString("mm':'ss':'ffffff"));

            return result;
        }
    }

}
