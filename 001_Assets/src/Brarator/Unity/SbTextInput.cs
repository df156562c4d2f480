/*
 * Wraps a UI InputField with activation, submit and clear rules, and registers itself with
 * SbKeyInput as the active input. On activation it can keep pushing the caret to the end of the
 * text for a few frames. Submit passes OnSubmit the text as it was before any clearing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Brarator.Unity {
    public class SbTextInput : SbBehaviour {
        public bool ClearOnSubmit;
        public bool ClearOnDeactivate;
        public bool ClearOnActivate;
        public bool KeepActiveAfterSubmit;

        // Flag which tells us to try and force the caret position to be at the end of the current text
        public bool ForceCaretToEndAfterActivate;

        public InputField Input;
        public Text InputPlaceholder;
        public Action<string> OnSubmit;

        /// <summary>
        /// Remaining caret-forcing attempts: ActivateInput sets 3, one is used at once and the rest
        /// in the next Updates.
        /// </summary>
        private int _forceCaretToEndFrameCount;

        public bool IsActiveInput => SbKeyInput.ActiveInput == this;

        public string PlaceholderText {
            get { return InputPlaceholder.text; }
            set { InputPlaceholder.text = value; }
        }

        public string Text {
            get { return Input.text; }
            set { Input.text = value; }
        }

        public void ActivateInput() {
            _forceCaretToEndFrameCount = 3;
            Input.ActivateInputField();
            SbKeyInput.SetActiveInput(this);
            TryForceCaretToEndPosition();
        }

        public void ActivateInput(string text, bool append) {
            // Appending joins with a space, so "hi" plus "there" gives "hi there"; an empty field
            // just takes the new text.
            if (append && !string.IsNullOrEmpty(Input.text)) {
                Input.text += " " + text;
            } else {
                Input.text = text;
            }

            ActivateInput();
        }

        public void DeactivateInput() {
            // When this is the active input, only the global active input is cleared here;
            // ClearOnDeactivate and field deactivation apply only in the other branch.
            if (IsActiveInput) {
                SbKeyInput.SetActiveInput(null);
            } else {
                if (ClearOnDeactivate) {
                    Text = string.Empty;
                }

                Input.DeactivateInputField();
            }
        }

        private void Update() {
            TryForceCaretToEndPosition();
        }

        /// <summary>
        /// Repeated over several frames because InputField finishes activating on a later update,
        /// which can reset the caret or selection.
        /// </summary>
        private void TryForceCaretToEndPosition() {
            // Force the caret to be at the end of the text
            if (!ForceCaretToEndAfterActivate) {
                return;
            }

            if (_forceCaretToEndFrameCount <= 0) {
                return;
            }

            _forceCaretToEndFrameCount--;

            var length = Input.text.Length;
            // Putting the caret, focus and anchor all at the end collapses any selection to an
            // empty one there.
            Input.caretPosition = length;
            Input.selectionFocusPosition = length;
            Input.selectionAnchorPosition = length;
        }

        public void Submit() {
            // Cached first so OnSubmit gets the submitted text even when ClearOnSubmit empties the
            // field.
            var cachedText = Text;
            if (ClearOnSubmit) {
                Text = string.Empty;
            }

            if (SbConfigManager.IS_MOBILE || !KeepActiveAfterSubmit) {
                DeactivateInput();
            } else {
                // Re-activating passes the current text, which is already empty if ClearOnSubmit
                // is set.
                ActivateInput(Text, false);
            }

            if (OnSubmit != null) {
                OnSubmit(cachedText);
            }
        }

        public void Set(string hint, int characterLimit, InputField.ContentType content, InputField.CharacterValidation validation, InputField.InputType inputType,
            TouchScreenKeyboardType keyboardType, InputField.LineType lineType) {
            Input.characterLimit = characterLimit;
            Input.contentType = content;
            Input.characterValidation = validation;
            Input.inputType = inputType;
            Input.keyboardType = keyboardType;
            Input.lineType = lineType;
            Text = string.Empty;
            PlaceholderText = hint;
        }
    }
}
