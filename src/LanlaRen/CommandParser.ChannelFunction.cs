/*
 * Handles one command for an input channel by reading or writing the audio state variable that the
 * command's op names. ChannelFunction parses the text value once, into the number lvl and its
 * one-decimal text lvlstring. A chain of op groups then looks up the channel's control object in
 * DM.ObjectNameMap: fader, bus, EQ, gain, dynamics or pan. Each group casts that object, fetches a
 * variable by ID with getAutoSV, and either returns DataFromAudio as text (when Get is set) or
 * writes DataToAudio and calls NotifySubscriber. Ops that no group returns from reach a final
 * switch, which sets the thread culture and hands off to the mode, name and input/send/return
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Galritra.Objects;
using Syvotro_CentreSurface;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using SharedResources;
using System.Windows;
using static Galritra.Objects.StateVariableAuto.StateVariableAutoIDs;

namespace LanlaRen
{
    public partial class CommandParser
    {
        /// <summary>
        /// Get selects the direction: true returns the variable's current DataFromAudio as text and
        /// writes nothing, false writes the value and notifies subscribers. ChannelNo indexes the
        /// per-channel name arrays on BaseObject, so it must lie within them. DataIndex offsets the
        /// gain-stage IDs that start from an A_ ID. SubDataIndex picks a bus slot block, or is
        /// passed to SocketConverter for patch ops. The result is the read text on a get, null on
        /// most sets, an empty string on pan sets, or whatever a helper in the final switch
        /// returns.
        /// </summary>
        public string ChannelFunction(string value, int ChannelNo, opIDs Op, Boolean Get, int DataIndex, int SubDataIndex)
        {
            // different channel functions
            BaseObject obj;

            // lvl stays 0 when value is empty, so a set with no value works from zero. For
            // example, a hard-mute set then writes 1, because that case inverts the value. Gets
            // never use lvl.
            double lvl = 0;
            // Only non-empty text reaches MultiCultureNumberConvert, which turns it into the
            // double used by every setter below.
            if (value != "")
                lvl = MultiCultureNumberConvert(value);

            // lvlstring is lvl rounded to one decimal and formatted in the thread's current
            // culture, so 0.96 becomes "1.0" and 12.34 becomes "12.3". Setters that read lvlstring
            // get this rounded value: switches, EQ frequencies, fader position and most compressor
            // values. Setters that use lvl keep full precision. For example, 2.37 is written as
            // 2.4 to an EQ frequency but as 2.37 to an EQ gain.
            string lvlstring = String.Format("{0:0.0}", lvl);
            // tagIn is passed unchanged as the tag argument of every NotifySubscriber call in this
            // method, and it is always 0.
            ushort tagIn = 0;

            // Ends the call before any lookup for a non-empty value with an unknown op, or for
            // channel -1. An unknown op with an empty value is not caught here. It passes every
            // group, sets the thread culture on the way, and reaches the final switch, which has
            // no case for it, so it also returns null.
            if ((value != "" && Op == opIDs._UNKNOWN_) || ChannelNo == -1)
            {
                return null;
            }
            else if (Op == opIDs._Control_Status)
            {
                // Control status reloads recall data for the channel, passing Modules.CHAN. The
                // branch has no return, so the call continues to the culture step and the final
                // switch, which lists no case for this op, and comes back as null.
                LoadSafeRecallData(ChannelNo, Modules.CHAN);
            }
            else if (Op == opIDs._FADERPOS || Op == opIDs._FADERMUTE || Op == opIDs._FADERHARDMUTE || Op == opIDs._FADERON)
            {
                // All four fader ops share the channel's fader control object. The position op
                // casts it to AutoInputFaderRplyObj and the other three cast it to
                // AutoInputFaderObj. The stored object must therefore be castable to the type each
                // op uses, or an InvalidCastException follows.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpFaderCtrlNames[ChannelNo], out obj);

                if (Op == opIDs._FADERPOS)
                {
                    // Fader position is a gain variable. On a set, the one-decimal lvlstring is
                    // parsed back to float, so 3.46 is written as 3.5.
                    AutoStateVarsGain svg = (AutoStateVarsGain)((AutoInputFaderRplyObj)obj).getAutoSV((UInt16)AutoInpFaderIDs.Fader);
                    // A get returns DataFromAudio formatted with "{0}" and skips the write. The
                    // same read form ends every get in this method except the patch ops, which
                    // translate the value through SocketConverter first.
                    if (Get)
                        return string.Format("{0}", svg.DataFromAudio);
                    svg.DataToAudio = Convert.ToSingle(lvlstring);
                    // In every setter of this method the notify comes after the DataToAudio write,
                    // so the variable already holds the new value when subscribers are told.
                    svg.NotifySubscriber(true, tagIn);
                }
                if (Op == opIDs._FADERMUTE)
                {
                    AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoInputFaderObj)obj).getAutoSV((UInt16)AutoInpFaderIDs.Mute);
                    if (Get)
                        return string.Format("{0}", svs.DataFromAudio);
                    // Switch values go through lvlstring and then a float-to-byte cast, which
                    // truncates. So 0.96 rounds to "1.0" and gives 1, while 0.94 becomes "0.9" and
                    // then 0.
                    svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                    svs.NotifySubscriber(true, tagIn);
                }
                if (Op == opIDs._FADERHARDMUTE)
                {
                    // Hard mute uses the HardMute switch. A get returns before the log line, so
                    // only sets are logged.
                    AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoInputFaderObj)obj).getAutoSV((UInt16)AutoInpFaderIDs.HardMute);
                    if (Get)
                        return string.Format("{0}", svs.DataFromAudio);
                    // The log records lvlstring before the inversion below, so a logged 1.0
                    // corresponds to 0 being written to HardMute.
                    Logger.Write("##### PRESS AND HOLD CHANNEL MUTE EVENT FROM CLIENT, VALUE = " + lvlstring);
                    AutoStateVarsSwitch pressAndHold = (AutoStateVarsSwitch)((AutoInputFaderObj)obj).getAutoSV((UInt16)AutoInpFaderIDs.ChannelMutePressandHold);
                    // The cast binds tighter than the comparison, so the byte value is tested
                    // against 0 and the result is inverted. A value of 1 writes 0, and a value of
                    // 0 or an empty value writes 1.
                    svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring) > 0 ? (Byte)0 : (Byte)1;
                    svs.NotifySubscriber(true, tagIn);
                    // The press-and-hold switch, fetched by its own ID from the same fader object,
                    // is notified after HardMute. No value is written to it here, so its
                    // subscribers are notified with the DataToAudio it already held.
                    pressAndHold.NotifySubscriber(true, tagIn);
                }
                if (Op == opIDs._FADERON)
                {
                    // _FADERON addresses the same Mute variable as _FADERMUTE, with the same
                    // unmodified byte write, so both ops read and set one switch.
                    AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoInputFaderObj)obj).getAutoSV((UInt16)AutoInpFaderIDs.Mute);
                    if (Get)
                        return string.Format("{0}", svs.DataFromAudio);
                    svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                    svs.NotifySubscriber(true, tagIn);
                }

                // Every fader set ends here with null. Gets have already returned the read value.
                return null;
            }
            else if (Op == opIDs._Bus_Pan || Op == opIDs._Bus_On || Op == opIDs._Bus_Source || Op == opIDs._Bus_VcaCtrl || Op == opIDs._Bus_Gain || Op == opIDs._Bus_PTG)
            {
                // Bus ops look up the channel's bus control object. Unlike the fader and EQ
                // groups, this branch has no return after its switch, so a set continues through
                // the culture step and the final switch and comes back as null.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpBusCtrlNames[ChannelNo], out obj);
                // Each bus owns a block of slots whose base is SubDataIndex * 5. Both branches
                // give the same base, because (n - 1) * 5 + 5 equals n * 5. For example, bus 3
                // gives base 15, so on is 16, source is 17, VCA is 18 and gain is 19. PTG belongs
                // to the pair and follows the left bus's gain: bus 2 or 3 gives slot 15.
                if (Math.IEEERemainder(SubDataIndex, 2) == 0 || Op == opIDs._Bus_Pan)
                {
                    // Even bus numbers, and every pan op whatever its bus, take this branch. The
                    // base is the bus number times 5, so bus 4 gives 20.
                    SubDataIndex = SubDataIndex * 5;
                }
                else
                {
                    // Math.IEEERemainder gives 1 or -1 for any odd number, never 0, so odd buses
                    // with non-pan ops land here. For example, bus 1 gives (1 - 1) * 5 + 5 = 5.
                    SubDataIndex = (SubDataIndex - 1) * 5 + 5;
                }

                // Each case adds its fixed offset to the base and casts the slot to its type:
                // percentage for pan, gain for gain, and switches for on, source, VCA and PTG. A
                // get returns the read text, and a set writes, notifies and breaks out.
                switch (Op)
                {
                    case opIDs._Bus_Pan:
                        {
                            AutoStateVarsPercentage svp = (AutoStateVarsPercentage)((AutoIpBusObj)obj).getAutoSV((UInt16)(0 + SubDataIndex));
                            if (Get)
                                return string.Format("{0}", svp.DataFromAudio);
                            // Pan is written from lvl at full precision, not from the rounded
                            // lvlstring, so 12.34 stays 12.34.
                            svp.DataToAudio = (float)lvl;
                            svp.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Bus_On:
                        {
                            // On is the switch at offset 1 of the bus block, for example slot 21
                            // for bus 4.
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpBusObj)obj).getAutoSV((UInt16)(1 + SubDataIndex));
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            // (int) truncates toward zero before Convert.ToByte, so 1.9 becomes 1.
                            // Convert.ToByte throws OverflowException for any result below 0 or
                            // above 255, so a negative value fails here.
                            svs.DataToAudio = Convert.ToByte((int)lvl);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Bus_Gain:
                        {
                            // Bus gain is offset 4 of the block and is written from lvl as a float
                            // without rounding.
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpBusObj)obj).getAutoSV((UInt16)(4 + SubDataIndex));
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Bus_PTG:
                        {
                            // PTG subtracts the base's remainder modulo 10, which pulls both buses
                            // of a pair onto one slot. Bus 0 gives 5 + 0 - 0 = 5 and bus 1 gives 5
                            // + 5 - 5 = 5, so both read and write slot 5.
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpBusObj)obj).getAutoSV((UInt16)(5 + SubDataIndex - SubDataIndex % 10));
                            if (Get)
                            {
                                    return string.Format("{0}", svs.DataFromAudio);
                            }
                            else { 
                            // As in the other bus switches, the value is truncated to int and
                            // range-checked by Convert.ToByte, so 2.7 writes 2.
                            svs.DataToAudio = Convert.ToByte((int)lvl);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                            }
                        }
                    case opIDs._Bus_Source:
                        {
                            // Source is offset 2 of the block, for example slot 22 for bus 4. It
                            // uses the same truncating byte write as on and VCA.
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpBusObj)obj).getAutoSV((UInt16)(2 + SubDataIndex));
                            if (Get)
                            {
                                return string.Format("{0}", svs.DataFromAudio);
                            }
                                else
                            {
                                    svs.DataToAudio = Convert.ToByte((int)lvl);
                                    svs.NotifySubscriber(true, tagIn);
                                    break;
                                }
                        }
                    case opIDs._Bus_VcaCtrl:
                        {
                            // VCA control is offset 3. For bus 1 the base is 5, so the slot is 8.
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpBusObj)obj).getAutoSV((UInt16)(3 + SubDataIndex));
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = Convert.ToByte((int)lvl);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
            }
            else if (Op == opIDs._HF_Freq || Op == opIDs._HMF_Freq || Op == opIDs._LMF_Freq || Op == opIDs._LF_Freq || Op == opIDs._LPF_Freq || Op == opIDs._HPF_Freq)
            {
                // The frequency, gain, Q, bypass and range/shelf groups all use the channel's EQ
                // control object. Each picks its variable by a fixed AutoIpEqIds ID, not by
                // DataIndex or SubDataIndex.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpEqCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._HF_Freq:
                        {
                            AutoStateVarsFreq svf = (AutoStateVarsFreq)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HF_Freq);
                            if (Get)
                                return string.Format("{0}", svf.DataFromAudio);
                            // Frequencies are written from lvlstring, so they keep only one
                            // decimal: 1234.56 becomes 1234.6.
                            svf.DataToAudio = Convert.ToSingle(lvlstring);
                            svf.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._HMF_Freq:
                        {
                            AutoStateVarsFreq svf = (AutoStateVarsFreq)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HMF_Freq);
                            if (Get)
                                return string.Format("{0}", svf.DataFromAudio);
                            svf.DataToAudio = Convert.ToSingle(lvlstring);
                            svf.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LMF_Freq:
                        {
                            AutoStateVarsFreq svf = (AutoStateVarsFreq)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LMF_Freq);
                            if (Get)
                                return string.Format("{0}", svf.DataFromAudio);
                            svf.DataToAudio = Convert.ToSingle(lvlstring);
                            svf.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LF_Freq:
                        {
                            AutoStateVarsFreq svf = (AutoStateVarsFreq)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LF_Freq);
                            if (Get)
                                return string.Format("{0}", svf.DataFromAudio);
                            svf.DataToAudio = Convert.ToSingle(lvlstring);
                            svf.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LPF_Freq:
                        {
                            AutoStateVarsFreq svf = (AutoStateVarsFreq)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LPF_Freq);
                            if (Get)
                                return string.Format("{0}", svf.DataFromAudio);
                            svf.DataToAudio = Convert.ToSingle(lvlstring);
                            svf.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._HPF_Freq:
                        {
                            AutoStateVarsFreq svf = (AutoStateVarsFreq)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HPF_Freq);
                            if (Get)
                                return string.Format("{0}", svf.DataFromAudio);
                            svf.DataToAudio = Convert.ToSingle(lvlstring);
                            svf.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
                // Every EQ frequency set returns null here. Gets have returned earlier with the
                // read value.
                return null;
            }
            else if (Op == opIDs._HF_Gain || Op == opIDs._HMF_Gain || Op == opIDs._LMF_Gain || Op == opIDs._LF_Gain)
            {
                // Band gains come from the same EQ object as the frequencies, but their variables
                // are AutoStateVarsGain.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpEqCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._HF_Gain:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HF_Gain);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            // Band gains take lvl unrounded, so -3.27 is written as -3.27 rather
                            // than the -3.3 of lvlstring.
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._HMF_Gain:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HMF_Gain);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LMF_Gain:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LMF_Gain);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LF_Gain:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LF_Gain);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
                return null;
            }
            else if (Op == opIDs._HF_Q || Op == opIDs._HMF_Q || Op == opIDs._LMF_Q || Op == opIDs._LF_Q)
            {
                // Q values come from the same EQ object, cast to AutoStateVarsQ, and each set ends
                // with null after the switch.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpEqCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._HF_Q:
                        {
                            AutoStateVarsQ svq = (AutoStateVarsQ)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HF_Q);
                            if (Get)
                                return string.Format("{0}", svq.DataFromAudio);
                            // Q is written from lvl at full precision, so 0.707 stays 0.707.
                            svq.DataToAudio = (float)lvl;
                            svq.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._HMF_Q:
                        {
                            AutoStateVarsQ svq = (AutoStateVarsQ)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HMF_Q);
                            if (Get)
                                return string.Format("{0}", svq.DataFromAudio);
                            svq.DataToAudio = (float)lvl;
                            svq.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LMF_Q:
                        {
                            AutoStateVarsQ svq = (AutoStateVarsQ)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LMF_Q);
                            if (Get)
                                return string.Format("{0}", svq.DataFromAudio);
                            svq.DataToAudio = (float)lvl;
                            svq.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LF_Q:
                        {
                            AutoStateVarsQ svq = (AutoStateVarsQ)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LF_Q);
                            if (Get)
                                return string.Format("{0}", svq.DataFromAudio);
                            svq.DataToAudio = (float)lvl;
                            svq.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
                return null;
            }
            else if (Op == opIDs._HF_Bypass || Op == opIDs._EQ_Bypass || Op == opIDs._HMF_Bypass || Op == opIDs._LF_Bypass || Op == opIDs._LMF_Bypass || Op == opIDs._LPF_Bypass || Op == opIDs._HPF_Bypass)
            {
                // The bypass ops cover four bands, both filters and the whole EQ. All of them are
                // byte switches on the EQ object.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpEqCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._HF_Bypass:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HF_Bypass);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            // Bypass values go through the rounded text and a truncating byte
                            // cast, so 1 and 1.04 both write 1.
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LF_Bypass:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LF_Bypass);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._HMF_Bypass:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HMF_Bypass);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LMF_Bypass:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LMF_Bypass);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LPF_Bypass:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LPF_Bypass);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._HPF_Bypass:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HPF_Bypass);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._EQ_Bypass:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.EQ_Bypass);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
                // Bypass sets return null here. Gets returned earlier.
                return null;
            }
            else if (Op == opIDs._EQ_FreqRange || Op == opIDs._LF_Shelf || Op == opIDs._HF_Shelf)
            {
                // Range and shelf switches share the EQ object. This group has no return after its
                // switch, so sets go on to the culture step and the final switch, which returns
                // null for them.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpEqCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._EQ_FreqRange:
                        {
                            // The frequency range is stored as a byte switch, so the value is
                            // rounded to one decimal and then truncated, as for the other
                            // switches.
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.EQ_FreqRange);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._LF_Shelf:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.LF_Shelf);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._HF_Shelf:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpEqObj)obj).getAutoSV((UInt16)AutoIpEqIds.HF_Shelf);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
            }
            else if (Op == opIDs._MicGain || Op == opIDs._Trim || Op == opIDs._DirectOut || Op == opIDs._ReturnTrim || Op == opIDs._InputAB_Mode || Op == opIDs._DelaySw || Op == opIDs._DelayVal || Op == opIDs._Pad || Op == opIDs._PhaseSW || Op == opIDs._PhantomSw || Op == opIDs._INSERT ||
            Op == opIDs._MicGain || Op == opIDs._Trim || Op == opIDs._DelaySw || Op == opIDs._DelayVal || Op == opIDs._Pad || Op == opIDs._PhaseSW || Op == opIDs._PhantomSw || Op == opIDs.MainOutputPatch || Op == opIDs.MainOutputPatchB || Op == opIDs.SendOutputPatch || Op == opIDs.ReturnOutputPatch)
            {
                // The gain-control object holds mic gain, trims, direct out, InputAB_Mode, delay,
                // pad, phase, phantom, insert and the four audio patches. Sets in this group have
                // no return after the switch and end with the final null.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpGainCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._MicGain:
                        {
                            // DataIndex is added to the A_MicGain ID, so 0 addresses that variable
                            // and 1 the ID right after it. Trim, delay switch, delay value, pad,
                            // phase and phantom are offset the same way. Direct out, return trim,
                            // InputAB_Mode and insert use fixed IDs.
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpGainObj)obj).getAutoSV((UInt16)(DataIndex + (int)AutoIpGainIds.A_MicGain));
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Trim:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpGainObj)obj).getAutoSV((UInt16)(DataIndex + (int)AutoIpGainIds.A_Trim));
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._DirectOut:
                        {
                            // Direct out ignores DataIndex and always addresses the single
                            // DirectOut gain variable, written from lvl without rounding.
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.DirectOut);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._ReturnTrim:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.ReturnTrim);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._InputAB_Mode:
                        {
                            // InputAB_Mode is a fixed-ID switch, so DataIndex does not move it. It
                            // uses the round-then-truncate byte write.
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.InputAB_Mode);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._DelaySw:
                        {
                            // The delay switch is offset by DataIndex from A_DelaySw, in the same
                            // way as mic gain and trim.
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpGainObj)obj).getAutoSV((UInt16)(DataIndex + (int)AutoIpGainIds.A_DelaySw));
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Pad:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpGainObj)obj).getAutoSV((UInt16)(DataIndex + (int)AutoIpGainIds.A_Pad));
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._PhaseSW:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpGainObj)obj).getAutoSV((UInt16)(DataIndex + (int)AutoIpGainIds.A_PhaseSW));
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._PhantomSw:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpGainObj)obj).getAutoSV((UInt16)(DataIndex + (int)AutoIpGainIds.A_PhantomSw));
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._DelayVal:
                        {
                            // Delay time is an AutoStateVarsTime offset by DataIndex and written
                            // from lvl at full precision.
                            AutoStateVarsTime svt = (AutoStateVarsTime)((AutoIpGainObj)obj).getAutoSV((UInt16)(DataIndex + (int)AutoIpGainIds.A_DelayVal));
                            if (Get)
                                return string.Format("{0}", svt.DataFromAudio);
                            svt.DataToAudio = (float)lvl;
                            svt.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._INSERT:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.Insert);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs.MainOutputPatch:
                        {
                            // The four patch cases share one pattern and differ only in the 16-bit
                            // switch variable and the kind passed to SocketConverter. That kind is
                            // "Input" for main A and B, "Send" for the insert send and "Return"
                            // for the return.
                            AutoStateVarsSwitch16 svs16 = (AutoStateVarsSwitch16)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.InputMainA_AudioPatch);
                            // A get does not return the raw stored number. SocketConverter is
                            // called with Get true, the kind, SubDataIndex and the stored value,
                            // and its text is returned.
                            if (Get)
                                return string.Format("{0}", SocketConverter(Get, "Input", SubDataIndex, svs16.DataFromAudio));

                            // The set value is the one-decimal text parsed back to double, rounded
                            // with Math.Round's default to-even rule and converted to int. So 2.5
                            // gives 2, 3.5 gives 4 and 2.6 gives 3.
                            int input = Convert.ToInt32(Math.Round(Convert.ToDouble(lvlstring)));
                            // -1 writes 0 directly, without calling SocketConverter. Any other
                            // number, 0 included, is translated through SocketConverter.
                            if (input == -1)
                            {
                                svs16.DataToAudio = (UInt16)0;
                                svs16.NotifySubscriber(true, tagIn);
                            }
                            else
                            {
                                string socketText = SocketConverter(Get, "Input", SubDataIndex, input);
                                // The stored number is SocketConverter's text up to the first ␝
                                // mark, read as float and truncated to UInt16. The text must
                                // contain ␝: otherwise IndexOf returns -1 and String.Remove(-1)
                                // throws ArgumentOutOfRangeException.
                                svs16.DataToAudio = (UInt16)Convert.ToSingle(socketText.Remove(socketText.IndexOf("␝")));
                                svs16.NotifySubscriber(true, tagIn);
                            }

                            break;
                        }
                    case opIDs.MainOutputPatchB:
                        {
                            // Main B mirrors main A with the InputMainB_AudioPatch variable and
                            // the same "Input" kind, so both patches are translated by the same
                            // SocketConverter call form.
                            AutoStateVarsSwitch16 svs16 = (AutoStateVarsSwitch16)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.InputMainB_AudioPatch);
                            if (Get)
                                return string.Format("{0}", SocketConverter(Get, "Input", SubDataIndex, svs16.DataFromAudio));
                            
                            
                            int input = Convert.ToInt32(Math.Round(Convert.ToDouble(lvlstring)));

                            if (input == -1)
                            {
                                svs16.DataToAudio = (UInt16)0;
                                svs16.NotifySubscriber(true, tagIn);
                            } else { 
                                string socketText = SocketConverter(Get, "Input", SubDataIndex, input);
                                svs16.DataToAudio = (UInt16)Convert.ToSingle(socketText.Remove(socketText.IndexOf("␝")));
                                svs16.NotifySubscriber(true, tagIn);
                            }
                            
                            break;
                        }
                    case opIDs.SendOutputPatch:
                        {
                            // The insert send patch passes kind "Send" in both directions: when
                            // translating the stored value for a get, and when looking up the
                            // number to write on a set.
                            AutoStateVarsSwitch16 svs16 = (AutoStateVarsSwitch16)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.InsertSendOutput_AudioPatch);
                            if (Get)
                                return string.Format("{0}", SocketConverter(Get, "Send", SubDataIndex, svs16.DataFromAudio));
                            
                            int input = Convert.ToInt32(Math.Round(Convert.ToDouble(lvlstring)));

                            if (input == -1)
                            {
                                svs16.DataToAudio = (UInt16)0;
                                svs16.NotifySubscriber(true, tagIn);
                            }
                            else
                            {
                                string socketText = SocketConverter(Get, "Send", SubDataIndex, input);
                                svs16.DataToAudio = (UInt16)Convert.ToSingle(socketText.Remove(socketText.IndexOf("␝")));
                                svs16.NotifySubscriber(true, tagIn);
                            }
                            break;
                        }
                    case opIDs.ReturnOutputPatch:
                        {
                            // The return patch uses kind "Return" in both directions. Its -1
                            // branch writes a plain 0, which converts to UInt16 just like the
                            // (UInt16)0 in the other patch cases.
                            AutoStateVarsSwitch16 svs16 = (AutoStateVarsSwitch16)((AutoIpGainObj)obj).getAutoSV((UInt16)AutoIpGainIds.InputReturn_AudioPatch);
                            if (Get)
                                return string.Format("{0}", SocketConverter(Get, "Return", SubDataIndex, svs16.DataFromAudio));

                            int input = Convert.ToInt32(Math.Round(Convert.ToDouble(lvlstring)));

                            if (input == -1)
                            {
                                svs16.DataToAudio = 0;
                                svs16.NotifySubscriber(true, tagIn);
                            }
                            else
                            {
                                string socketText = SocketConverter(Get, "Return", SubDataIndex, input);
                                svs16.DataToAudio = (UInt16)Convert.ToSingle(socketText.Remove(socketText.IndexOf("␝")));
                                svs16.NotifySubscriber(true, tagIn);
                            }
                            break;
                        }
                    case opIDs._FX_OUTPUT:
                        {
                            break;
                        }
                    case opIDs._IO_OUTPUT:
                        {
                            break;
                        }
                    case opIDs._RAC1_OUTPUT:
                        {
                            break;
                        }
                    case opIDs._RAC2_OUTPUT:
                        {
                            break;
                        }
                    case opIDs._FX_RETURN:
                        {
                            break;
                        }
                    case opIDs._IO_RETURN:
                        {
                            break;
                        }
                }
            }
            else if (Op == opIDs._Chain_Shelf || Op == opIDs._Chain_HIGH_Shelf || Op == opIDs._Gate_Depth || Op == opIDs._Gate_Threshold || Op == opIDs._Gate_ReleaseTime || Op == opIDs._Gate_HoldTime || Op == opIDs._Gate_AttackTime || Op == opIDs._Gate_InOut || Op == opIDs._Chain_InOut || Op == opIDs._Compressor_InOut || Op == opIDs._Compressor_MakeUpGain ||
                Op == opIDs._Compressor_ThresholdLevel || Op == opIDs._Chain_Freq || Op == opIDs._Chain_Q || Op == opIDs._Chain_CutBoost || Op == opIDs._Compressor_AttackTime || Op == opIDs._Compressor_CompHoldTime || Op == opIDs._Compressor_Ratio || Op == opIDs._Compressor_Knee || Op == opIDs._Compressor_ReleaseTime || Op == opIDs._Compressor_Vintage)
            {
                // Dynamics ops look up the channel's dynamics control object, which holds the
                // gate, compressor and chain variables. As in the bus group, sets fall through to
                // the final null.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpDynCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._Chain_Shelf:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Chain_Shelf);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Chain_HIGH_Shelf:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Chain_HIGH_Shelf);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Gate_Depth:
                        {
                            // Gate depth and threshold are gains written from lvl unrounded. The
                            // gate times below are time variables and are also unrounded.
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Gate_Depth);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Gate_Threshold:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Gate_Threshold);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Gate_ReleaseTime:
                        {
                            AutoStateVarsTime svt = (AutoStateVarsTime)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Gate_ReleaseTime);
                            if (Get)
                                return string.Format("{0}", svt.DataFromAudio);
                            svt.DataToAudio = (float)lvl;
                            svt.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Gate_HoldTime:
                        {
                            AutoStateVarsTime svt = (AutoStateVarsTime)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Gate_HoldTime);
                            if (Get)
                                return string.Format("{0}", svt.DataFromAudio);
                            svt.DataToAudio = (float)lvl;
                            svt.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Gate_AttackTime:
                        {
                            AutoStateVarsTime svt = (AutoStateVarsTime)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Gate_AttackTime);
                            if (Get)
                                return string.Format("{0}", svt.DataFromAudio);
                            svt.DataToAudio = (float)lvl;
                            svt.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Gate_InOut:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Gate_InOut);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Chain_InOut:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Chain_InOut);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_InOut:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_InOut);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_MakeUpGain:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_MakeUpGain);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            // Compressor values use float.Parse on lvlstring. That reads the text
                            // in the thread's current culture, the same culture String.Format used
                            // to produce it earlier in this call, so a one-decimal value such as
                            // "4.5" round-trips.
                            svg.DataToAudio = float.Parse(lvlstring);
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_ThresholdLevel:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_ThresholdLevel);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = float.Parse(lvlstring);
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_AttackTime:
                        {
                            AutoStateVarsTime svt = (AutoStateVarsTime)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_AttackTime);
                            if (Get)
                                return string.Format("{0}", svt.DataFromAudio);
                            svt.DataToAudio = float.Parse(lvlstring);
                            svt.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_CompHoldTime:
                        {
                            AutoStateVarsTime svt = (AutoStateVarsTime)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_CompHoldTime);
                            if (Get)
                                return string.Format("{0}", svt.DataFromAudio);
                            svt.DataToAudio = float.Parse(lvlstring);
                            svt.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_ReleaseTime:
                        {
                            AutoStateVarsTime svt = (AutoStateVarsTime)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_ReleaseTime);
                            if (Get)
                                return string.Format("{0}", svt.DataFromAudio);
                            svt.DataToAudio = float.Parse(lvlstring);
                            svt.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_Ratio:
                        {
                            // The ratio is a float rounded to one decimal through lvlstring, so
                            // 3.33 is written as 3.3.
                            AutoStateVarsRatio svr = (AutoStateVarsRatio)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_Ratio);
                            if (Get)
                                return string.Format("{0}", svr.DataFromAudio);
                            svr.DataToAudio = float.Parse(lvlstring);
                            svr.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_Knee:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_Knee);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            // Knee and vintage are byte switches with the usual
                            // round-then-truncate conversion.
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Compressor_Vintage:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Compressor_Vintage);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);
                            svs.DataToAudio = (Byte)Convert.ToSingle(lvlstring);
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Chain_Freq:
                        {
                            // Chain frequency, Q and cut/boost take lvl at full precision, unlike
                            // the EQ frequencies, which are rounded to one decimal.
                            AutoStateVarsFreq svf = (AutoStateVarsFreq)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Chain_Freq);
                            if (Get)
                                return string.Format("{0}", svf.DataFromAudio);
                            svf.DataToAudio = (float)lvl;
                            svf.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Chain_Q:
                        {
                            AutoStateVarsQ svq = (AutoStateVarsQ)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Chain_Q);
                            if (Get)
                                return string.Format("{0}", svq.DataFromAudio);
                            svq.DataToAudio = (float)lvl;
                            svq.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Chain_CutBoost:
                        {
                            AutoStateVarsGain svg = (AutoStateVarsGain)((AutoIpDynObj)obj).getAutoSV((UInt16)AutoIpDynIds.Chain_CutBoost);
                            if (Get)
                                return string.Format("{0}", svg.DataFromAudio);
                            svg.DataToAudio = (float)lvl;
                            svg.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
            }
            else if (Op == opIDs._Pan_Width || Op == opIDs._Pan_LeftRightValue || Op == opIDs._Pan_State)
            {
                // Pan ops look up the channel's pan control object. This group returns an empty
                // string, not null, after a set.
                DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpPanCtrlNames[ChannelNo], out obj);

                switch (Op)
                {
                    case opIDs._Pan_Width:
                        {
                            AutoStateVarsPercentage svp = (AutoStateVarsPercentage)((AutoIpPanObj)obj).getAutoSV((UInt16)AutoIpPanIDs.PanWidth);
                            if (Get)
                                return string.Format("{0}", svp.DataFromAudio);
                            svp.DataToAudio = (float)lvl;
                            svp.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Pan_LeftRightValue:
                        {
                            AutoStateVarsDegree svd;
                            // Which pan variable is used depends on the channel mode.
                            // SetChannelMode is called with mode 0 and Get true, the read form the
                            // _MONO case below also uses. A result of "2" selects PanBalance, and
                            // any other result selects PanLeftRight.
                            if (SetChannelMode(ChannelNo, 0, true) != "2")
                            {
                                svd = (AutoStateVarsDegree)((AutoIpPanObj)obj).getAutoSV((UInt16)AutoIpPanIDs.PanLeftRight);
                            }
                            else
                            {
                                svd = (AutoStateVarsDegree)((AutoIpPanObj)obj).getAutoSV((UInt16)AutoIpPanIDs.PanBalance);
                            }

                            if (Get)
                                return string.Format("{0}", svd.DataFromAudio);
                            // The chosen degree variable, balance or left/right, is written from
                            // lvl unrounded.
                            svd.DataToAudio = (float)lvl;
                            svd.NotifySubscriber(true, tagIn);
                            break;
                        }
                    case opIDs._Pan_State:
                        {
                            AutoStateVarsSwitch svs = (AutoStateVarsSwitch)((AutoIpPanObj)obj).getAutoSV((UInt16)AutoIpPanIDs.PanState);
                            if (Get)
                                return string.Format("{0}", svs.DataFromAudio);

                            // lvl is truncated to int, formatted and parsed back by
                            // Convert.ToByte(string), so 2.9 writes 2. A result outside 0–255
                            // throws OverflowException.
                            svs.DataToAudio = Convert.ToByte(String.Format("{0}", (int)lvl));
                            svs.NotifySubscriber(true, tagIn);
                            break;
                        }
                }
                // Every pan set returns an empty string. Gets have already returned the read
                // value.
                return "";
            }

            // This sets the culture of the current thread, not only of this call, so it stays
            // en-GB after the method returns and also governs the next call's lvlstring on this
            // thread. Only ops that no group returned from get here. For the float.Parse calls
            // below it means a dot is the decimal point.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");

            switch (Op)
            {
                case opIDs._MONO:
                    {
                        // The channel mode is the value rounded to one decimal, as lvlstring is, and
                        // truncated, so 1.96 becomes 2.0, which gives mode 2.
                        return SetChannelMode(ChannelNo, (int)Math.Round(lvl, 1, MidpointRounding.AwayFromZero), Get);
                    }
                case opIDs._NAME:
                    // The name op passes the raw value text, not the parsed number, so the name is
                    // neither rounded nor converted.
                    return SetChannelName(ChannelNo, value, Get);
                case opIDs._FX_INPUT:
                    {
                        // The input kinds differ only in the label passed to AssignInput. value is
                        // parsed with float.Parse and truncated by (int), so "3.7" gives 3. The
                        // parse runs before AssignInput even for a get, so an empty value throws
                        // FormatException there.
                        return AssignInput(ChannelNo, (int)float.Parse(value), "FX", Get);
                    }
                case opIDs._IO_INPUT:
                    {
                        return AssignInput(ChannelNo, (int)float.Parse(value), "IO", Get);
                    }
                case opIDs._RAC1_INPUT:
                    {
                        return AssignInput(ChannelNo, (int)float.Parse(value), "RAC1", Get);
                    }
                case opIDs._RAC2_INPUT:
                    {
                        return AssignInput(ChannelNo, (int)float.Parse(value), "RAC2", Get);
                    }
                // Send assignment follows the same pattern through AssignSend, with the same parse
                // and truncation of value.
                case opIDs._FX_OUTPUT:
                    {
                        return AssignSend(ChannelNo, (int)float.Parse(value), "FX", Get);
                    }
                case opIDs._IO_OUTPUT:
                    {
                        return AssignSend(ChannelNo, (int)float.Parse(value), "IO", Get);
                    }
                case opIDs._RAC1_OUTPUT:
                    {
                        return AssignSend(ChannelNo, (int)float.Parse(value), "RAC1", Get);
                    }
                case opIDs._RAC2_OUTPUT:
                    {
                        return AssignSend(ChannelNo, (int)float.Parse(value), "RAC2", Get);
                    }
                // Return assignment follows it through AssignReturn, for the FX and IO kinds only.
                case opIDs._FX_RETURN:
                    {
                        return AssignReturn(ChannelNo, (int)float.Parse(value), "FX", Get);
                    }
                case opIDs._IO_RETURN:
                    {
                        return AssignReturn(ChannelNo, (int)float.Parse(value), "IO", Get);
                    }
            }
            // This is reached by sets from the bus, range/shelf, gain and dynamics groups, by
            // control status and by unknown ops, and all of them get null.
            return null;
        }
    }
}
