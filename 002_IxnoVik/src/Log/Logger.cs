using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace IxnoVik.Log
{
    /// <summary>
    /// The game's log. While Active, each message becomes one line "time [TYPE] message" in the
    /// log file opened by Initialize (IxnoVik.log beside the game, started afresh each run) and in
    /// the debug output. Messages may come from the loading threads, so writes are serialized.
    /// </summary>
    public static class Logger
    {
        private const string LOG_FILE_NAME = "IxnoVik.log";

        private static readonly object _lock = new object();
        private static StreamWriter _writer;

        /// <summary>
        /// Messages are dropped while false.
        /// </summary>
        public static bool Active { get; set; }

        /// <summary>
        /// Opens a new, empty log file. Lines are flushed as they are written, so the log is
        /// complete even when the game stops on an error.
        /// </summary>
        public static void Initialize()
        {
            lock (_lock)
            {
                if (_writer != null)
                    _writer.Dispose();

                _writer = new StreamWriter(Path.Combine(AppContext.BaseDirectory, LOG_FILE_NAME), false);
                _writer.AutoFlush = true;
            }
        }

        public static void Log(Log_Type type, string message)
        {
            if (!Active)
                return;

            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture)
                + " [" + type + "] " + message;

            lock (_lock)
            {
                if (_writer != null)
                    _writer.WriteLine(line);
            }
            Debug.WriteLine(line);
        }
    }
}
