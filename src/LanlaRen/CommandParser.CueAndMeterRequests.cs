/*
 * Reads cue-parameter and meter-level requests from XML nodes and records them in the shared
 * _GMDef state. GetCueParam walks from the module node to its data nodes, through optional SUBDATA
 * nodes, down to the value nodes. It maps each value through ConvertMsgType and CueFunction and
 * stores the results as DESC entries for a reply. GetMeterLevels walks module, data and value
 * nodes and passes each parsed value straight to OutMeters. Both methods need _GMDef to be
 * non-null on entry, and GetCueParam reads _GMDef._ModuleType without setting it, so it must
 * already be set.
 */
using System.Xml;

namespace LanlaRen
{
    public partial class CommandParser
    {

        /// <summary>
        /// Expects a module node with an index attribute whose children are data nodes, each
        /// carrying type and index attributes, with value nodes below them either directly or
        /// inside SUBDATA nodes.
        /// </summary>
        public void GetCueParam(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode childNode in newNode)
            {	
                this._GMDef._DataType = childNode.Attributes.GetNamedItem("type").Value;
                this._GMDef._DataIndex = childNode.Attributes.GetNamedItem("index").Value;

                // See if there is a SubData thing
                if (childNode.FirstChild.Name == "SUBDATA")
                {
                    // The branch is picked by the name of the first child alone; when that child
                    // is SUBDATA, every child of the data node is read as a subdata node with its
                    // own type and index.
                    foreach (XmlNode subData in childNode)
                    {
                        _GMDef._subType = subData.Attributes.GetNamedItem("type").Value;
                        _GMDef._subDIndex = subData.Attributes.GetNamedItem("index").Value;

                        foreach (XmlNode CDataNode in subData)
                        {
                            if (CDataNode != null)
                            {
                                string DataValue = CDataNode.InnerText;
                                string descType = CDataNode.Attributes.GetNamedItem("type").Value;

                                // The DESC starts with "-1" and "0", and its DescValue is
                                // overwritten with the CueFunction result before it is added.
                                DESC desc = new DESC(descType, "-1", "0");

                                if (DataValue != null)
                                {
                                    // The data and subdata indexes are parsed from attribute
                                    // strings for every value, so a non-numeric index throws a
                                    // FormatException here.
                                    opIDs ops = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), descType);
                                    string sendValue = CueFunction(DataValue, int.Parse(_GMDef._DataIndex), ops, true);
                                    if (sendValue != null)
                                    {
                                        desc.DescValue = sendValue;
                                        _GMDef._Desc.Add(desc);
                                        _GMDef.SendReply = true;
                                    }
                                    else
                                    {
                                        // A null result for any single value aborts the whole
                                        // request: SendReply is cleared and _GMDef is set to null,
                                        // which discards the DESC entries gathered earlier in this
                                        // call.
                                        _GMDef.SendReply = false;
                                        _GMDef = null;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (XmlNode CDataNode in childNode)
                    {
                        if (CDataNode != null)
                        {
                            string DataValue = CDataNode.InnerText;
                            string descType = CDataNode.Attributes.GetNamedItem("type").Value;

                            DESC desc = new DESC(descType, "-1", "0");

                            if (DataValue != null)
                            {
                                // Without SUBDATA, ConvertMsgType gets "NONE" and 0 as the subtype
                                // and subindex.
                                opIDs ops = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), "NONE", 0, descType);
                                string sendValue = CueFunction(DataValue, int.Parse(_GMDef._DataIndex), ops, true);
                                if (sendValue != null)
                                {
                                    desc.DescValue = sendValue;
                                    _GMDef._Desc.Add(desc);
                                    _GMDef.SendReply = true;
                                }
                                else
                                {
                                    _GMDef.SendReply = false;
                                    _GMDef = null;
                                    return;
                                }
                            }
                        }
                    }
                }



            }
        }
         
        /// <summary>
        /// Unlike GetCueParam, this method sets _ModuleType from the node itself, and it adds no
        /// DESC entries.
        /// </summary>
        public void GetMeterLevels(string ClientIP, XmlNode newNode)
        {
            _GMDef._ModuleType = newNode.Attributes.GetNamedItem("type").Value;
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;

            foreach (XmlNode childNode in newNode)
            {
                _GMDef._DataType = childNode.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = childNode.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode CDataNode in childNode)
                {
                    if (CDataNode != null)
                    {
                        string DataValue = CDataNode.InnerText;
                        string descType = CDataNode.Attributes.GetNamedItem("type").Value;
                        // A value is sent only when the module index and the text are both
                        // present; the text is parsed as an int, so "-12" becomes -12, while "3.5"
                        // throws a FormatException.
                        if (_GMDef._ModuleValue != null && DataValue != null)
                        {
                            OutMeters (ClientIP,           _GMDef._ModuleType,
                                                           _GMDef._ModuleValue, 
                                                           int.Parse(_GMDef._DataIndex), 
                                                           descType, 
                                                           int.Parse(DataValue));
                        }
                    }
                }
            }
        }

    }
}
