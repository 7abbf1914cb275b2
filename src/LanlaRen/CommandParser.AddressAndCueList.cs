/*
 * Translates textual console addresses into internal opIDs and builds outgoing SETPAR command
 * messages for cue recall, cue-name lists and per-strip isolation status. ConvertMsgType is a pure
 * lookup: it chooses a branch first by Module, then by Section, Unit, UnitIndex and Param, and it
 * falls back to _UNKNOWN_ when nothing matches. All three message builders set up a CommandMSG the
 * same way: a fixed destination, the SamSurfaceDm message port, and metadata made from a GMDef
 * with MakeXMLFromGMDef. BuildCueIndex and BuildCueList return their message to the caller, while
 * SafeIndicationParser sends its own through DM.MyMainWindows. BuildCueList keeps cueNameCounter
 * and CueNameList between calls, so one cue-name list must be fed in sequence before it is
 * emitted.
 */
using System;
using static Galritra.Globals;
using Galritra.Objects;
using Galritra.Objects.StateVariablesIds;
using LanlaRen.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Net;
using System.Reflection;
using SharedResources;

namespace LanlaRen
{
    public partial class CommandParser
    {
        /// <summary>
        /// Maps one parsed address to an opIDs value through nested string switches. C# switches on
        /// strings compare exactly and are case-sensitive, so "mute" does not match "MUTE". A null
        /// string matches no case and drops to the enclosing default. Every branch either returns
        /// an id directly or breaks out, so every miss at any depth reaches the same fallback after
        /// the try block. That fallback reports the address and returns _UNKNOWN_, so callers get a
        /// value on every path and never null.
        /// </summary>
        public opIDs ConvertMsgType(string Module, string Section, int SectionIndex, string Unit, int UnitIndex,
            string Param)
        {
            try
            {
                // The four named modules below own their lookup completely: if their Param is not
                // listed they break out to the unknown fallback and never reach the Section-based
                // default table. Adding a Section-driven parameter for one of these module names
                // therefore needs a case inside that module's own switch.
                switch (Module)
                {
                    // MATRIX recognises only the MATRICES parameter; Section, Unit and both
                    // indices are ignored here.
                    case "MATRIX":
                        switch (Param)
                        {
                            case "MATRICES":
                                return opIDs._MATRICES;
                            default:
                                break;
                        }

                        break;
                    case "AM-CTRL":
                        // AM-CTRL and CUE carry identical tables, so a change to one normally
                        // needs the same change in the other.
                        switch (Param)
                        {
                            case "INDEX":
                                return opIDs._CueIndex;
                            // INDEX and RECALL both resolve to _CueIndex, so callers cannot tell
                            // them apart from the returned id alone.
                            case "RECALL":
                                return opIDs._CueIndex;
                            case "NAMES":
                                return opIDs._CueList;
                            case "NAME":
                                // NAME is the only cue parameter that reads Section: PROJECT and
                                // SHOW pick their own ids, and any other Section, including null,
                                // gives _CueName.
                                switch (Section)
                                {
                                    case "PROJECT":
                                        return opIDs._CueProject;
                                    case "SHOW":
                                        return opIDs._CueShow;
                                    default:
                                        return opIDs._CueName;
                                }
                            case "ADDTOEND":
                                return opIDs._CueAdd;
                            case "SAVE":
                                return opIDs._CueUpdate;
                            case "INSERT":
                                return opIDs._CueInsert;
                            case "DELETE":
                                return opIDs._CueDelete;
                        }

                        break;
                    // Same mapping as AM-CTRL above, kept as a separate case for the CUE module
                    // name.
                    case "CUE":
                        switch (Param)
                        {
                            case "INDEX":
                                return opIDs._CueIndex;
                            case "RECALL":
                                return opIDs._CueIndex;
                            case "NAMES":
                                return opIDs._CueList;
                            case "NAME":
                                switch (Section)
                                {
                                    case "PROJECT":
                                        return opIDs._CueProject;
                                    case "SHOW":
                                        return opIDs._CueShow;
                                    default:
                                        return opIDs._CueName;
                                }
                            case "ADDTOEND":
                                return opIDs._CueAdd;
                            case "SAVE":
                                return opIDs._CueUpdate;
                            case "INSERT":
                                return opIDs._CueInsert;
                            case "DELETE":
                                return opIDs._CueDelete;
                        }
                        break;
                    // VCA_CTRL looks only at Param, so Section and Unit have no effect. For
                    // example, Module "VCA_CTRL" with Section "EQ" and Param "INOUT" still returns
                    // VCA_GROUP.
                    case "VCA_CTRL":
                        switch (Param)
                        {
                            case "POSITION":
                                return opIDs.VCA_Fader;
                            case "MUTE":
                                return opIDs.VCA_Mute;
                            case "NAME":
                                return opIDs.VCA_Name;
                            case "SOLOPRESSED":
                                return opIDs.VCA_SoloPressed;
                            case "INOUT":
                                return opIDs.VCA_GROUP;
                            case "LIST":
                                return opIDs.VCA_CH_List;

                        }

                        break;
                    // Every other module, such as CHAN, BUS or MIX, is resolved by Section first.
                    // Module is read again only under CONTROL/ATTR and HEADAMP/MIC, where the same
                    // Param means different things per strip type.
                    default:
                        switch (Section)
                        {
                            case "CONTROL":
                                // CONTROL splits on Unit. FADER and ATTR need a matching Param,
                                // while STATUS returns its id for any Param.
                                switch (Unit)
                                {
                                    case "FADER":
                                        switch (Param)
                                        {
                                            case "POSITION":
                                                return opIDs._FADERPOS;
                                            case "MUTE":
                                                return opIDs._FADERMUTE;
                                            case "HARDMUTE":
                                                return opIDs._FADERHARDMUTE;
                                            case "ON":
                                                return opIDs._FADERON;
                                            case "SOLOPRESSED":
                                                // Channel solo gets its own id here, separate from
                                                // VCA_SoloPressed in the VCA_CTRL table.
                                                return opIDs._ChannelSoloPressed;
                                        }
                                        break;
                                    case "ATTR":
                                        // Attribute names depend on the strip type in Module. BUS
                                        // and MIX both map NAME to _Bus_Name, CHAN maps it to
                                        // _NAME, and MUTE_GROUP maps it to MUTEGROUP_NAME; any
                                        // other module or Param is unknown.
                                        switch (Module)
                                        {
                                            case "CHAN":
                                                switch (Param)
                                                {
                                                    case "NAME":
                                                        return opIDs._NAME;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case "BUS":
                                                switch (Param)
                                                {
                                                    case "NAME":
                                                        return opIDs._Bus_Name;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case "MIX":
                                                switch (Param)
                                                {
                                                    case "NAME":
                                                        return opIDs._Bus_Name;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case "MUTE_GROUP":
                                                switch (Param)
                                                {
                                                    case "NAME":
                                                        return opIDs.MUTEGROUP_NAME;
                                                    default:
                                                        break;
                                                }
                                                break;

                                        }
                                        break;
                                    case "STATUS":
                                        // STATUS ignores Param, UnitIndex and SectionIndex
                                        // entirely.
                                        return opIDs._Control_Status;
                                    default:
                                        break;
                                }
                                break;
                            case "EQ":
                                // EQ is addressed either as the whole EQ (Unit NONE) or as one
                                // band (Unit BAND) selected by UnitIndex.
                                switch (Unit)
                                {
                                    case "NONE":
                                        switch (Param)
                                        {
                                            case "INOUT":
                                                return opIDs._EQ_Bypass;
                                            case "FREQRANGE":
                                                return opIDs._EQ_FreqRange;
                                        }
                                        break;
                                    case "BAND":
                                        // UnitIndex picks the band: 0 is HPF, 1 LF, 2 LMF, 3 HMF,
                                        // 4 HF and 5 LPF. For example, Section EQ, Unit BAND,
                                        // UnitIndex 3, Param Q gives _HMF_Q. An index outside 0..5
                                        // gives _UNKNOWN_.
                                        switch (UnitIndex)
                                        {
                                            case 0:
                                                // The filter bands 0 and 5 accept only FREQ and
                                                // INOUT; GAIN or Q sent to them is unknown.
                                                switch (Param)
                                                {
                                                    case "FREQ":
                                                        return opIDs._HPF_Freq;
                                                    case "INOUT":
                                                        return opIDs._HPF_Bypass;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case 1:
                                                switch (Param)
                                                {
                                                    // SHELF exists only for bands 1 and 4; the middle
                                                    // bands 2 and 3 accept GAIN, Q, FREQ and INOUT only.
                                                    case "SHELF":
                                                        return opIDs._LF_Shelf;
                                                    case "GAIN":
                                                        return opIDs._LF_Gain;
                                                    case "Q":
                                                        return opIDs._LF_Q;
                                                    case "FREQ":
                                                        return opIDs._LF_Freq;
                                                    case "INOUT":
                                                        return opIDs._LF_Bypass;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case 2:
                                                switch (Param)
                                                {
                                                    case "GAIN":
                                                        return opIDs._LMF_Gain;
                                                    case "Q":
                                                        return opIDs._LMF_Q;
                                                    case "FREQ":
                                                        return opIDs._LMF_Freq;
                                                    case "INOUT":
                                                        return opIDs._LMF_Bypass;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case 3:
                                                switch (Param)
                                                {
                                                    case "GAIN":
                                                        return opIDs._HMF_Gain;
                                                    case "Q":
                                                        return opIDs._HMF_Q;
                                                    case "FREQ":
                                                        return opIDs._HMF_Freq;
                                                    case "INOUT":
                                                        return opIDs._HMF_Bypass;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case 4:
                                                switch (Param)
                                                {
                                                    case "SHELF":
                                                        return opIDs._HF_Shelf;
                                                    case "GAIN":
                                                        return opIDs._HF_Gain;
                                                    case "Q":
                                                        return opIDs._HF_Q;
                                                    case "FREQ":
                                                        return opIDs._HF_Freq;
                                                    case "INOUT":
                                                        return opIDs._HF_Bypass;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            case 5:
                                                switch (Param)
                                                {
                                                    case "FREQ":
                                                        return opIDs._LPF_Freq;
                                                    case "INOUT":
                                                        return opIDs._LPF_Bypass;
                                                    default:
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "DYNA":
                                // Dynamics split on Unit into GATE, COMP and SIDECHAIN. The same
                                // Param text maps to a different id per unit, for example GAIN is
                                // makeup gain on COMP but _Chain_CutBoost on SIDECHAIN, so Unit
                                // must be exact.
                                switch (Unit)
                                {
                                    case "GATE":
                                        switch (Param)
                                        {
                                            case "DEPTH":
                                                return opIDs._Gate_Depth;
                                            case "THRESHOLD":
                                                return opIDs._Gate_Threshold;
                                            case "RELEASE":
                                                return opIDs._Gate_ReleaseTime;
                                            case "HOLD":
                                                return opIDs._Gate_HoldTime;
                                            case "ATTACK":
                                                return opIDs._Gate_AttackTime;
                                            case "INOUT":
                                                return opIDs._Gate_InOut;

                                        }
                                        break;
                                    case "COMP":
                                        switch (Param)
                                        {
                                            case "INOUT":
                                                return opIDs._Compressor_InOut;
                                            case "GAIN":
                                                return opIDs._Compressor_MakeUpGain;
                                            case "THRESHOLD":
                                                return opIDs._Compressor_ThresholdLevel;
                                            case "ATTACK":
                                                return opIDs._Compressor_AttackTime;
                                            case "HOLD":
                                                return opIDs._Compressor_CompHoldTime;
                                            case "RELEASE":
                                                return opIDs._Compressor_ReleaseTime;
                                            case "RATIO":
                                                return opIDs._Compressor_Ratio;
                                            case "TYPE":
                                                // TYPE on the compressor resolves to
                                                // _Compressor_Vintage; no other compressor type id
                                                // is reachable from this table.
                                                return opIDs._Compressor_Vintage;

                                        }
                                        break;
                                    case "SIDECHAIN":
                                        switch (Param)
                                        {
                                            case "SHELF":
                                                return opIDs._Chain_Shelf;
                                            case "HIGHSHELF":
                                                return opIDs._Chain_HIGH_Shelf; 
                                            case "INOUT":
                                                return opIDs._Chain_InOut;
                                            case "FREQ":
                                                return opIDs._Chain_Freq;
                                            case "Q":
                                                return opIDs._Chain_Q;
                                            case "GAIN":
                                                return opIDs._Chain_CutBoost;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "FX_UNIT":
                                // The effect sections FX_UNIT, REVERB, MODULATION and DELAY switch
                                // on Param only; Unit and both indices are not consulted.
                                switch (Param)
                                {
                                    case "NAME":
                                        return opIDs._FX_UnitName;
                                    case "CONFIGURATION":
                                        return opIDs._FxUnitConfiguration;
                                    case "REVERB_MIX":
                                        return opIDs._FxReverbMixLevel;
                                    case "DELAY_MIX":
                                        return opIDs._FxDelayMixLevel;
                                    case "MODULATION_MIX":
                                        return opIDs._FxModulationMixLevel;
                                    case "PERCENTAGE_WET":
                                        return opIDs._FxPercentageWet;
                                    case "OUTPUT_PAN":
                                        return opIDs._FxOutputPan;
                                    case "OUTPUT_LEVEL":
                                        return opIDs._FxOutputLevel;
                                    default:
                                        break;
                                }
                                break;
                            case "REVERB":
                                // REVERB, MODULATION and DELAY share the HS_ and LS_ filter
                                // parameter names, but each section returns its own filter ids, so
                                // Section decides which effect's filter is changed.
                                switch (Param)
                                {
                                    case "PRESET":
                                        return opIDs._FxReverbPresetNumber;
                                    case "TIME":
                                        return opIDs._ReverbTime;
                                    case "NAME":
                                        return opIDs._ReverbName;
                                    case "PREDELAY":
                                        return opIDs._ReverbPreDelay;
                                    case "HS_FREQ":
                                        return opIDs._Rev_HS_FilterFreq;
                                    case "HS_GAIN":
                                        return opIDs._Rev_HS_FilterGain;
                                    case "HS_BYPASS":
                                        return opIDs._Rev_HS_FilterIn;
                                    case "LS_FREQ":
                                        return opIDs._Rev_LS_FilterFreq;
                                    case "LS_GAIN":
                                        return opIDs._Rev_LS_FilterGain;
                                    case "LS_BYPASS":
                                        return opIDs._Rev_LS_FilterIn;
                                    default:
                                        break;
                                }
                                break;

                            case "MODULATION":
                                switch (Param)
                                {
                                    case "PRESET":
                                        return opIDs._FxModulationPresetNumber;
                                    case "NAME":
                                        return opIDs._ModulationName;
                                    case "SPEED":
                                        return opIDs._Speed;
                                    case "INTENSITY":
                                        return opIDs._Intensity;
                                    case "PREDELAY":
                                        return opIDs._ModulationPreDelay;
                                    case "HS_FREQ":
                                        return opIDs._Mod_HS_FilterFreq;
                                    case "HS_GAIN":
                                        return opIDs._Mod_HS_FilterGain;
                                    case "HS_BYPASS":
                                        return opIDs._Mod_HS_FilterIn;
                                    case "LS_FREQ":
                                        return opIDs._Mod_LS_FilterFreq;
                                    case "LS_GAIN":
                                        return opIDs._Mod_LS_FilterGain;
                                    case "LS_BYPASS":
                                        return opIDs._Mod_LS_FilterIn;
                                    default:
                                        break;
                                }
                                break;
                            // This is the effect-section DELAY. Unit "DELAY" under HEADAMP and
                            // under ROUTE maps to different ids further down.
                            case "DELAY":
                                switch (Param)
                                {
                                    case "PRESET":
                                        return opIDs._FxDelayPresetNumber;
                                    case "FACTOR":
                                        return opIDs._TempoFactor;
                                    case "TEMPO":
                                        return opIDs._TempoBpm;
                                    case "TIME":
                                        return opIDs._MainDelayTime;
                                    case "FEEDBACK":
                                        return opIDs._FeedBackPercentage;
                                    case "GLOBALDELAY":
                                        return opIDs._GlobalDelay;
                                    case "HS_FREQ":
                                        return opIDs._Del_HS_FilterFreq;
                                    case "HS_GAIN":
                                        return opIDs._Del_HS_FilterGain;
                                    case "HS_BYPASS":
                                        return opIDs._Del_HS_FilterIn;
                                    case "LS_FREQ":
                                        return opIDs._Del_LS_FilterFreq;
                                    case "LS_GAIN":
                                        return opIDs._Del_LS_FilterGain;
                                    case "LS_BYPASS":
                                        return opIDs._Del_LS_FilterIn;
                                    default:
                                        break;
                                }
                                break;
                            // HEADAMP splits on Unit. MIC depends on Module, and SEND, RETURN and
                            // INPUT depend mainly on UnitIndex.
                            case "HEADAMP":
                                switch (Unit)
                                {
                                    case "MIC":
                                        // Only MIX, BUS and CHAN are handled under HEADAMP/MIC;
                                        // any other Module is unknown.
                                        switch (Module)
                                        {
                                            // MIX and BUS share one table. Their TRIM maps to
                                            // OP_GainTrimValue, not to the channel _Trim id.
                                            case "MIX":
                                                switch (Param)
                                                {
                                                    case "TRIM":
                                                        return opIDs.OP_GainTrimValue;
                                                    case "SEND":
                                                        return opIDs._DirectOut;
                                                    case "RETURN":
                                                        return opIDs._ReturnTrim;
                                                    case "INSERT":
                                                        return opIDs._INSERT;
                                                    case "MODE":
                                                        return opIDs._Bus_ControlMode;
                                                    case "STEREO":
                                                        return opIDs._Bus_Width;
                                                    case "SOCKET":
                                                        return opIDs.MainOutputPatch;
                                                    default:
                                                        break;
                                                }
                                                break;

                                            case "BUS":
                                                switch (Param)
                                                {
                                                    case "TRIM":
                                                        return opIDs.OP_GainTrimValue;
                                                    case "SEND":
                                                        return opIDs._DirectOut;
                                                    case "RETURN":
                                                        return opIDs._ReturnTrim;
                                                    case "INSERT":
                                                        return opIDs._INSERT;
                                                    case "MODE":
                                                        return opIDs._Bus_ControlMode;
                                                    case "STEREO":
                                                        return opIDs._Bus_Width;
                                                    case "SOCKET":
                                                        return opIDs.MainOutputPatch;
                                                    default:
                                                        break;
                                                }
                                                break;
                                            // Input channels add GAIN, AB, PAD, PHASE, PHANTOM and
                                            // MONO, and have no MODE or STEREO entries.
                                            case "CHAN":
                                                switch (Param)
                                                {
                                                    case "GAIN":
                                                        return opIDs._MicGain;
                                                    case "TRIM":
                                                        return opIDs._Trim;
                                                    case "SEND":
                                                        return opIDs._DirectOut;
                                                    case "RETURN":
                                                        return opIDs._ReturnTrim;
                                                    case "INSERT":
                                                        return opIDs._INSERT;
                                                    case "AB":
                                                        return opIDs._InputAB_Mode;
                                                    case "PAD":
                                                        return opIDs._Pad;
                                                    case "PHASE":
                                                        return opIDs._PhaseSW;
                                                    case "PHANTOM":
                                                        return opIDs._PhantomSw;
                                                    case "MONO":
                                                        return opIDs._MONO;
                                                    case "SOCKET":
                                                        // SectionIndex is read only here: SOCKET with
                                                        // SectionIndex 1 selects the B patch, and any other
                                                        // value, 0 included, selects MainOutputPatch.
                                                        if (SectionIndex == 1)
                                                            return opIDs.MainOutputPatchB;
                                                        return opIDs.MainOutputPatch;
                                                    default:
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case "SEND":
                                        // For UnitIndex 1 to 4 the id comes from UnitIndex alone
                                        // and Param is ignored. For example, UnitIndex 3 gives
                                        // _RAC1_OUTPUT whatever Param says.
                                        switch (UnitIndex)
                                        {
                                            case 1:
                                                return opIDs._FX_OUTPUT;
                                            case 2:
                                                return opIDs._IO_OUTPUT;
                                            case 3:
                                                return opIDs._RAC1_OUTPUT;
                                            case 4:
                                                return opIDs._RAC2_OUTPUT;
                                            default:
                                                // Any other UnitIndex, 0 included, is resolved by
                                                // Param, and only SOCKET is recognised.
                                                switch (Param)
                                                {
                                                    case "SOCKET":
                                                        return opIDs.SendOutputPatch;
                                                    default:
                                                        break;
                                                }
                                                break;
                                        }

                                        break;
                                    case "RETURN":
                                        // RETURN follows the SEND pattern with only indices 1 and
                                        // 2 fixed; other indices accept only SOCKET.
                                        switch (UnitIndex)
                                        {
                                            case 1:
                                                return opIDs._FX_RETURN;
                                            case 2:
                                                return opIDs._IO_RETURN;
                                            default:
                                                switch (Param)
                                                {
                                                    case "SOCKET":
                                                        return opIDs.ReturnOutputPatch;
                                                    default:
                                                        break;
                                                }
                                                break;
                                        }
                                        break;
                                    case "DELAY":
                                        switch (Param)
                                        {
                                            case "INOUT":
                                                return opIDs._DelaySw;
                                            case "VALUE":
                                                return opIDs._DelayVal;
                                            default:
                                                break;
                                        }
                                        break;
                                    case "INPUT":
                                        // INPUT has no Param fallback, so any UnitIndex outside
                                        // 1..4 is unknown.
                                        switch (UnitIndex)
                                        {
                                            case 1:
                                                return opIDs._FX_INPUT;
                                            case 2:
                                                return opIDs._IO_INPUT;
                                            case 3:
                                                return opIDs._RAC1_INPUT;
                                            case 4:
                                                return opIDs._RAC2_INPUT;
                                            default:
                                                break;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "INSERTS":
                                // Insert addressing reuses ids from the HEADAMP branch: SEND LEVEL
                                // gives the same _DirectOut as HEADAMP SEND, and RETURN INOUT and
                                // LEVEL give _INSERT and _ReturnTrim.
                                switch (Unit)
                                {
                                    case "SEND":
                                        switch (Param)
                                        {
                                            case "LEVEL":
                                                return opIDs._DirectOut;
                                            case "SOCKET":
                                                return opIDs.SendOutputPatch;
                                            default:
                                                break;
                                        }
                                        break;
                                    case "RETURN":
                                        switch (Param)
                                        {
                                            case "INOUT":
                                                return opIDs._INSERT;
                                            case "LEVEL":
                                                return opIDs._ReturnTrim;
                                            case "SOCKET":
                                                return opIDs.ReturnOutputPatch;
                                            default:
                                                break;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "ROUTE":
                                // ROUTE covers panning, pan delay and mute-group membership,
                                // chosen by Unit.
                                switch (Unit)
                                {
                                    case "PAN":
                                        switch (Param)
                                        {
                                            case "STATE":
                                                return opIDs._Pan_State;
                                            case "LEFTRIGHT":
                                                return opIDs._Pan_LeftRightValue;
                                            case "WIDTH":
                                                return opIDs._Pan_Width;
                                            default:
                                                break;
                                        }
                                        break;
                                    case "DELAY":
                                        switch (Param)
                                        {
                                            case "INOUT":
                                                return opIDs._Pan_DelayOn;
                                            case "VALUE":
                                                return opIDs._Pan_DelayValue;
                                            default:
                                                break;
                                        }
                                        break;
                                    case "CHAN":
                                        // Under Unit CHAN, INOUT maps to MUTE_GROUP membership,
                                        // MUTE to MUTEGROUP_ON and LIST to the channel list.
                                        switch (Param)
                                        {
                                            case "INOUT":
                                                return opIDs.MUTE_GROUP;
                                            case "MUTE":
                                                return opIDs.MUTEGROUP_ON;
                                            case "LIST":
                                                return opIDs.MUTEGROUP_CH_List;
                                            default:
                                                break;
                                        }
                                        break;
                                    case "NONE":
                                        // Unit NONE reaches the same MUTEGROUP_ON id as CHAN MUTE,
                                        // so both address forms toggle one value.
                                        switch (Param)
                                        {
                                            case "MUTE":
                                                return opIDs.MUTEGROUP_ON;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                break;
                            case "SENDS":
                                // SENDS and BUSSENDS both map INOUT to _Bus_On. Level is LEVEL
                                // under SENDS but GAIN under BUSSENDS, and both reach _Bus_Gain.
                                switch (Param)
                                {
                                    case "INOUT":
                                        return opIDs._Bus_On;
                                    case "LEVEL":
                                        return opIDs._Bus_Gain;
                                    case "PAN":
                                        return opIDs._Bus_Pan;
                                    case "SOURCE":
                                        return opIDs._Bus_Source;
                                    case "PTG":
                                        return opIDs._Bus_PTG;
                                    case "VCA":
                                        return opIDs._Bus_VcaCtrl;
                                    default:
                                        break;
                                }
                                break;

                            case "GEQ":
                                // GEQ ignores Unit and UnitIndex; individual band gains share the
                                // single _GEQ_Gain id.
                                switch (Param)
                                {
                                    case "INOUT":
                                        return opIDs._GEQ_ON;
                                    case "FLAT":
                                        return opIDs._GEQ_Flat;
                                    case "GAIN":
                                        return opIDs._GEQ_Gain;
                                    default:
                                        break;
                                }
                                break;


                            case "BUSSENDS":
                                // STEREO and MODE here return the BusSends ids, unlike the
                                // HEADAMP/MIC branch where the same names return _Bus_Width and
                                // _Bus_ControlMode.
                                switch (Param)
                                {
                                    case "INOUT":
                                        return opIDs._Bus_On;
                                    case "GAIN":
                                        return opIDs._Bus_Gain;
                                    case "STEREO":
                                        return opIDs._BusSends_Width;
                                    case "MODE":
                                        return opIDs._BusSends_ControlMode;
                                    default:
                                        break;
                                }
                                break;
                            default:
                                break;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with the method name, the failing line and the full
                // exception text. Execution then continues to the same unknown fallback, so the
                // caller still gets _UNKNOWN_ instead of an exception.
                Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodInfo.GetCurrentMethod().Name, SharedResources.ExceptionHelper.GetExceptionLine(e), e.ToString()));
            }

            // Reports the unresolved address as Module, Section, Unit and Param separated by
            // spaces. Both indices are left out, so an unmatched EQ band 7 shows only as "CHAN EQ
            // BAND FREQ".
            MainWindow.DisplayUnknown(string.Format("{0} {1} {2} {3}", Module, Section, Unit, Param ));
            return opIDs._UNKNOWN_;
        }


        /// <summary>
        /// Builds, but does not send, a SETPAR message that recalls one cue. It uses the AM-CTRL
        /// module and the RECALL parameter name, which ConvertMsgType maps to _CueIndex. The Index
        /// text is placed into the message unchanged, with no range or format check here.
        /// </summary>
        public CommandMSG BuildCueIndex(string Index)
        {
            // Cue messages use the same fixed destination and port as the other builders in this
            // class, so all three reach the same listener.
            CommandMSG cmdMsg = new CommandMSG("SETPAR", IPAddress.Parse("225.3.4.5"));

            cmdMsg.UDP = false;
            cmdMsg.Port = SamSurfaceDm.MessagePortNo;
            var gmDef = new GMDef();
            gmDef._cmdType = "SETPAR";
            gmDef._ModuleType = "AM-CTRL";
            // The module instance is fixed at "0", and the cue number travels in _DataIndex with
            // data type SCENE.
            gmDef._ModuleValue = "0";
            gmDef._DataType = "SCENE";
            gmDef._DataIndex = Index;
            // A single RECALL descriptor carries no value text of its own; the target cue is given
            // only by _DataIndex.
            DESC desc = new DESC("RECALL", string.Format("{0}", ""), "10");
            gmDef._Desc.Add(desc);

            // The metadata is generated from the GMDef, so every GMDef field must be set before
            // this call; later changes to gmDef would not reach the message.
            cmdMsg.MetaData = cmdMsg.MakeXMLFromGMDef(gmDef, true);
            cmdMsg.UDP = false;
            cmdMsg.Delay = 0;
            // Repeat count and time-to-live are passed as strings; both are "1" and the delay is
            // zero, the same settings every builder here uses.
            cmdMsg.RepeatMsg = "1";
            cmdMsg.TimeToLive = "1";
            return cmdMsg;
        }




        /// <summary>
        /// Turns one binary isolation indication for a strip into a CONTROL/STATUS message and
        /// sends it right away. Data[0] and Data[1] select the strip, and later bytes are flags.
        /// For each of the HEADAMP, FADER and ROUTING groups, a flag byte equal to 1 anywhere in
        /// that group's byte range marks the group as isolated. Nothing is returned, and input of
        /// two bytes or fewer is ignored.
        /// </summary>
        public void SafeIndicationParser(byte[] Data)
        {
            DESC desc;
            // The guard lets only arrays longer than two bytes through. The scans below then read
            // bytes as far as index 26.
            if (Data.Length > 2)
            {
                // Diagnostic logging for two specific strips. The zero-based Data[1] of 5 is
                // written as Input_CH006, one higher.
                if (Data[0] == 0 && Data[1] == 5)
                    Logger.Write(string.Format("++++++++++ Channel: Input_CH006"));
                if (Data[0] == 1 && Data[1] == 8)
                    Logger.Write(string.Format("++++++++++ Output: Bus 6"));

                // The start and end indices give inclusive byte ranges and are filled in per strip
                // layout below; each loop reads from its start up to and including its end.
                int iHeadampStart = 0;
                int iHeadampEnd = 0;
                int iFaderStart = 0;
                int iFaderEnd = 0;
                int iRoutingStart = 0;
                int iRoutingEnd = 0;
                CommandMSG cmdMsg = new CommandMSG("SETPAR", IPAddress.Parse("225.3.4.5"));

                cmdMsg.UDP = false;
                cmdMsg.Port = SamSurfaceDm.MessagePortNo;
                var gmDef = new GMDef();
                gmDef._cmdType = "SETPAR";
                // Type 0 with an index below MaxInputChannels is an input channel. Everything
                // else, including type 0 with a larger index, takes the bus layout, and its module
                // name is refined afterwards.
                if (Data[0] == 0 && Data[1] < Galritra.Objects.BaseObject.MaxInputChannels)
                {
                    gmDef._ModuleType = "CHAN";
                    gmDef._ModuleValue = Data[1].ToString();
                    // Channel layout: headamp flags are bytes 5 to 10 (six bytes), fader flags are
                    // bytes 25 and 26, and routing is the single byte 24.
                    iHeadampStart = 5;
                    iHeadampEnd = 10;
                    iFaderStart = 25;
                    iFaderEnd = 26;
                    iRoutingStart = 24;
                    iRoutingEnd = 24;
                }
                else
                {
                    // Bus layout: headamp flags are bytes 2 to 4, fader flags are bytes 16 to 26,
                    // and routing flags are bytes 14 and 15. MIX strips share this layout and
                    // differ only in module name.
                    gmDef._ModuleType = "BUS";
                    gmDef._ModuleValue = Data[1].ToString();
                    iHeadampStart = 2;
                    iHeadampEnd = 4;
                    iFaderStart = 16;
                    iFaderEnd = 26;
                    iRoutingStart = 14;
                    iRoutingEnd = 15;
                    // Type 2 below MaxMixChannels keeps its index as a MIX. Type 1 at or above
                    // MaxMixChannels stays BUS but is renumbered from zero. Any other combination
                    // stays BUS with the raw Data[1].
                    if(Data[0] == 2 && Data[1] < Galritra.Objects.BaseObject.MaxMixChannels)
                    {
                        gmDef._ModuleType = "MIX";
                        gmDef._ModuleValue = Data[1].ToString();
                    }
                    else if (Data[0] == 1 && Data[1] >= Galritra.Objects.BaseObject.MaxMixChannels)
                    {
                       gmDef._ModuleType = "BUS";
                       // The subtraction makes bus numbering start at zero after the mix range.
                       // For example, Data[1] equal to MaxMixChannels + 3 becomes module value
                       // "3".
                       gmDef._ModuleValue = (Data[1] - Galritra.Objects.BaseObject.MaxMixChannels).ToString();
                    }
                }


                // Each indication is sent as data type CONTROL, index 0, subtype STATUS;
                // ConvertMsgType maps that same Section/Unit pair to _Control_Status.
                gmDef._DataType = "CONTROL";
                gmDef._DataIndex = "0";
                gmDef._subType = "STATUS";
                // The flags start as not isolated, so a group whose bytes are all other than 1 is
                // reported as active.
                bool bHeadampIsolated = false;
                bool bFaderIsolated = false;
                bool bRoutingIsolated = false;

                for (int i = iHeadampStart; i <= iHeadampEnd; i++)
                {
                    // Only the exact value 1 counts. A byte of 2 or 255 in the range is treated as
                    // not isolated.
                    if (Data[i] == 1)
                    {
                        bHeadampIsolated = true;
                        break;
                    }

                }

                // The descriptors are added in the fixed order HEADAMP, FADER, ROUTING, each
                // carrying STR_ISOLATED or STR_ACTIVE from Globals.
                desc = new DESC("HEADAMP", bHeadampIsolated ? STR_ISOLATED : STR_ACTIVE, "10");
                gmDef._Desc.Add(desc);
                // The fader range is scanned the same way; for a bus it spans eleven bytes, 16 to
                // 26, so any of them set to 1 isolates the fader.
                for (int i = iFaderStart; i <= iFaderEnd; i++)
                {
                    if (Data[i] == 1)
                    {
                        bFaderIsolated = true;
                        break;
                    }

                }
                desc = new DESC("FADER", bFaderIsolated ? STR_ISOLATED : STR_ACTIVE, "10");
                gmDef._Desc.Add(desc);
                // For a channel, start and end are both 24, so this loop reads exactly one byte.
                for (int i = iRoutingStart; i <= iRoutingEnd; i++)
                {
                    if (Data[i] == 1)
                    {
                        bRoutingIsolated = true;
                        break;
                    }

                }
                desc = new DESC("ROUTING", bRoutingIsolated ? STR_ISOLATED : STR_ACTIVE, "10");
                gmDef._Desc.Add(desc);

                // This builder passes false to MakeXMLFromGMDef, while the cue builders pass true.
                cmdMsg.MetaData = cmdMsg.MakeXMLFromGMDef(gmDef, false);
                cmdMsg.Delay = 0;
                cmdMsg.RepeatMsg = "1";
                cmdMsg.TimeToLive = "1";
                cmdMsg.UDP = false;

                // Second diagnostic log for input index 5, written just before the message is
                // handed over for sending.
                if (Data[0] == 0 && Data[1] == 5)
                    Logger.Write(string.Format("++++++++++ Channel 5 Message Output"));
                // The message is handed straight to the socket threads instead of being returned,
                // so a caller cannot inspect or suppress it.
                DM.MyMainWindows.SendDataToSocketThreads(cmdMsg);
                gmDef._subType = "";

            }

        }

        /// <summary>
        /// Collects cue names one call at a time and, once a full list has been gathered, returns
        /// one SETPAR message with every collected name. Calls that only store a name return null,
        /// so a caller must treat null as nothing to send yet. Because cueNameCounter and
        /// CueNameList live on the instance, the names of one list must arrive in order, without
        /// interleaving another list.
        /// </summary>
        public CommandMSG BuildCueList(string Cue)
        {

            StateVars mySV;
            BaseObject myObject;
            
            // get access to various objects
            DM.ObjectNameMap.TryGetValue(STR_AudioDeviceName, out myObject);
            // The list length comes from the MaxSceneIndex state variable, read as a
            // StateVarsSwitch; its Data value is the number of names that complete one list.
            DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs.MaxSceneIndex, out mySV);
            int cueListMax = ((StateVarsSwitch)mySV).Data;
            // With a maximum of zero the call returns null before the counter moves and before the
            // name is stored, so that name is dropped.
            if (cueListMax == 0) return null;
            // cueNameCounter must start at 1 for each round, and it is reset to 1 after a send.
            // With a maximum of 3, the calls at counter 2 and 3 return null and the call at 4
            // sends three names. That means the first name of a round is stored but never triggers
            // a send.
            cueNameCounter++;
            // Names are appended in call order; the message lists them in that same order.
            CueNameList.Add(new DESC("NAME", string.Format("{0}", Cue), "10"));

            // Data is read again from the state variable here rather than from cueListMax, so this
            // comparison uses the value it holds at this point.
            if (cueNameCounter <= ((StateVarsSwitch)mySV).Data) return null;

            // We now have all the cue names so we can create an XML message.
            cueNameCounter = 1;
            // The message setup mirrors BuildCueIndex: same destination, port, delay, repeat and
            // time-to-live.
            CommandMSG cmdMsg = new CommandMSG("SETPAR", IPAddress.Parse("225.3.4.5"));
            cmdMsg.UDP = false;
            cmdMsg.Port = SamSurfaceDm.MessagePortNo;
            var gmDef = new GMDef();
            gmDef._cmdType = "SETPAR";
            // Unlike BuildCueIndex, no _ModuleValue or _DataIndex is set, so the message carries
            // only the list of NAME descriptors under AM-CTRL/SCENE.
            gmDef._ModuleType = "AM-CTRL";
            gmDef._DataType = "SCENE";
            // Every stored descriptor is copied into the GMDef before the shared list is cleared
            // below; reversing those steps would send an empty list.
            for (int j = 0; j < CueNameList.Count; j++)
            {
                gmDef._Desc.Add(CueNameList[j]);
            }

            // Clearing here, together with the counter reset above, starts the next list empty;
            // leftover names would otherwise be sent with the next list.
            CueNameList.Clear();
            cmdMsg.MetaData = cmdMsg.MakeXMLFromGMDef(gmDef, true);
            cmdMsg.UDP = false;
            cmdMsg.Delay = 0;
            cmdMsg.RepeatMsg = "1";
            cmdMsg.TimeToLive = "1";
            // Only the call that completes the list gets a message; the caller is responsible for
            // sending it.
            return cmdMsg;
        

        }
    }

}
