/*
 * Carries one input's state change: the WebIOParams it belongs to, the input's index, and its old
 * and new states. All four values are set once in the constructor and read back through get-only
 * properties.
 */
using System;

namespace com.bratanix
{
    public class InputStateChangedEventArgs : EventArgs
    {
        private readonly WebIOParams wprm;
        private readonly int inputIndex;
        private readonly WebIOParams.InputState oldState;
        private readonly WebIOParams.InputState newState;

        /// <summary>
        /// Stores the arguments as given and checks none of them, so a null wprm or any index
        /// passes through.
        /// </summary>
        public InputStateChangedEventArgs(WebIOParams wprm, int inputIndex, WebIOParams.InputState oldState, WebIOParams.InputState newState)
        {
            this.wprm = wprm;
            this.inputIndex = inputIndex;
            this.oldState = oldState;
            this.newState = newState;
        }

        public WebIOParams WebIOParams
        {
            get { return wprm; }
        }

        public int InputIndex
        {
            get { return inputIndex; }
        }

        public WebIOParams.InputState OldState
        {
            get { return oldState; }
        }

        public WebIOParams.InputState NewState
        {
            get { return newState; }
        }
    }
}
