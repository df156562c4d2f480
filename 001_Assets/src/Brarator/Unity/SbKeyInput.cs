/*
 * Provides a shared, frame-based key lock and a lookup of the selected text input. A caller takes
 * the lock with LockThisFrame. CanTestKeys and the Enter and Tab helpers then answer true only for
 * that caller until the lock expires or is released.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Brarator.Unity
{
    public static class SbKeyInput
    {
        private static object _lockObject;
        private static int _lockFrame;
        private static bool _lockEscapeKey;

        public static SbTextInput ActiveInput
        {
            get
            {
                if (EventSystem.current == null)
                    throw new Exception("EventSystem is null");

                var obj = EventSystem.current.currentSelectedGameObject;
                if (obj == null)
                    return null;

                return obj.GetComponent<SbTextInput>();
            }
        }

        internal static void SetActiveInput(SbTextInput input)
        {
            SbTextInput current = ActiveInput;
            if (current == input)
            {
                return;
            }

            if (input == null)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(input.gameObject);
            }

            // The previous input is deactivated only after the selection has moved.
            if (current != null)
            {
                current.DeactivateInput();
            }
        }

        public static bool HasLock(object sender)
        {
            return _lockFrame > Time.frameCount && _lockObject == sender;
        }

        public static bool CanTestKeys(object sender)
        {
            // Expired locks are cleared here, lazily, rather than when they run out.
            if (_lockFrame <= Time.frameCount)
            {
                _lockObject = null;
                _lockEscapeKey = false;
            }

            return _lockObject == null || _lockObject == sender;
        }

        public static bool GetEscapeKeyDown(object sender)
        {
            // Escape stays readable by every caller unless the lock was taken with lockEscapeKey.
            return (!_lockEscapeKey || CanTestKeys(sender)) && Input.GetKeyDown(KeyCode.Escape);
        }

        public static bool GetEnterDown(object sender)
        {
            return CanTestKeys(sender) && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter));
        }

        public static bool GetTabDown(object sender)
        {
            return CanTestKeys(sender) && Input.GetKeyDown(KeyCode.Tab);
        }

        public static void LockThisFrame(object sender, bool lockEscapeKey)
        {
            // A lock taken on frame f expires at f + 2, so it covers frames f and f + 1. A second
            // call on frame f throws, even from the same sender, while a call on f + 1 replaces
            // the lock.
            int frame = Time.frameCount + 2;
            if (_lockFrame >= frame)
                throw new Exception(sender + " tried to lock input when it was already locked");

            _lockObject = sender;
            _lockFrame = frame;
            _lockEscapeKey = lockEscapeKey;
        }

        public static void ReleaseLock(object sender)
        {
            if (_lockObject != sender)
                return;

            _lockObject = null;
            // Resetting to int.MinValue lets the next LockThisFrame succeed at once.
            _lockFrame = int.MinValue;
            _lockEscapeKey = false;
        }
    }
}
