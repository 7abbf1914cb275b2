using System.Runtime.InteropServices;

namespace CentralTableClasses
{
    /// <summary>What the desktop offers for placing the program's windows.</summary>
    public static class WindowPositions
    {
        private const int SM_CMONITORS = 80;

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int nIndex);

        /// <summary>The number of screens on the desktop (Windows).</summary>
        public static int NumberofMonitors
        {
            get { return GetSystemMetrics(SM_CMONITORS); }
        }
    }
}
