using System;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra
{
    /// <summary>The audio engine's fixed names and values, and the framework's error report.</summary>
    public static class Globals
    {
        /// <summary>The audio engine's object that holds the rack-wide state variables.</summary>
        public const string STR_AudioRackName = "AudioRack";
        /// <summary>The audio engine's object that holds the bus setup (names, modes, widths).</summary>
        public const string STR_AudioDeviceName = "AudioDevice";

        /// <summary>The rack status state variable's values; it starts at 0.</summary>
        public enum AudioDeviceStatus : byte
        {
            ReadyNow = 1,
        }

        /// <summary>Meter slots in the engine's meter block: 16 blocks of 12.</summary>
        public static int meterMappingdataGetLength()
        {
            return 192;
        }

        public static void ReportMsgError(Exception ex)
        {
            Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName);
        }
    }
}
