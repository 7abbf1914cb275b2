/*
 * Converts between a command description held in GMDef with its DESC list and a nested XML string.
 * MakeXMLFromGMDef builds the text by string concatenation in one of two shapes chosen by cue:
 * CMD/MODULE/DATA/DESC or CMD/MODULE/SECTION/UNIT/PARAM. MakeGMDefFromXML reads only the second
 * shape and keeps just its first PARAM. CommandMSG also carries addressing fields such as port,
 * UDP, delay and repeat settings, but the two conversion methods read none of them.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;


namespace LanlaRen
{
    /// <summary>
    /// One descriptor: a type, a text value and a maximum; MakeXMLFromGMDef never writes DescMax.
    /// </summary>
    public struct DESC
    {
        public string DESCType;
        public string DescValue;
        public string DescMax;
        public DESC(string _DESCType, string _DescValue, string _DescMax)
        {
            DESCType = _DESCType;
            DescValue = _DescValue;
            DescMax = _DescMax;
        }
    }
    /// <summary>
    /// Descriptor values are escaped into XML text; the other fields are copied into attributes
    /// as they are, so they must already be XML-safe.
    /// </summary>
    public class GMDef
    {
        /// <summary>
        /// These fields fill the attributes of CMD value, MODULE type and index, and DATA or
        /// SECTION type and index.
        /// </summary>
        public string _cmdType;
        public string _ModuleType;
        public string _ModuleValue;
        public string _DataType;
        public string _DataIndex;
        /// <summary>
        /// The UNIT attributes appear only in the non-cue shape.
        /// </summary>
        public string _subType;
        public string _subDIndex;

        /// <summary>
        /// Each entry becomes one DESC or PARAM element, in list order; an empty list leaves the
        /// innermost element with no children.
        /// </summary>
        public List<DESC> _Desc = new List<DESC>();
        public bool SendReply = false;
        public GMDef()
        {

        }
    }

    public class CommandMSG
    {
        public string cmdType { get; set; }

        public IPAddress SenderIP { get; set; }

        public string Port { get; set; }

        public bool UDP { get; set; }

        public IPAddress Target { get; set; }

        public string TimeToLive { get; set; }

         public string RepeatMsg { get; set; }

        public int Delay { get; set; }

        public string commandBody { get; set; }

        public string MetaData { get; set; }

        public CommandMSG(string type, IPAddress targetMachine, string metaData)
        {
            cmdType = type;
            Target = targetMachine;
            commandBody = metaData;
        }

        public CommandMSG(string type, IPAddress targetMachine)
        {
            cmdType = type;
            Target = targetMachine;
            commandBody = "";
        }

        /// <summary>
        /// cue true gives the DATA/DESC shape; false gives SECTION/UNIT/PARAM.
        /// </summary>
        public string MakeXMLFromGMDef(GMDef gmdef, bool cue)
        {
            /*
             * <CMD value="EXECUTE"><MODULE type="RadarModuleIndex" index="0"><DATA type="DataIndex" index="202"><DESC type="LOBE">1</DESC></DATA></MODULE></CMD>
            */
            string xml = "";

            // For cue false with _DataType "S", _DataIndex "1", _subType "U" and _subDIndex "2",
            // the opening ends with <SECTION type="S" index="1"><UNIT type="U" index="2">.
            if (cue) xml = "<CMD value=\"" + gmdef._cmdType + "\"><MODULE type=\"" + gmdef._ModuleType + "\" index=\"" + string.Format("{0}", gmdef._ModuleValue) + "\"><DATA type=\"" + gmdef._DataType + "\" index=\"" + gmdef._DataIndex + "\">";
            else
                xml = "<CMD value=\"" + gmdef._cmdType + "\"><MODULE type=\"" + gmdef._ModuleType + "\" index=\"" + string.Format("{0}", gmdef._ModuleValue) + "\">"
                        + "<SECTION type=\"" + gmdef._DataType + "\" index=\"" + gmdef._DataIndex + "\"><UNIT type=\"" + gmdef._subType + "\" index=\"" + gmdef._subDIndex + "\">";

            // For example, a DescValue of "a<b" is written as "a&lt;b".
            for (int i = 0; i < gmdef._Desc.Count; i++)
            {
                if (cue)
                    xml += "<DESC type=\"" + gmdef._Desc[i].DESCType + "\">" + System.Security.SecurityElement.Escape(gmdef._Desc[i].DescValue) + "</DESC>";
                else
                    xml += "<PARAM type=\"" + gmdef._Desc[i].DESCType + "\">" + System.Security.SecurityElement.Escape(gmdef._Desc[i].DescValue) + "</PARAM>";
            }
            // The closing tags must mirror whichever opening branch ran above, or the string is
            // not well-formed XML.
            if (cue) xml += "</DATA></MODULE></CMD>";
            else
                xml += "</UNIT></SECTION></MODULE></CMD>";

            return xml;
        }

        /// <summary>
        /// Returns null when the CMD, MODULE, SECTION, UNIT or PARAM element is missing. A missing
        /// attribute throws NullReferenceException at .Value.
        /// </summary>
        public GMDef MakeGMDefFromXML(string xml)
        {
            GMDef gmdef = new GMDef();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            // CMD is looked up as a child of the root element, so a string whose root element is
            // CMD itself returns null here.
            XmlNode cmdNode = doc.DocumentElement.SelectSingleNode("CMD");
            if (cmdNode == null) return null;

            gmdef._cmdType = cmdNode.Attributes.GetNamedItem("value").Value;
            XmlNode moduleNode = cmdNode.SelectSingleNode("MODULE");
            if (moduleNode == null) return null;
            gmdef._ModuleType = moduleNode.Attributes.GetNamedItem("type").Value;
            gmdef._ModuleValue = moduleNode.Attributes.GetNamedItem("index").Value;
            XmlNode dataNode = moduleNode.SelectSingleNode("SECTION");
            if (dataNode == null) return null;
            gmdef._DataType = dataNode.Attributes.GetNamedItem("type").Value;
            gmdef._DataIndex = dataNode.Attributes.GetNamedItem("index").Value;

            XmlNode subdataNode = dataNode.SelectSingleNode("UNIT");
            if (subdataNode == null) return null;
            gmdef._subType = subdataNode.Attributes.GetNamedItem("type").Value;
            gmdef._subDIndex = subdataNode.Attributes.GetNamedItem("index").Value;

            // Only the first PARAM is read; any others are ignored, so a successful result holds
            // exactly one DESC.
            XmlNode descNode = subdataNode.SelectSingleNode("PARAM");
            if (descNode == null) return null;
            // The struct is declared without new, so every field must be assigned before the Add
            // below.
            DESC desc;
            desc.DESCType = descNode.Attributes.GetNamedItem("type").Value;
            // The XML carries no maximum, so DescMax is set to "0".
            desc.DescMax = "0";
            desc.DescValue = descNode.InnerText;
            gmdef._Desc.Add(desc);

            return gmdef;
        }
    }
}
