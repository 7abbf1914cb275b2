/*
 * A single call creates the dump file, then hands its handle and the process's handle to dbghelp's
 * MiniDumpWriteDump, with no exception record, user streams or callback.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace SharedResources
{
    /// <summary>
    /// Writes a dump of this process's memory (Windows' dbghelp) beside the program, named after
    /// the process and the time, for example "LanlaRen_20240131_142501.dmp".
    /// </summary>
    public static class MiniDumper
    {
        /// <summary>
        /// This dump type asks for all of the process's memory, so the file can be as large as the
        /// process.
        /// </summary>
        private const uint MiniDumpWithFullMemory = 0x2;

        [DllImport("dbghelp.dll", SetLastError = true)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, SafeFileHandle hFile, uint dumpType,
            IntPtr exceptionParam, IntPtr userStreamParam, IntPtr callbackParam);

        public static void ProcessMiniDump()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                // The time in the name is kept only to the second, and FileMode.Create replaces an
                // existing file, so two dumps in the same second leave only the later one.
                string fileName = Path.Combine(AppContext.BaseDirectory,
                    string.Format("{0}_{1:yyyyMMdd_HHmmss}.dmp", process.ProcessName, DateTime.Now));
                using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    MiniDumpWriteDump(process.Handle, (uint)process.Id, file.SafeFileHandle, MiniDumpWithFullMemory,
                        IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }
    }
}
