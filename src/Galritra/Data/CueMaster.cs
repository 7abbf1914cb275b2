using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GalritraClassLib.Properties;
using GalritraDataLib;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Data
{
    /// <summary>
    /// The cue store. A cue is one XML file:
    /// <code>
    /// &lt;Cue&gt;
    ///   &lt;Channel Name="InputChannel001" Type="Input"&gt;
    ///     &lt;Object Name="InputFader"&gt;&lt;Value Name="Fader"&gt;-12.5&lt;/Value&gt;&lt;Value Name="Mute"&gt;1&lt;/Value&gt;&lt;/Object&gt;
    ///     ...
    /// </code>
    /// One Channel per audio engine object (channel, group, FX unit, audio device), one Object per
    /// automation object of it (its XmlAutoObjTag), one Value per state variable the cue saves (its
    /// XmlTag). The cue file used last is kept until the file changes, since a recall reads every
    /// value of it and a store writes it section by section.
    /// </summary>
    public class CueMaster
    {
        internal const string ChannelElement = "Channel";
        internal const string ObjectElement = "Object";
        internal const string ValueElement = "Value";
        private static readonly object CueFileLock = new object();
        private static string keptPath;
        private static DateTime keptTime;
        private static XDocument keptCue;

        public CueSyvoTro SyvoTro { get; } = new CueSyvoTro();

        /// <summary>
        /// Whether every cue file in the folder of the current cue (EcoProp.CurrentCueLocation) is
        /// well-formed XML, so that a recall does not stop half way. Without that folder there is no
        /// cue file to check.
        /// </summary>
        public static bool XmlValidateAll()
        {
            string cueFile = EcoProp.CurrentCueLocation;
            string folder = string.IsNullOrEmpty(cueFile) ? null : Path.GetDirectoryName(Path.GetFullPath(cueFile));
            if (folder == null || !Directory.Exists(folder))
            {
                return true;
            }
            foreach (string file in Directory.EnumerateFiles(folder, "*.xml"))
            {
                try
                {
                    XDocument.Load(file);
                }
                catch (XmlException ex)
                {
                    Logger.Write(string.Format("Cue file {0} is not valid: {1}", file, ex.Message), ClassSettings.Default.ProcessName);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads one value of a cue: the Value xmlTag of the Object channelID in the Channel
        /// channelName, from cueDocument or, when that is null, from the cue file cuePath. value is
        /// left as it is when the cue holds no such value.
        /// </summary>
        public static void ReadCueValue(string cuePath, XDocument cueDocument, string channelName, string channelID, string xmlTag,
            ref string value)
        {
            lock (CueFileLock)
            {
                XElement found = Child(Child(Child((cueDocument ?? Load(cuePath)).Root, ChannelElement, channelName),
                    ObjectElement, channelID), ValueElement, xmlTag);
                if (found != null)
                {
                    value = found.Value;
                }
            }
        }

        /// <summary>
        /// Puts a Channel section into the cue file cuePath in place of the one of the same name,
        /// making the file if there is none.
        /// </summary>
        internal static void SaveSection(string cuePath, XElement section)
        {
            lock (CueFileLock)
            {
                XDocument cue = File.Exists(cuePath) ? Load(cuePath) : new XDocument(new XElement("Cue"));
                Child(cue.Root, ChannelElement, (string)section.Attribute("Name"))?.Remove();
                cue.Root.Add(section);
                cue.Save(cuePath);
                Keep(cuePath, cue);
            }
        }

        /// <summary>Sets one value of the cue file cuePath, adding it where the cue has none.</summary>
        internal void WriteCueValue(string cuePath, string channelName, string channelID, string xmlTag, string value)
        {
            lock (CueFileLock)
            {
                XDocument cue = Load(cuePath);
                XElement channel = Child(cue.Root, ChannelElement, channelName, true);
                Child(Child(channel, ObjectElement, channelID, true), ValueElement, xmlTag, true).Value = value;
                cue.Save(cuePath);
                Keep(cuePath, cue);
            }
        }

        private static XDocument Load(string cuePath)
        {
            if (cuePath != keptPath || File.GetLastWriteTimeUtc(cuePath) != keptTime)
            {
                Keep(cuePath, XDocument.Load(cuePath));
            }
            return keptCue;
        }

        private static void Keep(string cuePath, XDocument cue)
        {
            keptPath = cuePath;
            keptTime = File.GetLastWriteTimeUtc(cuePath);
            keptCue = cue;
        }

        /// <summary>The element of parent with that element name and Name, made if asked for; null if none.</summary>
        internal static XElement Child(XElement parent, string element, string name, bool make = false)
        {
            XElement child = parent?.Elements(element).FirstOrDefault(c => (string)c.Attribute("Name") == name);
            if (child == null && make)
            {
                parent.Add(child = new XElement(element, new XAttribute("Name", name)));
            }
            return child;
        }
    }

    /// <summary>
    /// The cue a store is writing: each object adds its values (AutomationSurfaceObject.StoreCueItem),
    /// then SaveSyvotro writes those of one audio engine object as its section of the cue file
    /// CurrentCueLocation.
    /// </summary>
    public class CueSyvoTro
    {
        private XElement section = new XElement(CueMaster.ChannelElement);

        public string CurrentCueLocation { get; set; }

        /// <summary>Whether the store also saves the cue's entry in the cue list (EcoProp.SaveCueEntry).</summary>
        public bool SyvotroSaveCueEntryFlag { get; set; }

        internal void AddValue(StaticCueData.ChannelType channelType, string xmlAutoObjTag, string xmlTag, string value)
        {
            section.SetAttributeValue("Type", channelType);
            CueMaster.Child(section, CueMaster.ObjectElement, xmlAutoObjTag, true)
                .Add(new XElement(CueMaster.ValueElement, new XAttribute("Name", xmlTag), value));
        }

        /// <summary>Writes the values added since the last call as the section objectName.</summary>
        public void SaveSyvotro(string objectName)
        {
            section.SetAttributeValue("Name", objectName);
            CueMaster.SaveSection(CurrentCueLocation, section);
            section = new XElement(CueMaster.ChannelElement);
        }
    }
}
