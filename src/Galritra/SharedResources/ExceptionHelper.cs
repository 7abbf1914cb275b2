using System;
using System.Diagnostics;

namespace SharedResources
{
    /// <summary>Reads where an exception came from, for the log.</summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// The source line the exception was thrown at, or 0 when the code has no symbols.
        /// </summary>
        public static int GetExceptionLine(Exception ex)
        {
            StackFrame frame = new StackTrace(ex, true).GetFrame(0);
            return frame == null ? 0 : frame.GetFileLineNumber();
        }
    }
}
