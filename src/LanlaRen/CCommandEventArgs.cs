using System;

namespace LanlaRen
{
    /// <summary>
    /// Event Args for a Command.
    /// </summary>
    public class CCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor and exposed without a setter, so handlers all see the same
        /// command.
        /// </summary>
        private Command command;
        /// <summary>
        /// public member auto property to get the command.
        /// </summary>
        public Command Command
        {
            get
            {
                return command;
            }
        }
        /// <summary>
        /// CommandEventArgs constructor.
        /// </summary>
        /// <param name="cmd"></param>
        public CCommandEventArgs(Command cmd)
        {
            this.command = cmd;
        }
    }
}
