/*
 * Turns one text command for an output bus or mix channel into a read or a write of a single state
 * variable in the Galritra object model. OutBus chooses a handler group by Op. It maps ChannelNo,
 * shifted by 3 when ModuleType is not "MIX", to a name in one of BaseObject's control-name tables,
 * finds that object in DM.ObjectNameMap and fetches an auto state variable from it by a numeric
 * ID. When Get is true it returns the variable's DataFromAudio as text; otherwise it writes
 * DataToAudio from the parsed value and calls NotifySubscriber(true, ID, false) on it. The typed
 * variable references (svs, svg, svf, svq, svt and the like) are class members rather than locals,
 * so each call leaves them pointing at the last variable it touched.
 */
namespace LanlaRen
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Galritra;
    using Galritra.Data;
    using Galritra.Objects;
    using Syvotro_CentreSurface;
    using static Galritra.Objects.StateVariableAuto.StateVariableAutoIDs;

    public partial class CommandParser
    {
        /// <summary>
        /// On a get the result is the variable's current DataFromAudio formatted as text. On a set
        /// the EQ frequency, gain, Q and bypass groups return null, and the other groups return an
        /// empty string. Null also comes back before any lookup when ChannelNo is negative or a
        /// non-empty value arrives with _UNKNOWN_. SubDataIndex picks a send or socket kind within
        /// a channel; DataIndex is not read here.
        /// </summary>
        public string OutBus(string value, int ChannelNo, opIDs Op, bool Get, string ModuleType, int SubDataIndex, int DataIndex)
        {
            // data stays 0 for every get and for a set whose value is empty, so an empty set
            // writes zero in every handler that takes its input from data or dStr.
            double data = 0;
            if (!Get)
            {
                // Only non-empty text is handed to MultiCultureNumberConvert; the result is the
                // double that the later numeric setters use.
                if (value != string.Empty)
                    data = MultiCultureNumberConvert(value);
            }

            // dStr is data rounded to one decimal place, and many setters parse it back. For
            // example 0.96 becomes "1.0", so a switch set through (byte)Convert.ToSingle(dStr)
            // receives 1. Formatting and parsing both use the current culture, so the round trip
            // agrees.
            string dStr = string.Format("{0:0.0}", data);

            // ID is never changed and is passed as the second argument of every NotifySubscriber
            // call in this method.
            ushort ID = 0;

            // This check runs after parsing, so the value has already been converted even when the
            // call is rejected. An empty value with _UNKNOWN_ passes the check and reaches the
            // default branch, which returns an empty string.
            if ((value != string.Empty && Op == opIDs._UNKNOWN_) || ChannelNo < 0)
                return null;

            // Each group follows the same steps: resolve an object by name, cast it to its
            // concrete type, fetch the variable by ID, and then either return DataFromAudio on a
            // get or write DataToAudio and notify on a set. The variable's type, and so the cast,
            // must match the ID used.
            switch (Op)
            {
                // These three ops work on the one audio-device object named by
                // Globals.STR_AudioDeviceName, not on a per-channel object, and compute the
                // variable ID from ChannelNo. They are separate ifs, so only the one that matches
                // Op runs; the group then breaks and a set returns an empty string.
                case opIDs._Bus_Width:
                case opIDs._Bus_ControlMode:
                case opIDs._Bus_Name:
                    {
                        BaseObject bo;
                        // TryGetValue leaves bo null when the name is not registered; every cast
                        // and getAutoSV call below expects the device object to be present.
                        DM.ObjectNameMap.TryGetValue(Globals.STR_AudioDeviceName, out bo);
                        if (Op == opIDs._Bus_ControlMode)
                        {
                            // QLan Send Control Mode
                            // ADevice ST_Mix#8 -> ST_Mix#15 => Variable ID 71 -> 78
                            svs = (AutoStateVarsSwitch)((AutoAudioDeviceObj)bo).getAutoSV((ushort)(ChannelNo + 71));
                            // Worked example: ChannelNo 3 maps to ID 74, the fourth of the
                            // control-mode variables.
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);

                            // The set parses the raw value with Convert.ToByte, not data or dStr,
                            // so the value must be whole-number text from 0 to 255; text such as
                            // "1.0" raises a FormatException.
                            svs.DataToAudio = Convert.ToByte(value);
                            svs.NotifySubscriber(true, ID, false);
                        }

                        if (Op == opIDs._Bus_Width)
                        {
                            // QLan Send Width
                            // ADevice Pan_#1, Pan_#3, Pan_#5, Pan_#7 = Variable ID 197 -> 200
                            // Determine if Channel is Odd or Even, convert to index 0 or 1 respectively
                            if (Math.IEEERemainder(ChannelNo, 2) != 0)
                            {
                                // Trace: ChannelNo 5 gives a nonzero IEEERemainder, drops to 4,
                                // and becomes 2 after the division, giving ID 199. ChannelNo 4
                                // skips this step and also reaches 199, so each pair of channels
                                // shares one panner variable.
                                ChannelNo -= 1; // Offset Even Chanels by minus one for indexing
                            }

                            ChannelNo /= 2; // Divide by two to convert channel index to Panner Index
                            svs = (AutoStateVarsSwitch)((AutoAudioDeviceObj)bo).getAutoSV((ushort)(ChannelNo + 197));
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);

                            // As with the control mode, the width switch takes the raw value
                            // through Convert.ToByte, so it accepts only whole-number text.
                            svs.DataToAudio = Convert.ToByte(value);
                            svs.NotifySubscriber(true, ID, false);
                        }

                        if (Op == opIDs._Bus_Name)
                        {
                            // ChannelNo 0 uses ID 1, so name strings start at ID 1. A null or
                            // empty name from the device is replaced with a default such as "Bus
                            // 1" for ChannelNo 0. This happens before the Get check, so both gets
                            // and sets leave that default in DataFromAudio.
                            svstr = (AutoStateVarsString)((AutoAudioDeviceObj)bo).getAutoSV((ushort)(ChannelNo + 1));
                            if (svstr.DataFromAudio == null || svstr.DataFromAudio == "")
                                svstr.DataFromAudio = "Bus " + (ChannelNo + 1);
                            if (Get)
                                return string.Format("{0}", svstr.DataFromAudio);

                            // A set stores the value text unchanged; neither data nor dStr is used
                            // for names.
                            svstr.DataToAudio = value;
                            svstr.NotifySubscriber(true, ID, false);
                        }
                    }
                    break;
                // Fader ops resolve their object from BaseObject.OutputChannelOpFaderCtrlNames
                // indexed by ChannelNo, and each op reads a fixed ID from AutoOpFaderIDs on that
                // object.
                case opIDs._FADERPOS:
                case opIDs._FADERMUTE:
                case opIDs._FADERHARDMUTE:
                case opIDs._ChannelSoloPressed:
                    // Non-MIX modules use entries three places further on in the name table, so
                    // ChannelNo 0 of a bus module indexes entry 3. ChannelNo itself is changed, so
                    // every later use in the group sees the shifted value. The same shift is
                    // repeated in each per-channel group below.
                    if (ModuleType != "MIX")
                    {
                        ChannelNo += 3; // Output Fader Module PCLName from 29-31
                    }

                    {
                        BaseObject bo;
                        DM.ObjectNameMap.TryGetValue(BaseObject.OutputChannelOpFaderCtrlNames[ChannelNo], out bo);

                        if (Op == opIDs._FADERPOS)
                        {
                            svg = (AutoStateVarsGain)((AutoOutputFaderObj)bo).getAutoSV((ushort)AutoOpFaderIDs.Fader);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            // The fader level is written from dStr, so it keeps one decimal place:
                            // a value of 3.14 is stored as 3.1.
                            svg.DataToAudio = Convert.ToSingle(dStr);
                            svg.NotifySubscriber(true, ID, false);
                        }

                        if (Op == opIDs._FADERMUTE)
                        {
                            svs = (AutoStateVarsSwitch)((AutoOutputFaderObj)bo).getAutoSV((ushort)AutoOpFaderIDs.Mute);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            // Mute is parsed from the raw value with Convert.ToByte, unlike the
                            // fader level, so it needs whole-number text.
                            svs.DataToAudio = Convert.ToByte(value);
                            svs.NotifySubscriber(true, ID, false);
                        }

                        if (Op == opIDs._FADERHARDMUTE)
                        {
                            // A get reads the HardMute variable, but a set goes to a different
                            // variable, ChannelMutePressandHold, further down.
                            if (Get)
                            {
                                svs = (AutoStateVarsSwitch)((AutoOutputFaderObj)bo).getAutoSV((ushort)AutoOpFaderIDs.HardMute);
                                return string.Format("{0}", svs.DataFromAudio);
                            }


                            // The log line carries dStr, and that is the only place the incoming
                            // value appears on this path.
                            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write("##### PRESS AND HOLD OUTPUT MUTE EVENT FROM CLIENT, VALUE = " + dStr);

                            // No DataToAudio is written on this path; the call only notifies
                            // subscribers of the press-and-hold variable, whatever value was sent.
                            AutoStateVarsSwitch pressAndHold = (AutoStateVarsSwitch)((AutoOutputFaderObj)bo).getAutoSV((ushort)AutoOpFaderIDs.ChannelMutePressandHold);
                            pressAndHold.NotifySubscriber(true, ID, false);
                        }
                    }
                    break;
                case opIDs._Control_Status:
                    // The channel and module kind go to LoadSafeRecallData without the +3 shift
                    // the other groups apply. The group then breaks, so the method returns an
                    // empty string whether Get is set or not.
                    LoadSafeRecallData(ChannelNo, ModuleType == "MIX" ? Modules.MIX : Modules.BUS);
                    break;
                case opIDs._HF_Freq:
                case opIDs._HMF_Freq:
                case opIDs._LMF_Freq:
                case opIDs._LF_Freq:
                case opIDs._LPF_Freq:
                case opIDs._HPF_Freq:
                    // The EQ band frequencies are written from dStr, so a value such as 1234.56 is
                    // stored as 1234.6.
                    if (ModuleType != "MIX")
                    {
                        ChannelNo += 3; // Output Fader Module PCLName from 9-15
                    }

                    {
                        BaseObject bo;
                        DM.ObjectNameMap.TryGetValue(BaseObject.getOutputChannelOpEqCtrlNames((ushort)ChannelNo), out bo);

                        switch (Op)
                        {
                            case opIDs._HF_Freq:
                                svf = (AutoStateVarsFreq)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HF_Freq);
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = Convert.ToSingle(dStr);
                                svf.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._HMF_Freq:
                                svf = (AutoStateVarsFreq)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HMF_Freq);
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = Convert.ToSingle(dStr);
                                svf.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LMF_Freq:
                                svf = (AutoStateVarsFreq)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LMF_Freq);
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = Convert.ToSingle(dStr);
                                svf.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LF_Freq:
                                svf = (AutoStateVarsFreq)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LF_Freq);
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = Convert.ToSingle(dStr);
                                svf.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LPF_Freq:
                                svf = (AutoStateVarsFreq)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LPF_Freq);
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = Convert.ToSingle(dStr);
                                svf.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._HPF_Freq:
                                svf = (AutoStateVarsFreq)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HPF_Freq);
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = Convert.ToSingle(dStr);
                                svf.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }
                    // After a set this group returns null rather than an empty string; the gain, Q
                    // and bypass groups do the same.
                    return null;
                case opIDs._HF_Gain:
                case opIDs._HMF_Gain:
                case opIDs._LMF_Gain:
                case opIDs._LF_Gain:
                    // Band gains are cast straight from data to float, so they keep more than the
                    // one decimal that dStr would give: 2.75 stays 2.75.
                    if (ModuleType != "MIX")
                    {
                        ChannelNo += 3; // Output Fader Module PCLName from 9-15
                    }

                    {
                        BaseObject bo;

                        // Same EQ object as the frequency group; only the variable ID and its gain
                        // type differ.
                        DM.ObjectNameMap.TryGetValue(BaseObject.getOutputChannelOpEqCtrlNames((ushort)ChannelNo), out bo);

                        switch (Op)
                        {
                            case opIDs._HF_Gain:
                                svg = (AutoStateVarsGain)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HF_Gain);
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._HMF_Gain:
                                svg = (AutoStateVarsGain)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HMF_Gain);
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LMF_Gain:
                                svg = (AutoStateVarsGain)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LMF_Gain);
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LF_Gain:
                                svg = (AutoStateVarsGain)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LF_Gain);
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }
                    return null;
                case opIDs._HF_Q:
                case opIDs._HMF_Q:
                case opIDs._LMF_Q:
                case opIDs._LF_Q:
                    {
                        // Q values are also cast from data directly, so 0.707 is stored as about
                        // 0.707 rather than 0.7.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;
                        DM.ObjectNameMap.TryGetValue(BaseObject.getOutputChannelOpEqCtrlNames((ushort)ChannelNo), out bo);

                        switch (Op)
                        {
                            case opIDs._HF_Q:
                                svq = (AutoStateVarsQ)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HF_Q);
                                if (Get)
                                    return string.Format("{0}", svq.DataFromAudio);
                                svq.DataToAudio = (float)data;
                                svq.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._HMF_Q:
                                svq = (AutoStateVarsQ)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HMF_Q);
                                if (Get)
                                    return string.Format("{0}", svq.DataFromAudio);
                                svq.DataToAudio = (float)data;
                                svq.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LMF_Q:
                                svq = (AutoStateVarsQ)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LMF_Q);
                                if (Get)
                                    return string.Format("{0}", svq.DataFromAudio);
                                svq.DataToAudio = (float)data;
                                svq.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LF_Q:
                                svq = (AutoStateVarsQ)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LF_Q);
                                if (Get)
                                    return string.Format("{0}", svq.DataFromAudio);
                                svq.DataToAudio = (float)data;
                                svq.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }
                    return null;
                case opIDs._HF_Bypass:
                case opIDs._EQ_Bypass:
                case opIDs._HMF_Bypass:
                case opIDs._LF_Bypass:
                case opIDs._LMF_Bypass:
                case opIDs._LPF_Bypass:
                case opIDs._HPF_Bypass:
                    {
                        // Bypass switches go through dStr and then a float-to-byte cast. A value
                        // of "0.96" rounds to "1.0" and stores 1, while "0.94" becomes "0.9" and
                        // stores 0.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;

                        DM.ObjectNameMap.TryGetValue(BaseObject.getOutputChannelOpEqCtrlNames((ushort)ChannelNo), out bo);

                        switch (Op)
                        {
                            case opIDs._HF_Bypass:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HF_Bypass);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                // The byte cast drops the fractional part that survives the
                                // one-decimal rounding, so 1.4 stores 1.
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LF_Bypass:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LF_Bypass);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._HMF_Bypass:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HMF_Bypass);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LMF_Bypass:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LMF_Bypass);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LPF_Bypass:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LPF_Bypass);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._HPF_Bypass:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HPF_Bypass);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._EQ_Bypass:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.EQ_Bypass);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }
                    return null;
                case opIDs._EQ_FreqRange:
                case opIDs._LF_Shelf:
                case opIDs._HF_Shelf:
                    // These switches use the same conversion as the bypass group, but the group
                    // breaks afterwards, so a set returns an empty string rather than null.
                    if (ModuleType != "MIX")
                    {
                        ChannelNo += 3; // Output Fader Module PCLName from 9-15
                    }

                    {
                        BaseObject bo;

                        DM.ObjectNameMap.TryGetValue(BaseObject.getOutputChannelOpEqCtrlNames((ushort)ChannelNo), out bo);

                        switch (Op)
                        {
                            case opIDs._EQ_FreqRange:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.EQ_FreqRange);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._LF_Shelf:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.LF_Shelf);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._HF_Shelf:
                                svs = (AutoStateVarsSwitch)((AutoOpEqObj)bo).getAutoSV((ushort)AutoOpEqIds.HF_Shelf);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }
                    break;
                case opIDs._Chain_Shelf:
                case opIDs._Chain_HIGH_Shelf:
                case opIDs._Chain_InOut:
                case opIDs._Chain_Freq:
                case opIDs._Chain_Q:
                case opIDs._Chain_CutBoost:
                case opIDs._Compressor_InOut:
                case opIDs._Compressor_MakeUpGain:
                case opIDs._Compressor_ThresholdLevel:
                case opIDs._Compressor_AttackTime:
                case opIDs._Compressor_CompHoldTime:
                case opIDs._Compressor_Ratio:
                case opIDs._Compressor_Knee:
                case opIDs._Compressor_ReleaseTime:
                case opIDs._Compressor_Vintage:
                    {
                        // Dynamics ops use OutputChannelOpDynCtrlNames. In/out, shelf, knee and
                        // vintage are switches; chain frequency, Q and cut/boost, make-up gain,
                        // threshold, the three times and the ratio each use the variable type
                        // whose cast appears below.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;

                        // The table is indexed with the int ChannelNo after the +3 shift, so the
                        // shifted index must still lie inside OutputChannelOpDynCtrlNames.
                        DM.ObjectNameMap.TryGetValue(BaseObject.OutputChannelOpDynCtrlNames[ChannelNo], out bo);

                        {
                            switch (Op)
                            {
                                case opIDs._Chain_Shelf:
                                    svs = (AutoStateVarsSwitch)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Chain_Shelf);
                                    if (Get)
                                        return string.Format("{0}", svs.DataFromAudio);
                                    // The chain switches take the one-decimal rounding and
                                    // truncation used for the EQ bypass switches.
                                    svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                    svs.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Chain_HIGH_Shelf:
                                    svs = (AutoStateVarsSwitch)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Chain_HIGH_Shelf);
                                    if (Get)
                                        return string.Format("{0}", svs.DataFromAudio);
                                    svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                    svs.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Chain_InOut:
                                    svs = (AutoStateVarsSwitch)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Chain_InOut);
                                    if (Get)
                                        return string.Format("{0}", svs.DataFromAudio);
                                    svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                    svs.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Chain_Freq:
                                    svf = (AutoStateVarsFreq)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Chain_Freq);
                                    if (Get)
                                        return string.Format("{0}", svf.DataFromAudio);
                                    // The chain frequency is cast from data, not dStr, so unlike
                                    // the EQ band frequencies it is not rounded to one decimal.
                                    svf.DataToAudio = (float)data;
                                    svf.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Chain_Q:
                                    svq = (AutoStateVarsQ)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Chain_Q);
                                    if (Get)
                                        return string.Format("{0}", svq.DataFromAudio);
                                    svq.DataToAudio = (float)data;
                                    svq.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Chain_CutBoost:
                                    svg = (AutoStateVarsGain)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Chain_CutBoost);
                                    if (Get)
                                        return string.Format("{0}", svg.DataFromAudio);
                                    svg.DataToAudio = (float)data;
                                    svg.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_InOut:
                                    svs = (AutoStateVarsSwitch)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_InOut);
                                    if (Get)
                                        return string.Format("{0}", svs.DataFromAudio);
                                    svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                    svs.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_MakeUpGain:
                                    svg = (AutoStateVarsGain)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_MakeUpGain);
                                    if (Get)
                                        return string.Format("{0}", svg.DataFromAudio);
                                    svg.DataToAudio = (float)data;
                                    svg.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_ThresholdLevel:
                                    svg = (AutoStateVarsGain)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_ThresholdLevel);
                                    if (Get)
                                        return string.Format("{0}", svg.DataFromAudio);
                                    svg.DataToAudio = (float)data;
                                    svg.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_AttackTime:
                                    svt = (AutoStateVarsTime)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_AttackTime);
                                    if (Get)
                                        return string.Format("{0}", svt.DataFromAudio);
                                    // Attack, hold and release times are all cast from data to
                                    // float, keeping full precision.
                                    svt.DataToAudio = (float)data;
                                    svt.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_CompHoldTime:
                                    svt = (AutoStateVarsTime)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_CompHoldTime);
                                    if (Get)
                                        return string.Format("{0}", svt.DataFromAudio);
                                    svt.DataToAudio = (float)data;
                                    svt.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_ReleaseTime:
                                    svt = (AutoStateVarsTime)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_ReleaseTime);
                                    if (Get)
                                        return string.Format("{0}", svt.DataFromAudio);
                                    svt.DataToAudio = (float)data;
                                    svt.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_Ratio:
                                    svr = (AutoStateVarsRatio)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_Ratio);
                                    if (Get)
                                        return string.Format("{0}", svr.DataFromAudio);
                                    // The ratio goes to its own ratio-typed variable, also
                                    // straight from data.
                                    svr.DataToAudio = (float)data;
                                    svr.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_Knee:
                                    svs = (AutoStateVarsSwitch)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_Knee);
                                    if (Get)
                                        return string.Format("{0}", svs.DataFromAudio);
                                    // Knee and vintage are switches and use the dStr rounding with
                                    // a byte cast.
                                    svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                    svs.NotifySubscriber(true, ID, false);
                                    break;
                                case opIDs._Compressor_Vintage:
                                    svs = (AutoStateVarsSwitch)((AutoOpDynObj)bo).getAutoSV((ushort)AutoOpDynIds.Compressor_Vintage);
                                    if (Get)
                                        return string.Format("{0}", svs.DataFromAudio);
                                    svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                                    svs.NotifySubscriber(true, ID, false);
                                    break;
                            }
                        }
                    }
                    break;
                case opIDs._INSERT:
                case opIDs.OP_GainTrimValue:
                case opIDs._ReturnTrim:
                case opIDs._DirectOut:
                    {
                        // Gain-trim ops share the object named in
                        // OutputChannelOpGainTrimCtrlNames. Trim, return trim and direct out are
                        // gains written from data, and _INSERT is a switch.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;

                        DM.ObjectNameMap.TryGetValue(BaseObject.OutputChannelOpGainTrimCtrlNames[ChannelNo], out bo);

                        switch (Op)
                        {
                            case opIDs.OP_GainTrimValue:
                                svg = (AutoStateVarsGain)((AutoOpGainTrimObj)bo).getAutoSV((ushort)AutoOpGainTrimIDs.GainTrimValue);
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._ReturnTrim:
                                svg = (AutoStateVarsGain)((AutoOpGainTrimObj)bo).getAutoSV((ushort)AutoOpGainTrimIDs.ReturnTrim);
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._DirectOut:
                                svg = (AutoStateVarsGain)((AutoOpGainTrimObj)bo).getAutoSV((ushort)AutoOpGainTrimIDs.DirectOut);
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._INSERT:
                                svs = (AutoStateVarsSwitch)((AutoOpGainTrimObj)bo).getAutoSV((ushort)AutoOpGainTrimIDs.Insert);
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                // (byte)data truncates without the one-decimal rounding that the
                                // other switches get, so 1.7 stores 1 and 0.96 stores 0.
                                svs.DataToAudio = (byte)data;
                                svs.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }
                    break;
                case opIDs.MainOutputPatch:
                case opIDs.SendOutputPatch:
                case opIDs.ReturnOutputPatch:
                    {
                        // Patch ops use the same gain-trim object as the previous group but 16-bit
                        // switch variables. SocketConverter translates in both directions, keyed
                        // by a kind string and SubDataIndex.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;

                        DM.ObjectNameMap.TryGetValue(BaseObject.OutputChannelOpGainTrimCtrlNames[ChannelNo], out bo);

                        String tempStr;
                        int tempInt;

                        switch (Op)
                        {
                            case opIDs.MainOutputPatch:
                                svs16 = (AutoStateVarsSwitch16)((AutoOpGainTrimObj)bo).getAutoSV((ushort)AutoOpGainTrimIDs.OutputPatch_AudioPatch);
                                // A get passes the stored 16-bit value through SocketConverter
                                // with the "Output" kind and returns the converter's text.
                                if (Get)
                                    return string.Format("{0}", SocketConverter(Get, "Output", SubDataIndex, svs16.DataFromAudio));
                                // The value is rounded to a whole number through dStr. Math.Round
                                // uses round-half-to-even by default, so "2.5" gives 2 and "3.5"
                                // gives 4.
                                tempInt = Convert.ToInt32(Math.Round(Convert.ToDouble(dStr)));
                                // A value of -1 stores 0 directly without consulting
                                // SocketConverter.
                                if (tempInt == -1)
                                {
                                    svs16.DataToAudio = 0;
                                    svs16.NotifySubscriber(true, ID, false);
                                }
                                else
                                {
                                    tempStr = SocketConverter(Get, "Output", SubDataIndex, tempInt);
                                    // SocketConverter is called with Get false. Its result must
                                    // contain a ␝ character, and only the text before the first
                                    // one is parsed and stored as a ushort.
                                    svs16.DataToAudio = (ushort)Convert.ToSingle(tempStr.Remove(tempStr.IndexOf("␝")));
                                    svs16.NotifySubscriber(true, ID, false);
                                }
                                break;
                            case opIDs.SendOutputPatch:
                                // Same steps as the main output patch, but using the insert-send
                                // variable and the "Send" kind.
                                svs16 = (AutoStateVarsSwitch16)((AutoOpGainTrimObj)bo).getAutoSV((ushort)AutoOpGainTrimIDs.InsertSend_AudioPatch);
                                if (Get)
                                    return string.Format("{0}", SocketConverter(Get, "Send", SubDataIndex, svs16.DataFromAudio));
                                tempInt = Convert.ToInt32(Math.Round(Convert.ToDouble(dStr)));
                                if (tempInt == -1)
                                {
                                    svs16.DataToAudio = 0;
                                    svs16.NotifySubscriber(true, ID, false);
                                }
                                else
                                {
                                    tempStr = SocketConverter(Get, "Send", SubDataIndex, tempInt);
                                    svs16.DataToAudio = (ushort)Convert.ToSingle(tempStr.Remove(tempStr.IndexOf("␝")));
                                    svs16.NotifySubscriber(true, ID, false);
                                }
                                break;
                            case opIDs.ReturnOutputPatch:
                                // Same steps again, using the insert-return variable and the
                                // "Return" kind.
                                svs16 = (AutoStateVarsSwitch16)((AutoOpGainTrimObj)bo).getAutoSV((ushort)AutoOpGainTrimIDs.InsertReturn_AudioPatch);
                                if (Get)
                                    return string.Format("{0}", SocketConverter(Get, "Return", SubDataIndex, svs16.DataFromAudio));
                                tempInt = Convert.ToInt32(Math.Round(Convert.ToDouble(dStr)));
                                if (tempInt == -1)
                                {
                                    svs16.DataToAudio = 0;
                                    svs16.NotifySubscriber(true, ID, false);
                                }
                                else
                                {
                                    tempStr = SocketConverter(Get, "Return", SubDataIndex, tempInt);
                                    svs16.DataToAudio = (ushort)Convert.ToSingle(tempStr.Remove(tempStr.IndexOf("␝")));
                                    svs16.NotifySubscriber(true, ID, false);
                                }
                                break;
                        }
                    }
                    break;
                case opIDs._Pan_Width:
                case opIDs._Pan_LeftRightValue:
                case opIDs._Pan_State:
                case opIDs._Pan_DelayOn:
                case opIDs._Pan_DelayValue:
                    {
                        // Pan ops use OutputChannelOpPanCtrlNames. Unlike the other per-channel
                        // groups, a set here returns an empty string directly rather than by
                        // breaking.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;

                        DM.ObjectNameMap.TryGetValue(BaseObject.OutputChannelOpPanCtrlNames[ChannelNo], out bo);

                        switch (Op)
                        {
                            case opIDs._Pan_Width:
                                svp = (AutoStateVarsPercentage)((AutoOpPanObj)bo).getAutoSV((ushort)AutoOpPanIDs.PanWidth);
                                if (Get)
                                    return string.Format("{0}", svp.DataFromAudio);
                                // The width is a percentage-typed variable set straight from data.
                                svp.DataToAudio = (float)data;
                                svp.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._Pan_LeftRightValue:
                                svd = (AutoStateVarsDegree)((AutoOpPanObj)bo).getAutoSV((ushort)AutoOpPanIDs.PanLeftRight);
                                if (Get)
                                    return string.Format("{0}", svd.DataFromAudio);
                                // The left/right position is a degree-typed variable, also written
                                // from data without rounding.
                                svd.DataToAudio = (float)data;
                                svd.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._Pan_State:
                                svs = (AutoStateVarsSwitch)((AutoOpPanObj)bo).getAutoSV((ushort)AutoOpPanIDs.PanState); // state
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                // (int)data truncates toward zero before the byte parse, so 1.9
                                // stores 1. A result below 0 or above 255 makes Convert.ToByte
                                // raise an OverflowException.
                                svs.DataToAudio = Convert.ToByte(string.Format("{0}", (int)data));
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._Pan_DelayOn:
                                svs = (AutoStateVarsSwitch)((AutoOpPanObj)bo).getAutoSV((ushort)AutoOpPanIDs.OutputDelaySwSV); // on/off
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                // The delay on/off switch uses the same truncate-then-parse
                                // conversion as the pan state.
                                svs.DataToAudio = Convert.ToByte(string.Format("{0}", (int)data));
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._Pan_DelayValue:
                                svt = (AutoStateVarsTime)((AutoOpPanObj)bo).getAutoSV((ushort)AutoOpPanIDs.OutputDelaySV);
                                if (Get)
                                    return string.Format("{0}", svt.DataFromAudio);
                                // The delay amount is a time-typed variable written from data.
                                svt.DataToAudio = (float)data;
                                svt.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }

                    return "";
                case opIDs._Bus_On:
                case opIDs._Bus_Gain:
                    {
                        // Send ops use OutputChannelOpBusCtrlNames. Each send of the channel takes
                        // three consecutive variable IDs, with on at SubDataIndex*3+1 and gain at
                        // SubDataIndex*3+2, so SubDataIndex 2 uses IDs 7 and 8.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;

                        DM.ObjectNameMap.TryGetValue(BaseObject.OutputChannelOpBusCtrlNames[ChannelNo], out bo);

                        switch (Op)
                        {
                            case opIDs._Bus_On:
                                svs = (AutoStateVarsSwitch)((AutoOpBusObj)bo).getAutoSV((ushort)(SubDataIndex * 3 + 1));
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                // The (int) cast truncates before the byte conversion, so 1.6
                                // turns the send on with 1.
                                svs.DataToAudio = Convert.ToByte((int)data);
                                svs.NotifySubscriber(true, ID, false);
                                break;
                            case opIDs._Bus_Gain:
                                svg = (AutoStateVarsGain)((AutoOpBusObj)bo).getAutoSV((ushort)(SubDataIndex * 3 + 2));
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                // The send gain keeps data's full precision.
                                svg.DataToAudio = (float)data;
                                svg.NotifySubscriber(true, ID, false);
                                break;
                        }
                    }
                    break;
                case opIDs._GEQ_ON:
                case opIDs._GEQ_Flat:
                case opIDs._GEQ_Gain:
                    {
                        // Graphic EQ ops resolve their object through getOutputChannelCtrlNames.
                        // Band gains sit at variable IDs from 0, and the on switch has its own ID
                        // in AutoOpGEQIDs.
                        if (ModuleType != "MIX")
                        {
                            ChannelNo += 3; // Output Fader Module PCLName from 9-15
                        }

                        BaseObject bo;

                        DM.ObjectNameMap.TryGetValue(BaseObject.getOutputChannelCtrlNames((ushort)ChannelNo), out bo);

                        if (Op == opIDs._GEQ_ON)
                        {
                            svs = (AutoStateVarsSwitch)((AutoOpGEQObj)bo).getAutoSV((ushort)AutoOpGEQIDs.GEQ_ON);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (byte)Convert.ToSingle(dStr);
                            svs.NotifySubscriber(true, ID, false);
                        }

                        if (Op == opIDs._GEQ_Flat)
                        {
                            // Flat walks IDs 0 to 30, setting each gain to 0 and notifying per
                            // band, so one set sends 31 notifications. On a get the loop returns
                            // on its first pass with band 0's value.
                            for (int i = 0; i < 31; i++)
                            {
                                svg = (AutoStateVarsGain)((AutoOpGEQObj)bo).getAutoSV((ushort)(0 + i));
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = 0;
                                svg.NotifySubscriber(true, ID, false);
                            }
                        }

                        if (Op == opIDs._GEQ_Gain)
                        {
                            int band = 0;
                            // The band comes from _GMDef._subDIndex, not from SubDataIndex; when
                            // _GMDef is null, band 0 is used.
                            if (_GMDef != null)
                            {
                                band = Convert.ToInt32(_GMDef._subDIndex);
                            }

                            // band is used directly as the variable ID, in the same range that the
                            // flat loop clears.
                            svg = (AutoStateVarsGain)((AutoOpGEQObj)bo).getAutoSV((ushort)band);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)data;
                            svg.NotifySubscriber(true, ID, false);
                        }
                    }
                    break;
                case opIDs._BusSends_Width:
                case opIDs._BusSends_ControlMode:
                    {
                        // These summary ops read from the audio-device object only. They ignore
                        // Get and value, never write, and return the collected values joined with
                        // ␟.
                        BaseObject bo;
                        DM.ObjectNameMap.TryGetValue(Globals.STR_AudioDeviceName, out bo);
                        string busVal = "";
                        if (Op == opIDs._BusSends_ControlMode)
                        {
                            // Eight control modes are read starting at ChannelNo; for example
                            // ChannelNo 8 reads IDs 79 to 86 and yields eight values separated by
                            // seven ␟ characters.
                            for (int i = ChannelNo; i < ChannelNo + 8; i++)
                            {
                                // Get Each Bus from 8 to 15
                                svs = (AutoStateVarsSwitch)((AutoAudioDeviceObj)bo).getAutoSV((ushort)(i + 71));
                                // The separator goes in front of every value except the first, so
                                // the string has no leading or trailing ␟.
                                if (busVal.Length != 0)
                                {
                                    busVal += "␟";
                                }

                                busVal += svs.DataFromAudio.ToString();
                            }
                        }

                        if (Op == opIDs._BusSends_Width)
                        {
                            // ChannelNo is halved once and four consecutive pan IDs are read:
                            // ChannelNo 0 gives IDs 197 to 200, and ChannelNo 8 gives 201 to 204.
                            ChannelNo /= 2; // Divide by two to convert channel index to Panner Index
                            for (int i = ChannelNo; i < ChannelNo + 4; i++)
                            {
                                // Get Each Pan 0 to 3
                                svs = (AutoStateVarsSwitch)((AutoAudioDeviceObj)bo).getAutoSV((ushort)(i + 197));
                                if (busVal.Length != 0)
                                {
                                    busVal += "␟";
                                }

                                busVal += svs.DataFromAudio.ToString();
                            }
                        }

                        // The joined string is returned for gets and sets alike.
                        return string.Format("{0}", busVal);
                    }
                // Any op not listed, including _UNKNOWN_ with an empty value, returns an empty
                // string with no effect.
                default:
                    return "";
            }

            // Reached by every group that breaks after a set, and by _Control_Status.
            return "";
        }
    }
}
