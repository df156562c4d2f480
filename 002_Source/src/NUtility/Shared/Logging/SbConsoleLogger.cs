using System;
using System.IO;

namespace NUtility.Shared.Logging
{
    /// <summary>
    /// Writes to the console, for programs that run without Unity. Errors go to standard error.
    /// </summary>
    public class SbConsoleLogger : IBraratorLogger
    {
        private readonly bool _debug;

        public SbConsoleLogger(bool debug = false)
        {
            _debug = debug;
        }

        public bool Debug => _debug;

        public void I(object sender, string callerMethodName, string log)
        {
            Write(Console.Out, "I", GetTag(sender), callerMethodName, log);
        }

        public void I(string senderTag, string callerMethodName, string log)
        {
            Write(Console.Out, "I", senderTag, callerMethodName, log);
        }

        public void D(object sender, string callerMethodName, string log)
        {
            if (_debug)
                Write(Console.Out, "D", GetTag(sender), callerMethodName, log);
        }

        public void D(string senderTag, string callerMethodName, string log)
        {
            if (_debug)
                Write(Console.Out, "D", senderTag, callerMethodName, log);
        }

        public void W(object sender, string callerMethodName, string log)
        {
            Write(Console.Out, "W", GetTag(sender), callerMethodName, log);
        }

        public void W(string senderTag, string callerMethodName, string log)
        {
            Write(Console.Out, "W", senderTag, callerMethodName, log);
        }

        public void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            E(GetTag(sender), callerMethodName, ex.ToString(), sendEmail);
        }

        public void E(string senderTag, string callerMethodName, Exception ex, bool sendEmail = true)
        {
            E(senderTag, callerMethodName, ex.ToString(), sendEmail);
        }

        public void E(object sender, string callerMethodName, string log, bool sendEmail = true)
        {
            E(GetTag(sender), callerMethodName, log, sendEmail);
        }

        public void E(string senderTag, string callerMethodName, string log, bool sendEmail = true)
        {
            Write(Console.Error, "E", senderTag, callerMethodName, log);
        }

        private static string GetTag(object sender)
        {
            return sender == null ? "?" : sender.GetType().Name;
        }

        private static void Write(TextWriter writer, string level, string tag, string callerMethodName, string log)
        {
            writer.WriteLine("[" + DateTime.Now.ToString("HH:mm:ss.fff") + "][" + level + "] " + tag + "." + callerMethodName + ": " + log);
        }
    }
}
