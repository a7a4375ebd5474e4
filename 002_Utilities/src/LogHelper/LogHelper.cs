/*
 * Thin static wrappers around one log4net logger named "Logger". Every error-style method writes
 * at Fatal level.
 */
using System;
using System.Windows;
using log4net;

namespace Utilities.LogHelper
{
    public static class LogHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger("Logger");

        public static void Info(string message)
        {
            Logger.Info(message);
        }

        public static void Debug(string message)
        {
            Logger.Debug(message);
        }

        /// <summary>
        /// This overload and Error(Exception) log only ex.Message, dropping the stack trace. Only
        /// Error(string, Exception) hands the exception itself to log4net.
        /// </summary>
        public static void Fault(Exception ex)
        {
            Logger.Fatal(ex.Message);
        }

        public static void Error(Exception ex)
        {
            Logger.Fatal(ex.Message);
        }

        public static void Error(string message, Exception ex)
        {
            Logger.Fatal(message, ex);
        }
    }
}
