/*
 * Turns one state variable into a SETPAR command whose XML metadata names the module, data area,
 * sub-part and parameter to set. It returns null when the variable has no value or when no mapping
 * recognises it. BuildudpReply reads the channel name, channel number and current value through
 * GetChannelNumberFromSV and GetSVData, then fills a GMDef in stages. The channel name picks the
 * module type and number, and a large switch on the XML tag picks the data type, sub-type,
 * sub-index and the DESC parameter. Later passes for bus-lettered tags, GEQ bands and mute groups
 * then overwrite fields set earlier, so the order of the stages decides the final message. The one
 * DESC that survives is added to the GMDef, which MakeXMLFromGMDef serialises into the command's
 * MetaData.
 */
using System;
using System.Collections.Generic;
using System.Linq;

//Includes
using Galritra;
using Galritra.Objects;
using System.Net;
using Microsoft.Practices.EnterpriseLibrary.Logging;


namespace LanlaRen
{
    /// <summary>
    /// used to deal with standard commands
    /// </summary>
    public partial class CommandParser
    {
        /// <summary>
        /// Returns null in two ways: when the value guard below fails, and when no stage replaces
        /// the placeholder descriptor, so callers must handle null. Several stages parse numbers
        /// out of names and tags with int.Parse and System.Convert. A name or tag without the
        /// expected underscores or digits therefore throws an exception instead of returning null.
        /// </summary>
        public CommandMSG BuildudpReply(AutoStateVars SV)
        {
            // The channel name is only ever searched with IndexOf for fixed words such as
            // "Output", "Fx" or "Mix". These searches are case-sensitive, so the exact
            // capitalisation matters.
            string sChanName = SV.ChannelName;
            // The channel number is kept as a string and becomes ModuleValue for most module
            // types, and also for the bus-send and GEQ overrides further down.
            string sChanNum = this.GetChannelNumberFromSV(SV);

            // The value starts empty. The CueListStringRemote tag skips the GetSVData lookup
            // entirely and keeps this empty string.
            string sCurrentSVValue = "";
            if (SV.XmlTag != "CueListStringRemote")
            {
                sCurrentSVValue = this.GetSVData(SV);
            }
            // An empty or null value passes only for UserChannelName and MuteAssignementBlock,
            // spelled exactly as the tag is. Those two can therefore send an empty name or an
            // empty list. Every other tag with no current value falls through to the final else
            // and returns null.
            if (!string.IsNullOrEmpty(sCurrentSVValue) || SV.XmlTag == "UserChannelName" || SV.XmlTag == "MuteAssignementBlock")
            {
                //Create New CommandMSG
                CommandMSG myCmd = new CommandMSG("SETPAR", IPAddress.Parse("225.3.4.5"));

                myCmd.UDP = false;
                myCmd.Port = SamSurfaceDm.MessagePortNo;

                // Every GMDef field starts as "NONE" or "0". Any field that no later stage touches
                // still serialises with a defined value.
                GMDef myGMDEF = new GMDef();
                myGMDEF._cmdType = "SETPAR";
                myGMDEF._ModuleType = "NONE";
                myGMDEF._ModuleValue = "0";
                myGMDEF._DataType = "NONE";
                myGMDEF._DataIndex = "0";
                myGMDEF._subType = "NONE";
                myGMDEF._subDIndex = "0";
                // This placeholder descriptor is what the final check tests: a tag that no stage
                // recognises keeps it, and the method then returns null instead of a command.
                DESC myDesc = new DESC("NONE", string.Format("{0}", 0), "10");
                // The module-type chain is tested in order and stops at the first match. A channel
                // name containing "Output" wins over "Fx", "Mix" and the rest. Tags for Left/Right
                // On, Gain and Source, or "_Pan", also pick BUS even on an input channel. The bus
                // pass further down reworks such tags into per-channel sends.
                if (sChanName.IndexOf("Output") != -1 ||
                    SV.XmlTag.IndexOf("LeftOn") != -1 ||
                    SV.XmlTag.IndexOf("RightOn") != -1 ||
                    SV.XmlTag.IndexOf("LeftGain") != -1 ||
                    SV.XmlTag.IndexOf("RightGain") != -1 ||
                    SV.XmlTag.IndexOf("LeftSource") != -1 ||
                    SV.XmlTag.IndexOf("RightSource") != -1 ||
                    SV.XmlTag.IndexOf("_Pan") != -1)
                {
                    // For output and bus-style tags the module number is taken directly from the
                    // channel number.
                    myGMDEF._ModuleType = "BUS";
                    myGMDEF._ModuleValue = sChanNum;
                }
                else if (sChanName.IndexOf("Fx") != -1)
                {
                    // Effects channels get the FX module type. Their data type (REVERB,
                    // MODULATION, DELAY or FX_UNIT) is chosen later by the main tag switch.
                    myGMDEF._ModuleType = "FX";
                    myGMDEF._ModuleValue = sChanNum;
                }
                    else if (sChanName.IndexOf("VcaGrp") != -1)
                {
                    // VCA groups take their module number from the text after the first underscore
                    // in the channel name, minus one. For example, "VcaGrp_3" gives int.Parse("3")
                    // - 1 = 2. A name without an underscore makes Substring start at 0, so
                    // int.Parse sees the whole name and throws.
                    switch (SV.XmlTag)
                    {
                        case "VcaGroupName":
                            myGMDEF._ModuleType = "VCA_CTRL";
                            myGMDEF._DataType = "CONTROL";
                            myGMDEF._ModuleValue = (int.Parse(sChanName.Substring(sChanName.IndexOf("_") + 1)) - 1).ToString();
                            myGMDEF._subType = "ATTR";
                            break;

                        case "VcaGainSV":
                            myGMDEF._ModuleType = "VCA_CTRL";
                            myGMDEF._ModuleValue = (int.Parse(sChanName.Substring(sChanName.IndexOf("_") + 1)) - 1).ToString();
                            myGMDEF._DataType = "CONTROL";
                            myGMDEF._subType = "FADER";
                            // VcaGainSV has no case in the main switch, so its POSITION descriptor
                            // must be set here or the method would return null.
                            myDesc = new DESC("POSITION", string.Format("{0}", sCurrentSVValue), "10");
                            break;

                        case "VcaOnSwSV":
                            myGMDEF._ModuleType = "VCA_CTRL";
                            myGMDEF._ModuleValue = (int.Parse(sChanName.Substring(sChanName.IndexOf("_") + 1)) - 1).ToString();
                            myGMDEF._DataType = "CONTROL";
                            myGMDEF._subType = "FADER";
                            // VcaOnSwSV is handled the same way: its MUTE descriptor is created
                            // here because the main switch has no case for it.
                            myDesc = new DESC("MUTE", string.Format("{0}", sCurrentSVValue), "10");
                            break;

                        default:
                            myGMDEF._ModuleType = "VCA_CTRL";
                            myGMDEF._ModuleValue = (int.Parse(sChanName.Substring(sChanName.IndexOf("_") + 1)) - 1).ToString();
                            // Any other VCA tag, for example VcaAssignmentBlock, is addressed as a
                            // channel route of the group. Its LIST descriptor is then set by the
                            // main switch.
                            myGMDEF._DataType = "ROUTE";
                            myGMDEF._subType = "CHAN";
                            break;
                    }
                }
                else if (sChanName.IndexOf("MuteGrp") != -1)
                {
                    // Mute groups use the same numbering rule as VCA groups: the digits after the
                    // underscore in the channel name, minus one, so "MuteGrp_1" becomes module 0.
                    switch (SV.XmlTag)
                    {
                        case "MuteName":
                            myGMDEF._ModuleType = "MUTE_GROUP";
                            myGMDEF._DataType = "CONTROL";
                            myGMDEF._ModuleValue = (int.Parse(sChanName.Substring(sChanName.IndexOf("_") + 1)) - 1).ToString();
                            myGMDEF._subType = "ATTR";
                            break;

                        case "MuteOn":
                            myGMDEF._ModuleType = "MUTE_GROUP";
                            myGMDEF._ModuleValue = (int.Parse(sChanName.Substring(sChanName.IndexOf("_") + 1)) - 1).ToString();
                            myGMDEF._DataType = "ROUTE";
                            // MuteOn keeps its sub-type as "NONE" and builds its MUTE descriptor
                            // here, since the main switch has no MuteOn case.
                            myDesc = new DESC("MUTE", string.Format("{0}", sCurrentSVValue), "10");
                            break;

                        default:
                            myGMDEF._ModuleType = "MUTE_GROUP";
                            myGMDEF._ModuleValue = (int.Parse(sChanName.Substring(sChanName.IndexOf("_") + 1)) - 1).ToString();
                            myGMDEF._DataType = "ROUTE";
                            myGMDEF._subType = "CHAN";
                            break;
                    }
                }
                else if (sChanName.IndexOf(Galritra.Globals.STR_AudioDeviceName) != -1)
                {
                    // On the audio-device channel, only tags containing "Bus", "Cue" or
                    // "IsCurrentRemoteCall" get a module type. Any other tag there keeps "NONE"
                    // with module value "0".
                    if(SV.XmlTag.IndexOf("Bus")!=-1)
                    {
                        myGMDEF._ModuleType = "BUS";
                        myGMDEF._ModuleValue = sChanNum;
                    }
                    else if (SV.XmlTag.IndexOf("Cue") != -1 || SV.XmlTag.IndexOf("IsCurrentRemoteCall") != -1)
                    {
                        myGMDEF._ModuleType = "AM-CTRL";
                        myGMDEF._ModuleValue = sChanNum;
                    }
                }
                else if (sChanName.IndexOf("Mix") != -1)
                {
                    // "Mix" is tested only after Output, Fx, VcaGrp, MuteGrp and the device name.
                    // A name that contains one of those as well takes the earlier module type.
                    myGMDEF._ModuleType = "MIX";
                    myGMDEF._ModuleValue = sChanNum;
                }
                else
                {
                    // Any channel name that matched none of the words above is treated as an
                    // ordinary input channel.
                    myGMDEF._ModuleType = "CHAN";
                    myGMDEF._ModuleValue = sChanNum;
                }
                // The main switch sets only the data type, sub-type, sub-index, data index and
                // descriptor. It keeps the module type chosen above. Tags with no case here keep
                // whatever the VCA or mute switch set, or else the placeholder, unless a later
                // pass supplies a descriptor.
                switch (SV.XmlTag)
                {

                    case "CueListStringRemote":
                        myDesc = new DESC("NAMES", string.Format("{0}", sCurrentSVValue), "10"); 
                        break;
                    case "IsCurrentRemoteCall":
                        {
                            // The remote-call flag is sent as an INDEX parameter carrying the
                            // current value, addressed to the AM-CTRL module on the device
                            // channel.
                            myDesc = new DESC("INDEX", string.Format("{0}", sCurrentSVValue), "10");
                            break;
                        } 
                    case "Mute":
                        {
                            // Mute, HardMute and Fader all address the channel's fader control.
                            // They differ only in the descriptor name: MUTE, HARDMUTE or POSITION.
                            myGMDEF._DataType = "CONTROL";
                            myGMDEF._subType = "FADER";
                            myDesc = new DESC("MUTE", string.Format("{0}", sCurrentSVValue), "10");
                            break;
                        }

                    case "HardMute":
                        {
                            myGMDEF._DataType = "CONTROL";
                            myGMDEF._subType = "FADER";
                            myDesc = new DESC("HARDMUTE", string.Format("{0}", sCurrentSVValue), "10");
                            // Every generated hard-mute command is written to the Enterprise
                            // Library log with the channel name, channel number and state. This
                            // happens before the command is returned.
                            Logger.Write("###### HARD MUTE MESSAGE GENERATED: Channel = " + sChanName + " = Channel number " + sChanNum + " State " + sCurrentSVValue);
                            break;
                        }

                    case "Fader":
                        {
                            myGMDEF._DataType = "CONTROL";
                            myGMDEF._subType = "FADER";
                            myDesc = new DESC("POSITION", string.Format("{0}", sCurrentSVValue), "10");
                            break;
                        }

                    // EQ tags encode the band in the sub-index: HPF 0, LF 1, LMF 2, HMF 3, HF 4
                    // and LPF 5. The part after the underscore picks the parameter, and each
                    // Bypass tag is sent as INOUT.
                    case "HPF_Freq":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "0";
                        myDesc = new DESC("FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HPF_Bypass":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "0";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LF_Gain":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "1";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LF_Freq":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "1";
                        myDesc = new DESC("FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LF_Q":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "1";
                        myDesc = new DESC("Q", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LF_Shelf":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "1";
                        myDesc = new DESC("SHELF", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LF_Bypass":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "1";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LMF_Gain":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "2";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LMF_Freq":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "2";
                        myDesc = new DESC("FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LMF_Q":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "2";
                        myDesc = new DESC("Q", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LMF_Bypass":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "2";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HMF_Gain":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "3";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HMF_Freq":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "3";
                        myDesc = new DESC("FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HMF_Q":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "3";
                        myDesc = new DESC("Q", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HMF_Bypass":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "3";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HF_Gain":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "4";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HF_Freq":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "4";
                        myDesc = new DESC("FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HF_Q":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "4";
                        myDesc = new DESC("Q", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HF_Shelf":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "4";
                        myDesc = new DESC("SHELF", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HF_Bypass":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "4";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LPF_Freq":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "5";
                        myDesc = new DESC("FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LPF_Bypass":
                        myGMDEF._DataType = "EQ";
                        myGMDEF._subType = "BAND";
                        myGMDEF._subDIndex = "5";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // The whole-EQ switches address the EQ block itself. Their sub-type stays
                    // "NONE" and their sub-index stays "0".
                    case "EQ_Bypass":
                        myGMDEF._DataType = "EQ";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "EQ_FreqRange":
                        myGMDEF._DataType = "EQ";
                        myDesc = new DESC("FREQRANGE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Gate tags go to DYNA/GATE, with the descriptor taken from the part after the
                    // underscore. For example, Gate_InOut sends INOUT and Gate_Depth sends DEPTH.
                    case "Gate_AttackTime":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "GATE";
                        myDesc = new DESC("ATTACK", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Gate_ReleaseTime":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "GATE";
                        myDesc = new DESC("RELEASE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Gate_InOut":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "GATE";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Gate_HoldTime":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "GATE";
                        myDesc = new DESC("HOLD", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Gate_Depth":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "GATE";
                        myDesc = new DESC("DEPTH", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Gate_Threshold":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "GATE";
                        myDesc = new DESC("THRESHOLD", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Compressor tags go to DYNA/COMP. MakeUpGain is sent as GAIN and Vintage as
                    // TYPE, so the descriptor names do not always match the tag words.
                    case "Compressor_ReleaseTime":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "COMP";
                        myDesc = new DESC("RELEASE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Compressor_Ratio":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "COMP";
                        myDesc = new DESC("RATIO", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Compressor_AttackTime":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "COMP";
                        myDesc = new DESC("ATTACK", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Compressor_MakeUpGain":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "COMP";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Compressor_ThresholdLevel":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "COMP";
                        myDesc = new DESC("THRESHOLD", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Compressor_InOut":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "COMP";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Compressor_Vintage":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "COMP";
                        myDesc = new DESC("TYPE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Side-chain filter tags go to DYNA/SIDECHAIN. The high-shelf tag gets its own
                    // HIGHSHELF descriptor, separate from SHELF.
                    case "Chain_CutBoost":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "SIDECHAIN";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Chain_Freq":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "SIDECHAIN";
                        myDesc = new DESC("FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Chain_Q":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "SIDECHAIN";
                        myDesc = new DESC("Q", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Chain_InOut":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "SIDECHAIN";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Chain_Shelf":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "SIDECHAIN";
                        myDesc = new DESC("SHELF", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Chain_HIGH_Shelf":
                        myGMDEF._DataType = "DYNA";
                        myGMDEF._subType = "SIDECHAIN";
                        myDesc = new DESC("HIGHSHELF", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Head-amp tags starting "A_" keep data index "0" and those starting "B_" set
                    // data index "1". The same descriptor name, such as GAIN or TRIM, can
                    // therefore address either side.
                    case "InputAB_Mode":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("AB", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "A_MicGain":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "B_MicGain":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "A_Trim":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("TRIM", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "B_Trim":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("TRIM", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // GainTrimValue produces the same message as A_Trim: HEADAMP/MIC, TRIM, on
                    // data index "0".
                    case "GainTrimValue":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("TRIM", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // DirectOut and ReturnTrim both send LEVEL and differ only in the INSERTS
                    // sub-type: SEND or RETURN.
                    case "DirectOut":
                        myGMDEF._DataType = "INSERTS";
                        myGMDEF._subType = "SEND";
                        myDesc = new DESC("LEVEL", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "ReturnTrim":
                        myGMDEF._DataType = "INSERTS";
                        myGMDEF._subType = "RETURN";
                        myDesc = new DESC("LEVEL", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // The input delay uses the head-amp DELAY sub-type. Sw tags send INOUT and Val
                    // tags send VALUE, with the B side again on data index "1".
                    case "A_DelaySw":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "DELAY";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "A_DelayVal":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "DELAY";
                        myDesc = new DESC("VALUE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "B_DelaySw":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "DELAY";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "B_DelayVal":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "DELAY";
                        myDesc = new DESC("VALUE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "A_Pad":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("PAD", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "B_Pad":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("PAD", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "A_PhaseSW":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("PHASE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "B_PhaseSW":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("PHASE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "A_PhantomSw":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("PHANTOM", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "B_PhantomSw":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("PHANTOM", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Insert is sent as an INSERT switch under HEADAMP/MIC, not under the INSERTS
                    // data type used by the insert levels and patches.
                    case "Insert":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("INSERT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Patch values may carry a second part after the ␝ separator. That part
                    // becomes the sub-index, and the text before it is sent as the socket. For
                    // example, "12␝3" gives sub-index "3" and SOCKET "12". Without a separator,
                    // the sub-index stays "0" and the whole value is sent.
                    case "InputReturn_AudioPatch":
                        myGMDEF._DataType = "INSERTS";
                        myGMDEF._subType = "RETURN";
                        if (sCurrentSVValue.Contains("␝"))
                        {
                            myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                            sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                        }
                        myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // InsertSendOutput_AudioPatch goes under HEADAMP/SEND. InsertSend_AudioPatch
                    // goes under INSERTS/SEND, so the two similarly named tags address different
                    // areas.
                    case "InsertSendOutput_AudioPatch":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "SEND";
                        if (sCurrentSVValue.Contains("␝"))
                        {
                            myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                            sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                        }
                        myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "InputMainA_AudioPatch":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        if (sCurrentSVValue.Contains("␝"))
                        {
                            myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                            sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                        }
                        myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // The B main input patch differs from the A one only by data index "1". Both
                    // split any ␝ suffix into the sub-index.
                    case "InputMainB_AudioPatch":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._DataIndex = "1";
                        myGMDEF._subType = "MIC";
                        if (sCurrentSVValue.Contains("␝"))
                        {
                            myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                            sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                        }
                        myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "InsertReturn_AudioPatch":
                        myGMDEF._DataType = "INSERTS";
                        myGMDEF._subType = "RETURN";
                        if (sCurrentSVValue.Contains("␝"))
                        {
                            myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                            sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                        }
                        myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "InsertSend_AudioPatch":
                        myGMDEF._DataType = "INSERTS";
                        myGMDEF._subType = "SEND";
                        if (sCurrentSVValue.Contains("␝"))
                        {
                            myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                            sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                        }
                        myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // The output patch is addressed as HEADAMP/MIC here. The bus pass below
                    // repeats the socket split for bus modules, because the value reaching it is
                    // still the original string.
                    case "OutputPatch_AudioPatch":
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        if (sCurrentSVValue.Contains("␝"))
                        {
                            myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                            sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                        }
                        myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Pan tags share ROUTE/PAN. PanBalance and PanLeftRight produce the same
                    // LEFTRIGHT descriptor.
                    case "PanState":
                        myGMDEF._DataType = "ROUTE";
                        myGMDEF._subType = "PAN";
                        myDesc = new DESC("STATE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "PanLeftRight":
                        myGMDEF._DataType = "ROUTE";
                        myGMDEF._subType = "PAN";
                        myDesc = new DESC("LEFTRIGHT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "PanBalance":
                        myGMDEF._DataType = "ROUTE";
                        myGMDEF._subType = "PAN";
                        myDesc = new DESC("LEFTRIGHT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "PanWidth":
                        myGMDEF._DataType = "ROUTE";
                        myGMDEF._subType = "PAN";
                        myDesc = new DESC("WIDTH", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // The output delay uses ROUTE/DELAY, unlike the input delay, which uses
                    // HEADAMP/DELAY.
                    case "OutputDelaySwSV":
                        myGMDEF._DataType = "ROUTE";
                        myGMDEF._subType = "DELAY";
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "OutputDelaySV":
                        myGMDEF._DataType = "ROUTE";
                        myGMDEF._subType = "DELAY";
                        myDesc = new DESC("VALUE", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Shelf-filter tags pick their data type from the channel name. Because the
                    // three checks are independent, a name matching several words ends with the
                    // last one matched, in the order REVERB, MODULATION, DELAY. A name matching
                    // none keeps "NONE".
                    case "LS_FilterIn":
                        if (sChanName.IndexOf("Reverb") != -1)
                        {
                            myGMDEF._DataType = "REVERB";
                        }
                        if (sChanName.IndexOf("Modulation") != -1)
                        {
                            myGMDEF._DataType = "MODULATION";
                        }
                        if (sChanName.IndexOf("Delay") != -1)
                        {
                            myGMDEF._DataType = "DELAY";
                        }
                        myDesc = new DESC("LS_BYPASS", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LS_FilterFreq":
                        if (sChanName.IndexOf("Reverb") != -1)
                        {
                            myGMDEF._DataType = "REVERB";
                        }
                        if (sChanName.IndexOf("Modulation") != -1)
                        {
                            myGMDEF._DataType = "MODULATION";
                        }
                        if (sChanName.IndexOf("Delay") != -1)
                        {
                            myGMDEF._DataType = "DELAY";
                        }
                        myDesc = new DESC("LS_FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "LS_FilterGain":
                        if (sChanName.IndexOf("Reverb") != -1)
                        {
                            myGMDEF._DataType = "REVERB";
                        }
                        if (sChanName.IndexOf("Modulation") != -1)
                        {
                            myGMDEF._DataType = "MODULATION";
                        }
                        if (sChanName.IndexOf("Delay") != -1)
                        {
                            myGMDEF._DataType = "DELAY";
                        }
                        myDesc = new DESC("LS_GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HS_FilterIn":
                        if (sChanName.IndexOf("Reverb") != -1)
                        {
                            myGMDEF._DataType = "REVERB";
                        }
                        if (sChanName.IndexOf("Modulation") != -1)
                        {
                            myGMDEF._DataType = "MODULATION";
                        }
                        if (sChanName.IndexOf("Delay") != -1)
                        {
                            myGMDEF._DataType = "DELAY";
                        }
                        myDesc = new DESC("HS_BYPASS", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HS_FilterFreq":
                        if (sChanName.IndexOf("Reverb") != -1)
                        {
                            myGMDEF._DataType = "REVERB";
                        }
                        if (sChanName.IndexOf("Modulation") != -1)
                        {
                            myGMDEF._DataType = "MODULATION";
                        }
                        if (sChanName.IndexOf("Delay") != -1)
                        {
                            myGMDEF._DataType = "DELAY";
                        }
                        myDesc = new DESC("HS_FREQ", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "HS_FilterGain":
                        if (sChanName.IndexOf("Reverb") != -1)
                        {
                            myGMDEF._DataType = "REVERB";
                        }
                        if (sChanName.IndexOf("Modulation") != -1)
                        {
                            myGMDEF._DataType = "MODULATION";
                        }
                        if (sChanName.IndexOf("Delay") != -1)
                        {
                            myGMDEF._DataType = "DELAY";
                        }
                        myDesc = new DESC("HS_GAIN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Reverb effect parameters set the REVERB data type. The module type and
                    // number were already set to FX by the channel-name chain.
                    case "FxReverbPresetNumber":
                        myGMDEF._DataType = "REVERB";
                        myDesc = new DESC("PRESET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "ReverbTime":
                        myGMDEF._DataType = "REVERB";
                        myDesc = new DESC("TIME", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "ReverbPreDelay":
                        myGMDEF._DataType = "REVERB";
                        myDesc = new DESC("PREDELAY", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Modulation effect parameters use the MODULATION data type, with PRESET,
                    // SPEED, INTENSITY and PREDELAY descriptors.
                    case "FxModulationPresetNumber":
                        myGMDEF._DataType = "MODULATION";
                        myDesc = new DESC("PRESET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Speed":
                        myGMDEF._DataType = "MODULATION";
                        myDesc = new DESC("SPEED", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "Intensity":
                        myGMDEF._DataType = "MODULATION";
                        myDesc = new DESC("INTENSITY", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "ModulationPreDelay":
                        myGMDEF._DataType = "MODULATION";
                        myDesc = new DESC("PREDELAY", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Delay effect tags use the DELAY data type. TempoFactor, TempoBpm and
                    // MainDelayTime are sent as FACTOR, TEMPO and TIME.
                    case "FxDelayPresetNumber":
                        myGMDEF._DataType = "DELAY";
                        myDesc = new DESC("PRESET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "TempoFactor":
                        myGMDEF._DataType = "DELAY";
                        myDesc = new DESC("FACTOR", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "TempoBpm":
                        myGMDEF._DataType = "DELAY";
                        myDesc = new DESC("TEMPO", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "MainDelayTime":
                        myGMDEF._DataType = "DELAY";
                        myDesc = new DESC("TIME", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FeedBackPercentage":
                        myGMDEF._DataType = "DELAY";
                        myDesc = new DESC("FEEDBACK", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "GlobalDelay":
                        myGMDEF._DataType = "DELAY";
                        myDesc = new DESC("GLOBALDELAY", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // Settings for the whole effects unit, including mix levels for each effect
                    // and the output pan and level, share the FX_UNIT data type.
                    case "FxUnitConfiguration":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("CONFIGURATION", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FX_UnitName":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("NAME", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FxReverbMixLevel":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("REVERB_MIX", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FxDelayMixLevel":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("DELAY_MIX", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FxModulationMixLevel":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("MODULATION_MIX", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FxPercentageWet":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("PERCENTAGE_WET", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FxOutputPan":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("OUTPUT_PAN", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "FxOutputLevel":
                        myGMDEF._DataType = "FX_UNIT";
                        myDesc = new DESC("OUTPUT_LEVEL", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // A channel's user name is a CONTROL/ATTR parameter. Because the guard lets
                    // this tag through with no value, an empty NAME can be sent.
                    case "UserChannelName":
                        myGMDEF._DataType = "CONTROL";
                        myGMDEF._subType = "ATTR";
                        myDesc = new DESC("NAME", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    // These group descriptors rely on the VCA and mute switches above for their
                    // module type and data type. In the main switch they only set LIST or NAME.
                    case "VcaAssignmentBlock":
                        myDesc = new DESC("LIST", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "VcaGroupName":
                        myDesc = new DESC("NAME", string.Format("{0}", sCurrentSVValue), "10");
                        break;


                    // MuteAssignementBlock is the other tag allowed through with an empty value,
                    // which then sends an empty LIST.
                    case "MuteAssignementBlock":
                        myDesc = new DESC("LIST", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                    case "MuteName":
                        myDesc = new DESC("NAME", string.Format("{0}", sCurrentSVValue), "10");
                        break;

                }

                // This pass runs after the main switch, so any field it sets replaces the one
                // chosen there. The remainder starts at the first underscore and includes it.
                if (SV.XmlTag.IndexOf("_") != -1)
                {
                    string sRemainingTags = SV.XmlTag.Substring(SV.XmlTag.IndexOf("_"));
                    if (sRemainingTags.IndexOf("_Bus") != -1)
                    {
                        myGMDEF._ModuleType = "BUS";
                        // The data type joins "BUS_" with the tag's first character, for example
                        // "BUS_C" for a tag starting with C. A remainder containing "Left" picks
                        // data index 0; any other remainder picks 1.
                        myGMDEF._DataType = "BUS_" + SV.XmlTag[0];
                        if (sRemainingTags.IndexOf("Left") != -1)
                        {
                            myGMDEF._DataIndex = "0";
                        }
                        else
                        {
                            myGMDEF._DataIndex = "1";
                        }
                        switch (sRemainingTags)
                        {

                            case "_LeftOn":
                                myDesc = new DESC("ON", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_RightOn":
                                myDesc = new DESC("ON", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_LeftGain":
                                myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_RightGain":
                                myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_PTG":
                                myDesc = new DESC("PTG", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_LeftSource":
                                myDesc = new DESC("SOURCE", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_RightSource":
                                myDesc = new DESC("SOURCE", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_VcaCtrl":
                                myDesc = new DESC("VCACTRL", string.Format("{0}", sCurrentSVValue), "10");
                                break;

                            case "_Pan":
                                myDesc = new DESC("PAN", string.Format("{0}", sCurrentSVValue), "10");
                                break;
                        }
                    }
                    else if (SV.XmlTag.IndexOf("IpChannelMode") != -1)
                    {
                        myGMDEF._ModuleType = "CHAN";
                        // The channel number comes from the three characters after the first
                        // underscore, minus one. For example, "_012" gives module 11. Fewer than
                        // three characters, or non-digits, make Substring or int.Parse throw.
                        myGMDEF._ModuleValue = (int.Parse(SV.XmlTag.Substring(SV.XmlTag.IndexOf("_")+1, 3)) - 1).ToString();
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("MONO", string.Format("{0}", sCurrentSVValue), "10");
                    }
                    else if (SV.XmlTag.IndexOf("_Width") != -1)
                    {
                        myGMDEF._ModuleType = "BUS";
                        // The bus letters sit from the fourth character up to the next underscore.
                        // One letter maps to an even bus index from A, e.g. "C" gives (67-65)*2 =
                        // 4. Two letters follow Z from 52, e.g. "AA" gives (65-64)*2+50 = 52.
                        string busLetters = SV.XmlTag.Substring(3).Remove(SV.XmlTag.Substring(3).IndexOf("_")).ToUpper();
                        // Bus names longer than two letters set no new module value, so the value
                        // from the channel-name chain stays.
                        if (busLetters.Length == 1)
                        {
                            myGMDEF._ModuleValue = ((System.Convert.ToInt32(busLetters.ElementAt(0))-65)*2).ToString();
                        }
                        else if (busLetters.Length == 2)
                        {
                            myGMDEF._ModuleValue = ((System.Convert.ToInt32(busLetters.ElementAt(1)) - 64) * 2 + 50).ToString();
                        }
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("STEREO", string.Format("{0}", sCurrentSVValue), "10");
                    }
                    else if (SV.XmlTag.IndexOf("ControlMode") != -1)
                    {
                        myGMDEF._ModuleType = "BUS";
                        // Unlike the width branch, the letters are used without upper-casing, so
                        // the arithmetic expects capitals. With "B" the base is (66-65)*2 = 2, and
                        // a tag containing "Right" adds one to give 3. A tag with no underscore
                        // after its third character makes Remove throw.
                        string busLetters = SV.XmlTag.Substring(3).Remove(SV.XmlTag.Substring(3).IndexOf("_"));
                        if (busLetters.Length == 1)
                        {
                            myGMDEF._ModuleValue = ((System.Convert.ToInt32(busLetters.ElementAt(0)) - 65) * 2).ToString();
                        }
                        else if (busLetters.Length == 2)
                        {
                            myGMDEF._ModuleValue = ((System.Convert.ToInt32(busLetters.ElementAt(1)) - 64) * 2 + 50).ToString();
                        }
                        if (SV.XmlTag.IndexOf("Right") != -1)
                        {
                            myGMDEF._ModuleValue = (System.Convert.ToInt32(myGMDEF._ModuleValue) + 1).ToString();
                        }
                        myGMDEF._DataType = "HEADAMP";
                        myGMDEF._subType = "MIC";
                        myDesc = new DESC("MODE", string.Format("{0}", sCurrentSVValue), "10");
                    }
                }

                // The bus pass applies only to BUS modules whose data type is not EQ. EQ tags on
                // output channels therefore keep the band addressing set by the main switch.
                if (myGMDEF._ModuleType.Equals("BUS"))
                {
                    if (myGMDEF._DataType != "EQ")
                    {
                        string sBusTag = SV.XmlTag;
                        // The leading underscore is dropped only from the copy used for the
                        // position tests. The bus-letter arithmetic below still reads SV.XmlTag
                        // itself.
                        if (SV.XmlTag.StartsWith("_"))
                        {
                            sBusTag = SV.XmlTag.Substring(1);
                        }
                        // Bus patch tags get the same ␝ split as the main switch: the suffix goes
                        // to the sub-index and the prefix is sent as SOCKET.
                        if (sBusTag.IndexOf("OutputPatch_AudioPatch") != -1 ||
                            sBusTag.IndexOf("InsertSend_AudioPatch") != -1 ||
                            sBusTag.IndexOf("InsertReturn_AudioPatch") != -1)
                        {
                            if (sCurrentSVValue.Contains("␝"))
                            {
                                myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                                sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                            }
                            myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                        }

                        // An underscore at index 1 marks a single-letter bus send. The module
                        // becomes CHAN, or MIX for mix channels, and stays BUS only on output
                        // channels. The send number is the letter's position times two, minus two
                        // for Left. For example, "C_LeftOn" gives (67-64)*2-2 = 4, and "C_RightOn"
                        // gives 5. The tag must have at least three characters for these index
                        // tests.
                        if (sBusTag[1] == '_')
                        {
                            if (SV.ChannelName.IndexOf("Output") == -1)
                            {
                                myGMDEF._ModuleType = "CHAN";
                            }
                            if (SV.ChannelName.IndexOf("Mix") != -1)
                            {
                                myGMDEF._ModuleType = "MIX";
                            }
                            myGMDEF._ModuleValue = sChanNum;
                            myGMDEF._DataType = "SENDS";

                            if (sBusTag.IndexOf("_LeftOn") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[0] - 64) * 2) - 2).ToString();
                                myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_RightOn") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[0] - 64) * 2) - 1).ToString();
                                myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_Pan") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[0] - 64) * 2) - 2).ToString();    
                                myDesc = new DESC("PAN", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            // Source tags switch the module back to CHAN even on output or mix
                            // channels. They keep the sub-type they already had rather than BUS.
                            if (sBusTag.IndexOf("_LeftSource") != -1)
                            {
                                myGMDEF._ModuleType = "CHAN";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[0] - 64) * 2) - 2).ToString();
                                myDesc = new DESC("SOURCE", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_RightSource") != -1)
                            {
                                myGMDEF._ModuleType = "CHAN";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[0] - 64) * 2) - 1).ToString();
                                myDesc = new DESC("SOURCE", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_LeftGain") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[0] - 64) * 2) - 2).ToString();
                                myDesc = new DESC("LEVEL", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_RightGain") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[0] - 64) * 2) - 1).ToString();    
                                myDesc = new DESC("LEVEL", string.Format("{0}", sCurrentSVValue), "10");
                            }
                        }
                        // An underscore at index 2 marks a two-letter bus send. The second letter
                        // maps above 50, as in the width branch: "AB_LeftOn" gives (66-64)*2+50 =
                        // 54, and "AB_RightOn" gives 55.
                        if (sBusTag[2] == '_')
                        {
                            if (SV.ChannelName.IndexOf("Output") == -1)
                            {
                                myGMDEF._ModuleType = "CHAN";
                            }
                            if (SV.ChannelName.IndexOf("Mix") != -1)
                            {
                                myGMDEF._ModuleType = "MIX";
                            }
                            myGMDEF._ModuleValue = sChanNum;
                            myGMDEF._DataType = "SENDS";

                            if (sBusTag.IndexOf("_LeftOn") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[1] - 64) * 2) + 50).ToString();
                                myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_RightOn") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[1] - 64) * 2) + 51).ToString();
                                myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_Pan") != -1)
                            {
                                myGMDEF._subType = "BUS";
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[1] - 64) * 2) + 50).ToString();
                                myDesc = new DESC("PAN", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_LeftGain") != -1)
                            {
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[1] - 64) * 2) + 50).ToString();
                                myDesc = new DESC("LEVEL", string.Format("{0}", sCurrentSVValue), "10");
                            }
                            if (sBusTag.IndexOf("_RightGain") != -1)
                            {
                                myGMDEF._subDIndex = ((System.Convert.ToInt32(SV.XmlTag[1] - 64) * 2) + 51).ToString();
                                myDesc = new DESC("LEVEL", string.Format("{0}", sCurrentSVValue), "10");
                            }
                        }
                        // A leading underscore on the tag marks a bus-level control rather than a
                        // send. The parameter name is taken from the tag's fourth character on, and
                        // any "Right" tag selects sub-index 1.
                        if (SV.XmlTag[0] == '_')
                        {
                            // Any "Right" tag in this branch forces sub-index "1" before the
                            // descriptor is chosen. The socket cases below can still replace it
                            // with a ␝ suffix.
                            if (SV.XmlTag.IndexOf("Right") != -1)
                            {
                                myGMDEF._subDIndex = "1";
                            }
                            // For a two-letter name such as "_AB_LeftOn", the substring from the
                            // fourth character is "_LeftOn", so that tag gets INOUT.
                            // "_AB_RightGain" gets GAIN with sub-index "1".
                            switch (SV.XmlTag.Substring(3))
                            {
                                case "_LeftOn":
                                    myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_RightOn":
                                    myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_LeftGain":
                                    myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_RightGain":
                                    myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_PTG":
                                    myDesc = new DESC("PTG", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_LeftSource":
                                    myDesc = new DESC("SOURCE", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_RightSource":
                                    myDesc = new DESC("SOURCE", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_VcaCtrl":
                                    myDesc = new DESC("VCACTRL", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_Pan":
                                    myDesc = new DESC("PAN", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_LeftControlMode":
                                    myDesc = new DESC("MODE", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_RightControlMode":
                                    myDesc = new DESC("MODE", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "_Width":
                                    myDesc = new DESC("WIDTH", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                // These socket cases set SEND or RETURN as the sub-type. If the
                                // value contains the ␝ separator, the suffix replaces the
                                // sub-index set just above.
                                case "InsertSend_AudioPatch":
                                    myGMDEF._subType = "SEND";
                                    if (sCurrentSVValue.Contains("␝"))
                                    {
                                        myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                                        sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                                    }
                                    myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "InsertReturn_AudioPatch":
                                    myGMDEF._subType = "RETURN";
                                    if (sCurrentSVValue.Contains("␝"))
                                    {
                                        myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                                        sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                                    }
                                    myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                                    break;

                                case "OutputPatch_AudioPatch":
                                    if (sCurrentSVValue.Contains("␝"))
                                    {
                                        myGMDEF._subDIndex = sCurrentSVValue.Substring(sCurrentSVValue.IndexOf("␝") + 1);
                                        sCurrentSVValue = sCurrentSVValue.Remove(sCurrentSVValue.IndexOf("␝"));
                                    }
                                    myDesc = new DESC("SOCKET", string.Format("{0}", sCurrentSVValue), "10");
                                    break;
                            }
                        } 
                    }
                }
                
                // GEQ handling runs last among the data-type stages, so it overrides whatever the
                // main switch or bus pass set. It also resets the module number to the channel
                // number.
                if (SV.XmlTag.IndexOf("GEQ") != -1) 
                {
                    myGMDEF._DataType = "GEQ";
                    myGMDEF._ModuleValue = sChanNum;
                    if (SV.XmlTag.IndexOf("BAND") != -1) 
                    {
                        // The band number is read from the tag's tenth character onward, minus
                        // one. For example, a tag whose characters from index 9 are "12" gives
                        // sub-index 11. Fewer characters or non-digits there throw an exception.
                        myGMDEF._subDIndex = (System.Convert.ToInt32(SV.XmlTag.Substring(9))-1).ToString();
                        myDesc = new DESC("GAIN", string.Format("{0}", sCurrentSVValue), "10");
                    }
                    else 
                    {
                        myDesc = new DESC("INOUT", string.Format("{0}", sCurrentSVValue), "10");
                    }
                }

                // Mute-group tags containing "Sv" override the module with a mute-group route.
                // This lets such a tag mute a group even when it arrives through an ordinary
                // channel.
                if (SV.XmlTag.Contains("MuteGrp"))
                {
                    if (SV.XmlTag.Contains("Sv"))
                    {
                        myGMDEF._ModuleType = "MUTE_GROUP";
                        // All digits anywhere in the tag are joined into one number. For example,
                        // "MuteGrp3Sv" gives 3, so module "2", while digits in two places would
                        // join, so "1" and "2" become 12. A tag with no digits makes
                        // Convert.ToInt64("") throw FormatException.
                        long groupNumber = System.Convert.ToInt64(new string((SV.XmlTag.Where(c => Char.IsDigit(c))).ToArray()));
                        myGMDEF._ModuleValue = (groupNumber - 1).ToString();
                        myGMDEF._DataType = "ROUTE";
                        myDesc = new DESC("MUTE", string.Format("{0}", sCurrentSVValue), "10");
                    }
                }

                // Only the last descriptor assigned across all stages is added. That one DESC is
                // what MakeXMLFromGMDef writes into the command's metadata.
                myGMDEF._Desc.Add(myDesc);
                myCmd.MetaData = myCmd.MakeXMLFromGMDef(myGMDEF, false); //Turn the GMDef Object into XML
                // The && operators bind tighter than ||. The test is true when the tag contains
                // none of the listed words, or when it contains "Cue". The Contains checks are
                // case-sensitive, which is why both "ON" and "On" are listed.
                if (!SV.XmlTag.Contains("Mute") && !SV.XmlTag.Contains("Bypass") && !SV.XmlTag.Contains("Shelf") && !SV.XmlTag.Contains("ON") && !SV.XmlTag.Contains("FreqRange") && !SV.XmlTag.Contains("InOut") && !SV.XmlTag.Contains("Mode") && !SV.XmlTag.Contains("Sw") && !SV.XmlTag.Contains("SW") && !SV.XmlTag.Contains("Insert") && !SV.XmlTag.Contains("Pad") && !SV.XmlTag.Contains("AudioPatch") && !SV.XmlTag.Contains("State") && !SV.XmlTag.Contains("Width") && !SV.XmlTag.Contains("PresetNumber") && !SV.XmlTag.Contains("TempoFactor") && !SV.XmlTag.Contains("FilterIn") && !SV.XmlTag.Contains("On") && !SV.XmlTag.Contains("PTG") && !SV.XmlTag.Contains("Source") && !SV.XmlTag.Contains("VcaAssignmentBlock") && !SV.XmlTag.Contains("Cue") || SV.XmlTag.Contains("Cue"))
                {
                    myCmd.UDP = false;
                }
                myCmd.Delay = 0;
                myCmd.RepeatMsg = "1";
                myCmd.TimeToLive = "1";
                // A descriptor still typed "NONE" means no stage recognised this tag. The command
                // is discarded and null is returned, even though its metadata was already built.
                if (!(myDesc.DESCType.ToString().Equals("NONE")))
                {
                    return myCmd;
                }
                else
                {
                    return null;
                }
                
            }
            else
            {
                // This is reached when the value guard fails: there is no current value, and the
                // tag is not one of the two allowed to be empty.
                return null;
            }
        }
    }
}
