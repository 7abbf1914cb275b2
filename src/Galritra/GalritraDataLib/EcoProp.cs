using System;
using System.IO;
using System.Xml.Linq;

namespace GalritraDataLib
{
    /// <summary>
    /// The program's settings, kept in EcoProp.xml beside the program (shipped with it, holding the
    /// defaults): one element per setting. Save writes the current values back to that file.
    /// </summary>
    public static class EcoProp
    {
        private static readonly string FileName = Path.Combine(AppContext.BaseDirectory, "EcoProp.xml");
        private static readonly XElement Settings = File.Exists(FileName) ? XElement.Load(FileName) : new XElement("EcoProp");

        /// <summary>The name this copy runs under (given by /Name:), used as its log category.</summary>
        public static string ProcessName
        {
            get { return Get(nameof(ProcessName)); }
            set { Set(nameof(ProcessName), value); }
        }

        /// <summary>The folder of the user's settings, below the system drive's root.</summary>
        public static string GalritraUserSettings
        {
            get { return Get(nameof(GalritraUserSettings)); }
            set { Set(nameof(GalritraUserSettings), value); }
        }

        /// <summary>The recall-safe settings file in the GalritraUserSettings folder.</summary>
        public static string GalritraRecallSafeSettingFile
        {
            get { return Get(nameof(GalritraRecallSafeSettingFile)); }
            set { Set(nameof(GalritraRecallSafeSettingFile), value); }
        }

        /// <summary>The cue file that cues are stored in.</summary>
        public static string CurrentCueLocation
        {
            get { return Get(nameof(CurrentCueLocation)); }
            set { Set(nameof(CurrentCueLocation), value); }
        }

        /// <summary>Whether storing a cue also saves its entry in the cue list.</summary>
        public static bool SaveCueEntry
        {
            get { return bool.Parse(Get(nameof(SaveCueEntry), "false")); }
            set { Set(nameof(SaveCueEntry), value); }
        }

        /// <summary>Set while the automation objects store or recall their part of a cue.</summary>
        public static bool SyvotroLoad
        {
            get { return bool.Parse(Get(nameof(SyvotroLoad), "false")); }
            set { Set(nameof(SyvotroLoad), value); }
        }

        public static void Save()
        {
            lock (Settings)
            {
                Settings.Save(FileName);
            }
        }

        private static string Get(string name, string defaultValue = "")
        {
            lock (Settings)
            {
                return (string)Settings.Element(name) ?? defaultValue;
            }
        }

        private static void Set(string name, object value)
        {
            lock (Settings)
            {
                Settings.SetElementValue(name, value);
            }
        }
    }
}
