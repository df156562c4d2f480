using System;
using UnityEngine;
using UnityEngine.UI;

namespace ThePit.Testing
{
    public class ConsoleLog : MonoBehaviour
    {
        public Text target;
        public ScrollRect scrollView;
        private int _lastLogChangeFrame;

        public void LogMessage(string msg)
        {
            // The newline goes before each message, so the log begins with a blank line after
            // ClearLog.
            target.text += Environment.NewLine;
            target.text += msg;
            _lastLogChangeFrame = Time.frameCount;
        }

        public void ClearLog()
        {
            target.text = string.Empty;
            LogMessage("=== Log Cleared ===");
        }

        private void LateUpdate()
        {
            //Scroll to the bottom of the log if text has changed...For the LogChange, use a delay, because changing in the middle of frame update will cause crash.
            if (_lastLogChangeFrame > Time.frameCount - 3 && null != scrollView)
            {
                scrollView.verticalScrollbar.value = 0.0f;
            }
        }
    }
}
