// Stand-in for UnityEngine.Debug, ILogger, ILogHandler and LogType (Unity engine): every Debug call
// goes through Debug.logger's log handler; the default handler writes to the console.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);

        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }

        void Log(LogType logType, object message);

        void Log(LogType logType, object message, Object context);
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
        }

        public ILogHandler logHandler { get; set; }

        public void Log(LogType logType, object message)
        {
            Log(logType, message, null);
        }

        public void Log(LogType logType, object message, Object context)
        {
            logHandler.LogFormat(logType, context, "{0}", message == null ? "Null" : message.ToString());
        }

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            logHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, Object context)
        {
            logHandler.LogException(exception, context);
        }
    }

    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            var line = args == null || args.Length == 0 ? format : string.Format(format, args);
            Console.WriteLine(logType == LogType.Log ? line : logType + ": " + line);
        }

        public void LogException(Exception exception, Object context)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Debug
    {
        public static ILogger logger { get; } = new Logger(new ConsoleLogHandler());

        public static void Log(object message)
        {
            logger.Log(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            logger.Log(LogType.Log, message, context);
        }

        public static void LogWarning(object message)
        {
            logger.Log(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            logger.Log(LogType.Warning, message, context);
        }

        public static void LogError(object message)
        {
            logger.Log(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            logger.Log(LogType.Error, message, context);
        }

        public static void LogException(Exception exception)
        {
            logger.LogException(exception, null);
        }

        public static void LogException(Exception exception, Object context)
        {
            logger.LogException(exception, context);
        }
    }
}
