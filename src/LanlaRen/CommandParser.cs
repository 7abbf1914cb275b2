/*
 * Turns XML command nodes from a network client into actions on the mixing surface model and, for
 * read requests, into a filled-in GMDef reply. ExecuteCommand reads the command's value attribute,
 * picks a branch per command type and hands the MODULE element to a per-module handler. Set
 * handlers walk the section, unit and DESC levels, map each leaf to an opIDs value through
 * ConvertMsgType and call a domain function with false. Get handlers call the same functions with
 * true and copy the returned string into the reply. All handlers share the _GMDef field, which
 * ExecuteCommand replaces at the start of every call, so they depend on it having run first, and
 * overlapping calls would share one GMDef. A second SETPAR route, taken only when NewParser is
 * set, looks the target state variable up in a table built by the constructor, clamps the value
 * with ControlRange and writes it directly.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Timers;
using System.Security;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Net.Sockets;

using Galritra.Objects;

using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Linq;
using GalritraDataLib;
using System.Globalization;

namespace LanlaRen
{
    public partial class CommandParser
    {
        #region Fields
        /// <summary>
        /// Working reply object for the command in progress. ExecuteCommand creates a new one per
        /// call and the Process/Get handlers fill it in. A get handler sets it to null to signal
        /// that no reply should be sent.
        /// </summary>
        private GMDef _GMDef;
        public AutoStateVarsSwitch svs;
        public AutoStateVarsSwitch16 svs16;
        public AutoStateVarsGain svg;
        public AutoStateVarsPercentage svp;
        public AutoStateVarsFreq svf;
        public AutoStateVarsQ svq;
        public AutoStateVarsTime svt;
        public AutoStateVarsRatio svr;
        public AutoStateVarsDegree svd;
        public AutoStateVarsString svstr;
        public AutoStateVarsBlock svb;
        /// <summary>
        /// Maps a full module/section/unit/parameter address to the state variable it drives, with
        /// key equality decided by the custom comparer. The constructor fills it with fader
        /// position and mute for each input channel, and only the NewParser route reads it.
        /// </summary>
        private Dictionary<OperationKey, AutoStateVars> OperationSVParser = new Dictionary<OperationKey, AutoStateVars>(new OperationEqualityComparer());
        /// <summary>
        /// Selects the dictionary-based SETPAR route in ExecuteCommand. It starts false, so by
        /// default only the per-module handlers process SETPAR.
        /// </summary>
        bool NewParser = false;
        const string STR_ACTIVE = "ACTIVE";
        const string STR_ISOLATED = "ISOLATED";
        /// <summary>
        /// Full path of the safe-recall settings file, built from the root of systemDirectory plus
        /// the user-settings folder and file name properties of EcoProp.
        /// </summary>
        private string SafeRecallFileName = Path.Combine(systemDirectory.Root.Name, EcoProp.GalritraUserSettings, EcoProp.GalritraRecallSafeSettingFile);
        private List<DESC> CueNameList = new List<DESC>();
        private int cueNameCounter = 1;

        #endregion

        private CultureInfo _commaDecimalSeparatorCulture = new CultureInfo("fr-FR"); // French uses comma as decimal separator
        /// <summary>
        /// Counterpart to the comma culture: en-GB writes decimals with a dot, so the pair covers
        /// both separator conventions.
        /// </summary>
        private CultureInfo _dotDecimalSeparatorCulture = new CultureInfo("en-GB");

        /// <summary>
        /// Builds the OperationSVParser table. The empty while loop spins on the constructing
        /// thread, without sleeping, until the surface model reports its objects as created, so the
        /// lookups in DM.ObjectNameMap below run only after that point. For each input channel i it
        /// adds two keys, CHAN i / CONTROL 0 / FADER 0 with POSITION and with MUTE, bound to that
        /// channel's fader-level and fader-mute state variables. Dictionary.Add throws on a
        /// repeated key, so the table is built exactly once per instance.
        /// </summary>
        public CommandParser()
        {
            while (!DM.SurfaceObjectsCreated) { };

            for (int i = 0; i < BaseObject.MaxInputChannels; i++)
            {
                // Each entry casts the named input fader object to AutoInputFaderRplyObj, and the
                // cast throws if the name map holds a different type under that name.
                OperationSVParser.Add(new OperationKey(Modules.CHAN.ToString(), i, Sections.CONTROL.ToString(), 0, Units.FADER.ToString(), 0, Params.POSITION.ToString()), ((AutoInputFaderRplyObj)DM.ObjectNameMap[BaseObject.InputChannelIpFaderCtrlNames[i]]).getAutoSV((ushort)StateVariables.FaderLevel));
                OperationSVParser.Add(new OperationKey(Modules.CHAN.ToString(), i, Sections.CONTROL.ToString(), 0, Units.FADER.ToString(), 0, Params.MUTE.ToString()), ((AutoInputFaderRplyObj)DM.ObjectNameMap[BaseObject.InputChannelIpFaderCtrlNames[i]]).getAutoSV((ushort)StateVariables.FaderMute));
            }
        }

        /// <summary>
        /// Shortcut to the static SamSurfaceDm.DM instance, read anew on each access.
        /// </summary>
        public SamSurfaceDm DM
        {
            get { return SamSurfaceDm.DM; }
        }
        #region Command Parser
        /// <summary>
        /// Clamps a numeric value to the range allowed for the named parameter, or returns -1000 as
        /// a reject marker that the NewParser route checks before writing. Most continuous
        /// parameters are pinned to their bounds, e.g. POSITION 12 becomes 10 and THRESHOLD -90
        /// becomes -70. Switch-like parameters pass only when the value truncated to int is 0 or 1,
        /// so 2 yields -1000 while 0.5 is returned as 0.5. Any parameter name not listed also
        /// yields -1000.
        /// </summary>
        private double ControlRange(string param, double value)
        {
            switch (param)
            {
                case nameof(Params.POSITION):
                    if (value < -80)
                        return -80;
                    if (value > 10)
                        return 10;
                    return value;

                // SOCKET is not pinned at the top: a value above 64 maps to -1, the same result as
                // the low bound, so 65 yields -1 while 64 is kept.
                case nameof(Params.SOCKET):
                    if (value < -1)
                        return -1;
                    if (value > 64)
                        return -1;
                    return value;

                case nameof(Params.GAIN):
                    if (value < -80)
                        return -80;
                    if (value > 10)
                        return 10;
                    return value;

                case nameof(Params.TRIM):
                    if (value < -20)
                        return -20;
                    if (value > 20)
                        return 20;
                    return value;

                case nameof(Params.THRESHOLD):
                    if (value < -70)
                        return -70;
                    if (value > 20)
                        return 20;
                    return value;

                case nameof(Params.ATTACK):
                    if (value < 0.1)
                        return 0.1;
                    if (value > 400)
                        return 400;
                    return value;

                case nameof(Params.HOLD):
                    if (value < 0.1)
                        return 0.1;
                    if (value > 5000)
                        return 5000;
                    return value;

                case nameof(Params.RELEASE):
                    if (value < 0.1)
                        return 0.1;
                    if (value > 5000)
                        return 5000;
                    return value;

                case nameof(Params.DEPTH):
                    if (value < -80)
                        return -80;
                    if (value > 0)
                        return 0;
                    return value;

                case nameof(Params.RATIO):
                    if (value < 1)
                        return 1;
                    if (value > 25)
                        return 25;
                    return value;

                case nameof(Params.Q):
                    if (value < 1)
                        return 1;
                    if (value > 15.4)
                        return 15.4;
                    return value;

                case nameof(Params.FREQ):
                    if (value < 20)
                        return 20;
                    if (value > 20000)
                        return 20000;
                    return value;

                case nameof(Params.WIDTH):
                    if (value < 0)
                        return 0;
                    if (value > 100)
                        return 100;
                    return value;

                case nameof(Params.LEFTRIGHT):
                    if (value < -45)
                        return -45;
                    if (value > 45)
                        return 45;
                    return value;
                case nameof(Params.PostEQ):
                    if (value < 0)
                        return 0;
                    if (value > 3)
                        return 3;
                    return value;
                // PARTNER is limited to a valid input channel index, 0 through MaxInputChannels -
                // 1.
                case nameof(Params.PARTNER):
                    if (value < 0)
                        return 0;
                    if (value > BaseObject.MaxInputChannels - 1)
                        return BaseObject.MaxInputChannels - 1;
                    return value;

                case nameof(Params.DELETE):
                case nameof(Params.SAVE):
                case nameof(Params.RECALL):
                case nameof(Params.SOLO):
                case nameof(Params.STATE):
                case nameof(Params.JTYPE):
                case nameof(Params.HIGHSHELF):
                case nameof(Params.SHELF):
                case nameof(Params.INOUT):
                case nameof(Params.PHASE):
                case nameof(Params.AB):
                case nameof(Params.PAD):
                case nameof(Params.PHANTOM):
                case nameof(Params.MUTE):
                case nameof(Params.TYPE):
                    if ((int)value == 0 || (int)value == 1)
                    {
                        return value;
                    }
                    // Values other than 0 or 1 leave the switch and fall through to the -1000
                    // reject marker.
                    break;
            }


            return -1000;
        }

        /// <summary>
        /// Executes the current command.
        /// </summary>
        public GMDef ExecuteCommand(string ClientIP, XmlNode CMDNode)
        {
            // A fresh GMDef is made for every command, and the command name comes from the value
            // attribute of the command node, which must be present. The result is null for SETPAR,
            // SETLAYER and any unrecognised command. Only the GETPAR and LEVELDATA/GETLEVEL
            // branches can return the filled GMDef.
            _GMDef = new GMDef();
            _GMDef._cmdType = CMDNode.Attributes.GetNamedItem("value").Value;
            if (_GMDef._cmdType == nameof(CommonParamValues.SETPAR))  // Command = SETPAR function  (Setup parameter)
            {
                // The MODULE child carries the target module type and index, and both SETPAR
                // routes start from it.
                XmlNode node = CMDNode.SelectSingleNode(nameof(GMTokens.MODULE));

                if (NewParser)
                {
                    // checkSolo stays false on this route, so the switch-type case below always
                    // writes.
                    bool checkSolo = false;
                    // Section, unit and DESC are read as one chain below MODULE, each being the
                    // first child element of its kind.
                    XmlNode dataNode = node.SelectSingleNode(nameof(GMTokens.SECTION));
                    XmlNode subdataNode = dataNode.SelectSingleNode(nameof(GMTokens.UNIT));
                    XmlNode descNode = subdataNode.SelectSingleNode(nameof(GMTokens.DESC));

                    string descType = "";


                    if (node != null)
                    {
                        _GMDef._ModuleType = node.Attributes.GetNamedItem("type").Value;
                        _GMDef._ModuleValue = node.Attributes.GetNamedItem("index").Value;

                    }
                    if (dataNode != null)
                    {
                        _GMDef._DataType = dataNode.Attributes.GetNamedItem("type").Value;
                        _GMDef._DataIndex = dataNode.Attributes.GetNamedItem("index").Value;
                    }

                    if (subdataNode != null)
                    {
                        _GMDef._subType = subdataNode.Attributes.GetNamedItem("type").Value;

                        _GMDef._subDIndex = subdataNode.Attributes.GetNamedItem("index").Value;
                    }

                    if (descNode != null)
                    {
                        descType = descNode.Attributes.GetNamedItem("type").Value;
                    }
                    String descValue = descNode.InnerXml;
                    double Value = 0;
                    if (descValue != "")
                        try
                        {
                            Value = Convert.ToDouble(descValue);
                        }
                        catch { }
                    AutoStateVars retVar;

                    // The lookup key is rebuilt from the stored attributes, with the three index
                    // strings parsed as int, and a non-numeric index throws here. For example CHAN
                    // 3, CONTROL 0, FADER 0, POSITION finds the fader-level variable of input 3
                    // registered in the constructor.
                    Boolean success =
                        OperationSVParser.TryGetValue(
                            new OperationKey(_GMDef._ModuleType, int.Parse(_GMDef._ModuleValue), _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), descType),
                            out retVar);

                    // An address missing from the table is only logged, and nothing is written.
                    if (!success)
                        Logger.Write("\n\nOperation not found in OperationSVParser dictionary.\n\n");
                    else
                    {
                        // ControlRange is keyed by the DESC type, so a fader POSITION of 15 is
                        // written as 10. A value it rejects comes back as -1000 and skips the
                        // write.
                        Value = ControlRange(descType, Value);
                        if (Value != -1000)
                            switch (retVar.GetType().Name)
                            {
                                // Dispatch is on the exact runtime type name, so a subclass of one
                                // of these types matches no case and nothing is written. Each case
                                // stores the value as that type's DataToAudio and then calls
                                // NotifySubscriber with the same arguments.
                                case "AutoStateVarsSwitch":
                                    {
                                        if (!checkSolo)
                                        {
                                            ((AutoStateVarsSwitch)retVar).DataToAudio = Convert.ToByte(Value);
                                            retVar.NotifySubscriber(true, 0, false);
                                        }
                                    }
                                    break;
                                // Byte-typed variables take Convert.ToByte of the clamped value,
                                // which rounds to the nearest integer with halves going to even,
                                // so 0.5 becomes 0 and 1.5 becomes 2.
                                case "AutoStateVarsByte":
                                    ((AutoStateVarsByte)retVar).DataToAudio = Convert.ToByte(Value);
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                case "AutoStateVarsGain":
                                    ((AutoStateVarsGain)retVar).DataToAudio = (float)Value;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                case "AutoStateVarsFreq":
                                    ((AutoStateVarsFreq)retVar).DataToAudio = (float)Value;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                case "AutoStateVarsQ":
                                    ((AutoStateVarsQ)retVar).DataToAudio = (float)Value;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                case "AutoStateVarsTime":
                                    ((AutoStateVarsTime)retVar).DataToAudio = (float)Value;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                case "AutoStateVarsPercentage":
                                    ((AutoStateVarsPercentage)retVar).DataToAudio = (float)Value;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                case "AutoStateVarsRatio":
                                    ((AutoStateVarsRatio)retVar).DataToAudio = (float)Value;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                case "AutoStateVarsDegree":
                                    ((AutoStateVarsDegree)retVar).DataToAudio = (float)Value;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                                // The string case writes the raw DESC text rather than the clamped
                                // number, though it is still reached only if ControlRange accepted
                                // the DESC type.
                                case "AutoStateVarsString":
                                    ((AutoStateVarsString)retVar).DataToAudio = descValue;
                                    retVar.NotifySubscriber(true, 0, false);
                                    break;
                            }
                    }

                }

                // The per-module dispatch below is not skipped by the NewParser route. Both run
                // when that flag is set.
                if (node != null)
                {
                    _GMDef._ModuleType = node.Attributes.GetNamedItem("type").Value;

                    // MIX shares the bus handler with BUS, VCA_CTRL and MUTE_GROUP share the
                    // channel handler with CHAN, and AM-CTRL shares the cue handler with CUE.
                    // Module types with no case are ignored.
                    switch (_GMDef._ModuleType)
                    {
                        case nameof(Modules.CHAN):
                            ProcessChannel(node);
                            break;
                        case nameof(Modules.BUS):
                            ProcessBus(node);
                            break;
                        case nameof(Modules.FX):
                            ProcessFX(node);
                            break;
                        case nameof(Modules.MIX):
                            ProcessBus(node);
                            break;
                        case nameof(Modules.VCA_CTRL):
                            ProcessChannel(node);
                            break;
                        case nameof(Modules.MUTE_GROUP):
                            ProcessChannel(node);
                            break;
                        case "AM-CTRL":
                            ProcessCue(node);
                            break;
                        case nameof(Modules.CUE):
                            ProcessCue(node);
                            break;
                        case "TN-IN":
                            ProcessTN_IN(node);
                            break;
                        case "TB-RET":
                            ProcessTN_RET(node);
                            break;
                        case "TB-OUT":
                            ProcessTN_OUT(node);
                            break;
                        case nameof(Modules.OSC):
                            ProcessOSC(node);
                            break;
                        case "MON-OUT":
                            ProcessMON_OUT(node);
                            break;
                        case "MON-CTRL":
                            ProcessMON_CTRL(node);
                            break;

                    }
                }
                // SETPAR never produces a reply object here, and the handlers also set SendReply
                // to false.
                return null;
            }
            else if (_GMDef._cmdType == nameof(CommonParamValues.GETPAR))  // Command = GETPAR function  (Report back parameter requested)
            {
                // The reply to a GETPAR is phrased as a SETPAR carrying the current values, so the
                // command type is rewritten before the handler fills the descriptors.
                _GMDef._cmdType = nameof(CommonParamValues.SETPAR);
                XmlNode node = CMDNode.SelectSingleNode(nameof(GMTokens.MODULE));
                if (node != null)
                {
                    _GMDef._ModuleType = node.Attributes.GetNamedItem("type").Value;

                    // Each case returns _GMDef as the handler left it, which is null when the
                    // handler could not produce a value. MATRIX is readable here but has no SETPAR
                    // case.
                    switch (_GMDef._ModuleType)
                    {
                        case nameof(Modules.CHAN):
                            GetChannelParam(node);
                            return _GMDef;
                        case nameof(Modules.BUS):
                            GetBusParam(node);
                            return _GMDef;
                        case nameof(Modules.MIX):
                            GetBusParam(node);
                            return _GMDef;
                        case nameof(Modules.MATRIX):
                            GetMatrixParam(node);
                            return _GMDef;
                        case nameof(Modules.FX):
                            GetFXParam(node);
                            return _GMDef;
                        case nameof(Modules.VCA_CTRL):
                            GetChannelParam(node);
                            return _GMDef;
                        case nameof(Modules.MUTE_GROUP):
                            GetChannelParam(node);
                            return _GMDef;
                        case "AM-CTRL":
                            GetCueParam(node);
                            return _GMDef;
                        case nameof(Modules.CUE):
                            GetCueParam(node);
                            return _GMDef;

                    }
                }
                // No MODULE element, or an unhandled module type, gives no reply.
                return null;
            }
            else if (_GMDef._cmdType == "LEVELDATA" || _GMDef._cmdType == nameof(CommonParamValues.GETLEVEL)) // Command = GET LEVELDATA function  (Report back parameter requested)
            {
                // Both request spellings are answered as LEVELDATA.
                _GMDef._cmdType = nameof(CommonParamValues.LEVELDATA);
                XmlNode node = CMDNode.SelectSingleNode(nameof(GMTokens.MODULE));
                // DATA is looked up under MODULE, and this SelectSingleNode chain needs MODULE to
                // exist.
                XmlNode dataNode = CMDNode.SelectSingleNode(nameof(GMTokens.MODULE)).SelectSingleNode(nameof(GMTokens.DATA));
                if (dataNode != null)
                {
                    _GMDef._DataType = dataNode.Attributes.GetNamedItem("type").Value;

                    switch (_GMDef._DataType)
                    {
                        // Only METER level data is served. This is the only branch that uses the
                        // client's IP address, passing it to GetMeterLevels with the MODULE node.
                        case nameof(LevelType.METER):
                            GetMeterLevels(ClientIP, node);
                            return _GMDef;

                    }
                }
                return null;
            }
            else if (_GMDef._cmdType == nameof(CommonParamValues.GETPARCHANGE))              // Command = GETPARCHANGE function.
            {
                // GETPARCHANGE, GETPARREPEAT and PARDATA are recognised but do nothing and return
                // null.
                return null;
            }
            else if (_GMDef._cmdType == nameof(CommonParamValues.GETPARREPEAT))              // Command = GETPARREPEAT function.
            {
                return null;
            }
            else if (_GMDef._cmdType == nameof(CommonParamValues.PARDATA))              // Command = PARDATA function.
            {
                return null;
            }
            else if (_GMDef._cmdType == nameof(CommonParamValues.SETLAYER))              // Command = SETLAYER function.
            {
                // SETLAYER changes the surface layer through ProcessLayer and, like SETPAR,
                // returns no reply.
                XmlNode node = CMDNode.SelectSingleNode(nameof(GMTokens.MODULE));
                if (node != null)
                {
                    ProcessLayer(node);
                    return null;
                }
            }
            // Reached by a SETLAYER without MODULE and by unknown command names.
            return null;
        }

        /// <summary>
        /// Applies a SETPAR to an input channel, VCA or mute group by walking three nested levels
        /// below MODULE: section elements, their unit elements, and the DESC elements under each
        /// unit. The type and index of the current section and unit are stored into _GMDef during
        /// the walk, so afterwards they hold the last ones seen. Each DESC is recorded in
        /// _GMDef._Desc with its raw text. It is acted on only if the module index lies in 0 to
        /// MaxInputChannels - 1, so index 5 passes while -1 is recorded but not applied.
        /// </summary>
        public void ProcessChannel(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode node in newNode)
            {
                _GMDef._DataType = node.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = node.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode childNode in node)
                {
                    _GMDef._subType = childNode.Attributes.GetNamedItem("type").Value;
                    _GMDef._subDIndex = childNode.Attributes.GetNamedItem("index").Value;

                    foreach (XmlNode valueNode in childNode)
                    {
                        if (valueNode != null)
                        {
                            String myValue = valueNode.InnerText;
                            string valueType = valueNode.Attributes.GetNamedItem("type").Value;
                            DESC myTempDesc = new DESC(valueType, myValue, "0");
                            _GMDef._Desc.Add(myTempDesc);

                            // The module index is parsed with Convert.ToInt16 for this bounds
                            // test, so text outside the Int16 range throws instead of failing the
                            // test.
                            if (Convert.ToInt16(_GMDef._ModuleValue) >= 0 && Convert.ToInt16(_GMDef._ModuleValue) < BaseObject.MaxInputChannels && myValue != null)
                            {
                                // ConvertMsgType folds the full address and DESC type into one
                                // opIDs value, which chooses the target below.
                                opIDs myType = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), valueType);

                                // Routing is by opIDs name. Any name containing VCA goes to
                                // OutVCA, except _Bus_VcaCtrl, which falls to ChannelFunction. The
                                // five mute-group ids go to OutMute, and everything else goes to
                                // ChannelFunction with the section and unit indexes. The Get
                                // handlers call these functions with true and use the returned
                                // string, while here false is passed and the result is ignored.
                                if ((myType.ToString().Contains("VCA")) && !(myType == opIDs._Bus_VcaCtrl))
                                    OutVCA(_GMDef._subDIndex, Int32.Parse(_GMDef._ModuleValue), myType, false, myValue);
                                else if ((myType == opIDs.MUTE_GROUP) || (myType == opIDs.MUTEGROUP_ON) || (myType == opIDs.MUTEGROUP_AVAILABLE) || (myType == opIDs.MUTEGROUP_CH_List) || (myType == opIDs.MUTEGROUP_NAME))
                                    OutMute(_GMDef._subDIndex, Int32.Parse(_GMDef._ModuleValue), myType, false, myValue);
                                else
                                    ChannelFunction(myValue, Int32.Parse(_GMDef._ModuleValue), myType, false, Int32.Parse(_GMDef._DataIndex), Int32.Parse(_GMDef._subDIndex));
                                
                                //Set to false as no response required form Desk.
                                _GMDef.SendReply = false;
                            }
                        }
                    }



                }
            }
        }

        /// <summary>
        /// Same three-level walk as ProcessChannel, for BUS and MIX modules, with the module index
        /// bounded by MaxOutputChannels instead. OutBus also receives the module type string, which
        /// is the only input that differs between BUS and MIX on this path, followed by the unit
        /// index and then the section index.
        /// </summary>
        public void ProcessBus(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode node in newNode)
            {
                _GMDef._DataType = node.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = node.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode childNode in node)
                {
                    _GMDef._subType = childNode.Attributes.GetNamedItem("type").Value;
                    _GMDef._subDIndex = childNode.Attributes.GetNamedItem("index").Value;

                    foreach (XmlNode valueNode in childNode)
                    {
                        if (valueNode != null)
                        {
                            String myValue = valueNode.InnerText;
                            string valueType = valueNode.Attributes.GetNamedItem("type").Value;
                            DESC myTempDesc = new DESC(valueType, myValue, "0");
                            _GMDef._Desc.Add(myTempDesc);

                            if (Convert.ToInt16(_GMDef._ModuleValue) >= 0 && Convert.ToInt16(_GMDef._ModuleValue) < BaseObject.MaxOutputChannels && myValue != null)
                            {
                                opIDs myType = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), valueType);
                                OutBus(myValue, Int32.Parse(_GMDef._ModuleValue), myType, false, _GMDef._ModuleType,
                                              Int32.Parse(_GMDef._subDIndex), Int32.Parse(_GMDef._DataIndex));
                                //Set to false as no response required form Desk.
                                _GMDef.SendReply = false;

                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Same walk for FX modules, bounded by MaxNumberOfFx. FXFunction gets only the module
        /// index and the opIDs value, so the section and unit indexes reach it only through
        /// ConvertMsgType.
        /// </summary>
        public void ProcessFX(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode node in newNode)
            {
                _GMDef._DataType = node.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = node.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode childNode in node)
                {
                    _GMDef._subType = childNode.Attributes.GetNamedItem("type").Value;
                    _GMDef._subDIndex = childNode.Attributes.GetNamedItem("index").Value;

                    foreach (XmlNode valueNode in childNode)
                    {
                        if (valueNode != null)
                        {
                            String myValue = valueNode.InnerText;
                            string valueType = valueNode.Attributes.GetNamedItem("type").Value;
                            DESC myTempDesc = new DESC(valueType, myValue, "0");
                            _GMDef._Desc.Add(myTempDesc);

                            if (Convert.ToInt16(_GMDef._ModuleValue) >= 0 && Convert.ToInt16(_GMDef._ModuleValue) < BaseObject.MaxNumberOfFx && myValue != null)
                            {
                                opIDs myType = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), valueType);

                                FXFunction(myValue, Int32.Parse(_GMDef._ModuleValue), myType, false);
                                //Set to false as no response required form Desk.
                                _GMDef.SendReply = false;
                            }
                        }


                    }
                }
            }

        }

        /// <summary>
        /// Cue and AM-CTRL commands use one level fewer: section elements hold DESC elements
        /// directly, and no module index is read. The unit part of the address is fixed to
        /// Elements.NONE with index 0 when converting. CueFunction is given the section index where
        /// the other handlers pass the module index.
        /// </summary>
        public void ProcessCue(XmlNode newNode)
        {
            foreach (XmlNode node in newNode)
            {
                _GMDef._DataType = node.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = node.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode childNode in node)
                {

                    if (childNode != null)
                    {
                        String myValue = childNode.InnerText;
                        string valueType = childNode.Attributes.GetNamedItem("type").Value;
                        DESC myTempDesc = new DESC(valueType, myValue, "0");
                        _GMDef._Desc.Add(myTempDesc);

                        // myValue comes from InnerText, so an empty DESC still reaches CueFunction
                        // as an empty string.
                        if (myValue != null)
                        {
                            opIDs myType = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), nameof(Elements.NONE), 0, valueType);

                            CueFunction(myValue, Int32.Parse(_GMDef._DataIndex), myType, false);
                            //Set to false as no response required form Desk.
                            _GMDef.SendReply = false;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// ProcessTN_IN, ProcessTN_RET, ProcessTN_OUT, ProcessOSC, ProcessMON_OUT and
        /// ProcessMON_CTRL have empty bodies. ExecuteCommand routes six module types to them, and
        /// those commands change nothing.
        /// </summary>
        public void ProcessTN_IN(XmlNode newNode)
        {

        }

        public void ProcessTN_RET(XmlNode newNode)
        {

        }

        public void ProcessTN_OUT(XmlNode newNode)
        {

        }

        public void ProcessOSC(XmlNode newNode)
        {

        }

        public void ProcessMON_OUT(XmlNode newNode)
        {

        }

        public void ProcessMON_CTRL(XmlNode newNode)
        {

        }

        /// <summary>
        /// Reads MODULE &gt; DATA &gt; DESC and acts only when the DESC type is LAYER. The text is
        /// parsed as a float and truncated toward zero, so "3.7" sets layer 3 and "-0.5" sets 0.
        /// float.Parse uses the current culture and throws on text it cannot read.
        /// </summary>
        public void ProcessLayer(XmlNode newNode)
        {
            XmlNode descNode = newNode.SelectSingleNode(nameof(GMTokens.DATA)).SelectSingleNode(nameof(GMTokens.DESC));
            if (descNode != null)
            {
                string newType = descNode.Attributes.GetNamedItem("type").Value;
                if (newType == nameof(DescribeType.LAYER))
                {
                    string newValue = descNode.InnerText;
                    int change = (int)float.Parse(newValue);
                    if (newValue != null)
                        DM.LayerNo = change;
                }
            }
        }

        /// <summary>
        /// Answers a GETPAR for channel, VCA or mute-group modules with the same three-level walk
        /// as ProcessChannel. Each DESC starts with the placeholder value -1 and is added to the
        /// reply only once a value is obtained. The lookup functions are called with true, their
        /// string result becomes the DESC value, and SendReply is set true after each success.
        /// </summary>
        public void GetChannelParam(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode dataNode in newNode)
            {
                _GMDef._DataType = dataNode.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = dataNode.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode subdataNode in dataNode)
                {
                    _GMDef._subType = subdataNode.Attributes.GetNamedItem("type").Value;
                    _GMDef._subDIndex = subdataNode.Attributes.GetNamedItem("index").Value;

                    foreach (XmlNode valueNode in subdataNode)
                    {
                        if (valueNode != null)
                        {
                            String myValue = valueNode.InnerText;
                            string valueType = valueNode.Attributes.GetNamedItem("type").Value;
                            DESC myTempDesc = new DESC(valueType, "-1", "0");

                            if (Convert.ToInt16(_GMDef._ModuleValue) >= 0 && Convert.ToInt16(_GMDef._ModuleValue) < BaseObject.MaxInputChannels && myValue != null)
                            {
                                opIDs myType = this.ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), valueType);
                                String returnVal;                               
                                
                                // VCA is matched anywhere in the opIDs name, so, unlike the set
                                // path, _Bus_VcaCtrl also goes to OutVCA here. Mute-group ids are
                                // matched by name fragment and are read through OutMute with a
                                // fixed value of "0".
                                if (myType.ToString().IndexOf("VCA") != -1)
                                {
                                    returnVal = OutVCA(_GMDef._subDIndex, Int32.Parse(_GMDef._ModuleValue), myType, true, myValue);
                                }
                                else if ((myType.ToString().Contains("MUTE_GROUP")) || (myType.ToString().Contains("MUTEGROUP")))
                                {
                                    returnVal = OutMute(_GMDef._subDIndex, Int32.Parse(_GMDef._ModuleValue), myType, true, "0");
                                }
                                else if (myType.ToString().Contains("MUTEGROUP_ON"))
                                {
                                    returnVal = MuteGrp(Convert.ToInt32(_GMDef._ModuleValue));
                                }
                                else
                                    returnVal = ChannelFunction(myValue, Int32.Parse(_GMDef._ModuleValue), myType, true, Int32.Parse(_GMDef._DataIndex), Int32.Parse(_GMDef._subDIndex));

                                // Any non-null string, including an empty one, counts as an
                                // answer.
                                if (returnVal != null)
                                {
                                    // A returned value may carry a second field after the ␝
                                    // character. The part after the first one replaces the unit
                                    // index sent back in the reply, and the part before it becomes
                                    // the value, so "-12.5␝3" gives value -12.5 with unit index 3.
                                    if (returnVal.Contains("␝")) // if returnVal.Contains(FSdelimiter) => FSdelimiter is not defined in this context
                                    {
                                        _GMDef._subDIndex = returnVal.Substring(returnVal.IndexOf("␝") + 1);
                                        returnVal = returnVal.Remove(returnVal.IndexOf("␝"));
                                    }

                                    myTempDesc.DescValue = returnVal;
                                    _GMDef._Desc.Add(myTempDesc);
                                    _GMDef.SendReply = true;

                                }
                                else
                                {
                                    // A null result discards the whole reply, including values
                                    // already gathered for earlier DESC elements, and stops the
                                    // walk. ExecuteCommand then returns the null _GMDef, so
                                    // nothing is sent.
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
        /// Read counterpart of ProcessBus for BUS and MIX, bounded by MaxOutputChannels. Unlike the
        /// channel and FX readers, the DESC is created with the request's own text as its value,
        /// which the OutBus result overwrites before the DESC is added.
        /// </summary>
        public void GetBusParam(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode dataNode in newNode)
            {
                _GMDef._DataType = dataNode.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = dataNode.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode subdataNode in dataNode)
                {
                    _GMDef._subType = subdataNode.Attributes.GetNamedItem("type").Value;
                    _GMDef._subDIndex = subdataNode.Attributes.GetNamedItem("index").Value;

                    foreach (XmlNode valueNode in subdataNode)
                    {
                        if (valueNode != null)
                        {
                            String myValue = valueNode.InnerText;
                            string valueType = valueNode.Attributes.GetNamedItem("type").Value;
                            DESC myTempDesc = new DESC(valueType, myValue, "0");

                            if (Convert.ToInt16(_GMDef._ModuleValue) >= 0 && Convert.ToInt16(_GMDef._ModuleValue) < BaseObject.MaxOutputChannels && myValue != null)
                            {
                                opIDs myType = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, Int32.Parse(_GMDef._DataIndex), _GMDef._subType, Int32.Parse(_GMDef._subDIndex), valueType);
                                String returnVal = OutBus(myValue, Int32.Parse(_GMDef._ModuleValue), myType, true, _GMDef._ModuleType,
                                              Int32.Parse(_GMDef._subDIndex), Int32.Parse(_GMDef._DataIndex));
                                if (returnVal != null)
                                {
                                    // Same ␝ split as in GetChannelParam, so the trailing field
                                    // becomes the reply's unit index.
                                    if (returnVal.Contains("␝")) // if returnVal.Contains(FSdelimiter) => FSdelimiter is not defined in this context
                                    {
                                        _GMDef._subDIndex = returnVal.Substring(returnVal.IndexOf("␝") + 1);
                                        returnVal = returnVal.Remove(returnVal.IndexOf("␝"));
                                    }

                                    myTempDesc.DescValue = returnVal;
                                    _GMDef._Desc.Add(myTempDesc);
                                    _GMDef.SendReply = true;

                                }
                                else
                                {
                                    // As with channels, a null answer for any one DESC cancels the
                                    // reply for the whole request.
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
        /// Answers GETPAR for MATRIX modules. The module index is bounded by MaxOutputChannels, and
        /// each value comes from OutMatrix with only the module index and the opIDs value. Its
        /// result is used as is, with no ␝ split.
        /// </summary>
        public void GetMatrixParam(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode dataNode in newNode)
            {
                _GMDef._DataType = dataNode.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = dataNode.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode subdataNode in dataNode)
                {
                    _GMDef._subType = subdataNode.Attributes.GetNamedItem("type").Value;
                    _GMDef._subDIndex = subdataNode.Attributes.GetNamedItem("index").Value;

                    foreach (XmlNode valueNode in subdataNode)
                    {
                        if (valueNode != null)
                        {
                            String myValue = valueNode.InnerText;
                            string valueType = valueNode.Attributes.GetNamedItem("type").Value;
                            DESC myTempDesc = new DESC(valueType, myValue, "0");

                            if (Convert.ToInt16(_GMDef._ModuleValue) >= 0 && Convert.ToInt16(_GMDef._ModuleValue) < BaseObject.MaxOutputChannels && myValue != null)
                            {
                                opIDs myType = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), valueType);
                                String returnVal = OutMatrix(myValue, Int32.Parse(_GMDef._ModuleValue), myType, true);
                                if (returnVal != null)
                                {
                                    myTempDesc.DescValue = returnVal;
                                    _GMDef._Desc.Add(myTempDesc);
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
        /// Read counterpart of ProcessFX, bounded by MaxNumberOfFx and using FXFunction with true.
        /// Like GetChannelParam it starts each DESC at -1, and it copies the returned string in
        /// without any ␝ split.
        /// </summary>
        public void GetFXParam(XmlNode newNode)
        {
            _GMDef._ModuleValue = newNode.Attributes.GetNamedItem("index").Value;
            foreach (XmlNode dataNode in newNode)
            {
                _GMDef._DataType = dataNode.Attributes.GetNamedItem("type").Value;
                _GMDef._DataIndex = dataNode.Attributes.GetNamedItem("index").Value;

                foreach (XmlNode subdataNode in dataNode)
                {
                    _GMDef._subType = subdataNode.Attributes.GetNamedItem("type").Value;
                    _GMDef._subDIndex = subdataNode.Attributes.GetNamedItem("index").Value;

                    foreach (XmlNode valueNode in subdataNode)
                    {
                        if (valueNode != null)
                        {
                            String myValue = valueNode.InnerText;
                            string valueType = valueNode.Attributes.GetNamedItem("type").Value;
                            DESC myTempDesc = new DESC(valueType, "-1", "0");

                            if (Convert.ToInt16(_GMDef._ModuleValue) >= 0 && Convert.ToInt16(_GMDef._ModuleValue) < BaseObject.MaxNumberOfFx && myValue != null)
                            {
                                opIDs myType = ConvertMsgType(_GMDef._ModuleType, _GMDef._DataType, int.Parse(_GMDef._DataIndex), _GMDef._subType, int.Parse(_GMDef._subDIndex), valueType);
                                String returnVal = FXFunction(myValue, Int32.Parse(_GMDef._ModuleValue), myType, true);
                                if (returnVal != null)
                                {
                                    myTempDesc.DescValue = returnVal;
                                    _GMDef._Desc.Add(myTempDesc);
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
        #endregion

    }
}
