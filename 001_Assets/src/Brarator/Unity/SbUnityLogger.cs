using System;
using NUtility.Shared.Logging;
using UnityEngine;

namespace Brarator.Unity {
    public class SbUnityLogger : IBraratorLogger, IDisposable {
        /// <summary>
        /// The one-argument form puts its text in the tag slot with no message, giving
        /// "[frame][text]".
        /// </summary>
        public static string LogFormat(string message) {
            return LogFormat(message, string.Empty);
        }

        /// <summary>
        /// Example: frame 120, tag "Net" and message "up" give "[120][Net] - up"; an empty message
        /// drops the dash part.
        /// </summary>
        public static string LogFormat(string tag, string message) {
            if (string.IsNullOrEmpty(message)) {
                return "[" + Time.frameCount + "][" + tag + "]";
            }

            return "[" + Time.frameCount + "][" + tag + "] - " + message;
        }

        public void Dispose() { }

        public void I(object sender, string callerMethodName, string log) {
            // A null sender is shown as "?" rather than throwing.
            var type = sender == null ? "?" : sender.GetType().Name;
            // Passing a UnityEngine.Object as context lets the console link the entry to that
            // object. A destroyed object compares equal to null through Unity's ==, so it falls
            // back to the plain call.
            var context = sender as UnityEngine.Object;
            var msg = type + "." + callerMethodName + ": " + log;
            if (context != null) {
                Debug.Log(msg, context);
            } else {
                Debug.Log(msg);
            }
        }

        /// <summary>
        /// Tag overloads never attach a context object.
        /// </summary>
        public void I(string senderTag, string callerMethodName, string log) {
            var msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.Log(msg);
        }

        /// <summary>
        /// Same output as I; both levels use Debug.Log.
        /// </summary>
        public void D(object sender, string callerMethodName, string log) {
            var type = sender == null ? "?" : sender.GetType().Name;
            var context = sender as UnityEngine.Object;
            var msg = type + "." + callerMethodName + ": " + log;
            if (context != null) {
                Debug.Log(msg, context);
            } else {
                Debug.Log(msg);
            }
        }

        public void D(string senderTag, string callerMethodName, string log) {
            var msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.Log(msg);
        }

        public void W(object sender, string callerMethodName, string log) {
            var type = sender == null ? "?" : sender.GetType().Name;
            var context = sender as UnityEngine.Object;
            var msg = type + "." + callerMethodName + ": " + log;
            if (context != null) {
                Debug.LogWarning(msg, context);
            } else {
                Debug.LogWarning(msg);
            }
        }

        public void W(string senderTag, string callerMethodName, string log) {
            var msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.LogWarning(msg);
        }

        public void E(object sender, string callerMethodName, Exception ex, bool sendEmail = true) {
            // Exception.ToString includes the type, message and stack trace, so the full trace
            // ends up in the error text.
            E(sender, callerMethodName, ex.ToString(), sendEmail);
        }

        public void E(string senderTag, string callerMethodName, Exception ex, bool sendEmail = true) {
            E(senderTag, callerMethodName, ex.ToString(), sendEmail);
        }

        public void E(object sender, string callerMethodName, string log, bool sendEmail = true) {
            var type = sender == null ? "?" : sender.GetType().Name;
            var context = sender as UnityEngine.Object;
            var msg = type + "." + callerMethodName + ": " + log;
            if (context != null) {
                Debug.LogError(msg, context);
            } else {
                Debug.LogError(msg);
            }
        }

        public void E(string senderTag, string callerMethodName, string log, bool sendEmail = true) {
            var msg = senderTag + "." + callerMethodName + ": " + log;
            Debug.LogError(msg);
        }
    }
}
