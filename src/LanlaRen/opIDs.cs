/*
 * Defines a closed set of named 16-bit operation codes, one per adjustable setting or command,
 * which other code can use to say which setting a value or message refers to. The members come in
 * runs by area: channel fader and routing, input stage, EQ bands and filters, gate, compressor,
 * effects units, pan, bus, patching, graphic EQ, VCA, mute groups and cues. No member has an
 * explicit value, so each code is simply its position in the list.
 */
using System.Net.Sockets;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Runtime.CompilerServices;
using System.IO.Ports;
using System.IO.Compression;
using System.ComponentModel.Design;

// Program specific namespace information
using CDC_Globals;
using GalritraClassLib;
using System.Windows;
using System.Windows.Threading;




namespace LanlaRen
{
    /// <summary>
    /// Backed by ushort, so every code fits in two bytes; with 165 members the values run from 0 to
    /// 164, well inside that range.
    /// </summary>
    public enum opIDs : ushort
    {
        /// <summary>
        /// Numbering starts here at 0 and rises by one per member, so _FADERPOS is 1 and _NAME is
        /// 7; inserting, removing or reordering any member shifts the number of every member below
        /// it, which matters wherever these values are saved or compared as raw numbers.
        /// </summary>
        _Control_Status,
        _FADERPOS,
        _FADERMUTE,
        _FADERHARDMUTE,
        _FADERON,
        _ChannelSoloPressed,
        _MONO,
        _NAME,
        _FX_INPUT,
        _IO_INPUT,
        _RAC1_INPUT,
        _RAC2_INPUT,
        _INSERT,
        _FX_OUTPUT,
        _IO_OUTPUT,
        _RAC1_OUTPUT,
        _RAC2_OUTPUT,
        _FX_RETURN,
        _IO_RETURN,
        _MicGain,
        _Trim,
        _DirectOut,
        _ReturnTrim,
        _InputAB_Mode,
        _DelaySw,
        _DelayVal,
        _Pad,
        _PhaseSW,
        _PhantomSw,
        _HF_Freq,
        _HMF_Freq,
        _LMF_Freq,
        _LF_Freq,
        _LPF_Freq,
        _HPF_Freq,
        _HF_Gain,
        _HMF_Gain,
        _LMF_Gain,
        _LF_Gain,
        _HF_Q,
        _HMF_Q,
        _LMF_Q,
        _LF_Q,
        _HF_Bypass,
        _EQ_Bypass,
        _HMF_Bypass,
        _LF_Bypass,
        _LMF_Bypass,
        _LPF_Bypass,
        _HPF_Bypass,
        _LF_Shelf,
        _HF_Shelf,
        _EQ_FreqRange,
        _Chain_Shelf,
        _Chain_HIGH_Shelf,
        _Gate_Depth,
        _Gate_Threshold,
        _Gate_ReleaseTime,
        _Gate_HoldTime,
        _Gate_AttackTime,
        _Gate_InOut,
        _Chain_InOut,
        _Compressor_InOut,
        _Compressor_MakeUpGain,
        _Compressor_ThresholdLevel,
        _Chain_Freq,
        _Chain_Q,
        _Chain_CutBoost,
        /// <summary>
        /// The four band entries take consecutive values 68 to 71, so adding a band index 0 to 3 to
        /// the value of _BAND0 gives the matching member.
        /// </summary>
        _BAND0,
        _BAND1,
        _BAND2,
        _BAND3,
        _Compressor_AttackTime,
        _Compressor_CompHoldTime,
        _Compressor_Ratio,
        _Compressor_Knee,
        _Compressor_ReleaseTime,
        _Compressor_Vintage,
        _FX_UnitName,
        _FxUnitConfiguration,
        _ReverbPreDelay,
        _ModulationPreDelay,
        _FxReverbMixLevel,
        _FxDelayMixLevel,
        _FxModulationMixLevel,
        _FxPercentageWet,
        _FxOutputPan,
        _FxOutputLevel,
        _FxReverbPresetNumber,
        _ReverbTime,
        _ReverbName,
        _Rev_HS_FilterFreq,
        _Rev_HS_FilterGain,
        _Rev_HS_FilterIn,
        _Rev_LS_FilterFreq,
        _Rev_LS_FilterGain,
        _Rev_LS_FilterIn,
        _FxModulationPresetNumber,
        _ModulationName,
        _Speed,
        _Intensity,
        _Mod_HS_FilterFreq,
        _Mod_HS_FilterGain,
        _Mod_HS_FilterIn,
        _Mod_LS_FilterFreq,
        _Mod_LS_FilterGain,
        _Mod_LS_FilterIn,
        _FxDelayPresetNumber,
        _TempoFactor,
        _TempoBpm,
        _MainDelayTime,
        _FeedBackPercentage,
        _GlobalDelay,
        _Del_HS_FilterFreq,
        _Del_HS_FilterGain,
        _Del_HS_FilterIn,
        _Del_LS_FilterFreq,
        _Del_LS_FilterGain,
        _Del_LS_FilterIn,
        _Pan_State,
        _Pan_LeftRightValue,
        _Pan_Width,
        _Pan_DelayOn,
        _Pan_DelayValue,
        _Bus_ControlMode,
        _Bus_Width,
        _Bus_Name,
        _BusSends_ControlMode,
        _BusSends_Width,
        _Bus_On,
        _Bus_Gain,
        _Bus_PTG,
        _Bus_Source,
        _Bus_VcaCtrl,
        _Bus_Pan,
        /// <summary>
        /// From here the names drop the leading underscore, but the value sequence runs on
        /// unchanged, so OP_GainTrimValue is 135 and VCA_GROUP is 144.
        /// </summary>
        OP_GainTrimValue,
        MainOutputPatch,
        MainOutputPatchB,
        SendOutputPatch,
        ReturnOutputPatch,
        _MATRICES,
        _GEQ_ON,
        _GEQ_Flat,
        _GEQ_Gain,
        VCA_GROUP,
        VCA_Fader,
        VCA_Mute,
        VCA_SoloPressed,
        VCA_Name,
        VCA_CH_List,
        MUTE_GROUP,
        MUTEGROUP_ON,
        MUTEGROUP_NAME,
        MUTEGROUP_AVAILABLE,
        MUTEGROUP_CH_List,
        _CueIndex,
        _CueList,
        _CueName,
        _CueAdd,
        _CueUpdate,
        _CueInsert,
        _CueDelete,
        _CueProject,
        _CueShow,
        /// <summary>
        /// _UNKNOWN_ is last, at 164, so any member added above it raises its value; casting a
        /// ushort above 164 to opIDs still succeeds but matches no named member.
        /// </summary>
        _UNKNOWN_,

    };

}
