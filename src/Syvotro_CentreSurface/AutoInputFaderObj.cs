/*
 * Models one input channel's fader on an automation surface as a set of state variables (SVs). The
 * constructor fills SvMap from SvIdInitTable, and every other member looks SVs up in SvMap. The
 * ActivateAssignments overloads link the control source channels in ChannelLinkData to those SVs,
 * either as an assignment set or as a bulk audio subscription message. EntryPointMessage hands
 * incoming event and status reports to the matching SV. Cues are stored through base-class
 * helpers. RecallCue reads the fader gain and mute from cue data, folds the mute into the gain,
 * and notifies subscribers once both values have been read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;
using Galritra;
using Galritra.Data;
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.StateVariableAuto;
using SharedResources;
using LanlaRen;

namespace Syvotro_CentreSurface
{
    public class AutoInputFaderObj : AutomationSurfaceObject
    {
        /// <summary>
        /// Set when a fader gain value was read from the cue in the current recall; cleared at the
        /// start of each recall and again once the gain and mute pair has been sent.
        /// </summary>
        private Boolean Gotfader;
        /// <summary>
        /// Mute counterpart of Gotfader; a pair is only sent while both flags are true.
        /// </summary>
        private Boolean GotMute;
        /// <summary>
        /// Last gain SV met during a recall; kept as a field so the mute branch can fold the mute
        /// into it and send it.
        /// </summary>
        private AutoStateVarsGain FaderGainSv;
        /// <summary>
        /// Last switch SV met during a recall with SaveInCueFile set; the gain branch reads its
        /// value to decide whether to fold in the mute.
        /// </summary>
        private AutoStateVarsSwitch faderMuteSv;
        #region Control channel mapping routing

        /// <summary>
        /// Each row links a control source channel (column 0) to an SV id (column 1); the SV id is
        /// cast to the fader SV enum and used as a key into SvMap, so every id listed here must
        /// have an entry there.
        /// </summary>
        public static ushort[,] ChannelLinkData = new ushort[,]
        {
            // Control A
            {/*SrcChl*/ 592,/*SvID*/ 0 }, // 1    
            {/*SrcChl*/ 593,/*SvID*/ 1 }, // 2    
            {/*SrcChl*/ 594,/*SvID*/ 2 }, // 3    
            {/*SrcChl*/ 595,/*SvID*/ 3 }, // 4    
        };
        #endregion
        /// <summary>
        /// Each row yields one SV in the constructor; the type byte selects the SV class, and only
        /// rows with SaveInCueFile true are read back by RecallCue, which here means Fader and
        /// Mute.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable = new cSvDataTable[]
        {
            // AutoInpFaderIDs
                            //SV Num                    SV Type Tag         XMLTag              ReplayMask                                               SaveInCue
                            //------                    --------            --------            ----------                                               ---------
            new cSvDataTable((ushort)cSvDataTable.AutoInpFaderIDs.Fader,                   (byte)AutoStateVars.eSvType.AutoGain,   "Fader",              AutoStateVars.eAutomationReplaytypes.REPLAY_GAIN,        true),
            new cSvDataTable((ushort)cSvDataTable.AutoInpFaderIDs.Mute,                    (byte)AutoStateVars.eSvType.AutoSwitch, "Mute",               AutoStateVars.eAutomationReplaytypes.REPLAY_MUTE,        true),
            new cSvDataTable((ushort)cSvDataTable.AutoInpFaderIDs.HardMute,                (byte)AutoStateVars.eSvType.AutoSwitch, "HardMute",           AutoStateVars.eAutomationReplaytypes.REPLAY_NONE,        false),
            new cSvDataTable((ushort)cSvDataTable.AutoInpFaderIDs.ChannelMutePressandHold, (byte)AutoStateVars.eSvType.AutoSwitch, "ChannelMutePressandHold", AutoStateVars.eAutomationReplaytypes.REPLAY_NONE,        false),
        };
        /// <summary>
        /// ActivateAssignments casts this to SamSurfaceDm, so on any other device manager those
        /// calls throw InvalidCastException.
        /// </summary>
        public DeviceManager MyDeviceManager
        {
            get
            { return m_DeviceManager; }
            set
            { m_DeviceManager = value; }
        }

        private DeviceManager m_DeviceManager;

        public Dictionary<StateVariableAutoIDs.AutoInpFaderIDs, AutoStateVars> SvMap;

        /// <summary>
        /// channelIndex selects this channel's name in SystemInputChannelNames, and that name is
        /// passed by reference to each SV it creates.
        /// </summary>
        public AutoInputFaderObj(DeviceManager dm, int channelIndex)
            : base(dm)
        {
            Gotfader = false;
            GotMute = false;
            SvMap = new Dictionary<StateVariableAutoIDs.AutoInpFaderIDs, AutoStateVars>();
            MyDeviceManager = dm;
            XmlAutoObjTag = "InputFader";
            int svNum = SvIdInitTable.Length;
            try
            {
                // One SV per table row. Dictionary.Add throws on a duplicate SV id; the catch
                // below then logs it and leaves SvMap holding only the rows added so far.
                for (int a = 0; a < svNum; a++)
                {
                    switch (SvIdInitTable[a].AutoSvType)
                    {
                        case (byte)AutoStateVars.eSvType.AutoByte:
                            {
                                var x = new AutoStateVarsByte(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                            }
                            break;

                        case (byte)AutoStateVars.eSvType.AutoGain:
                            {
                                var x = new AutoStateVarsGain(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                                // Gain SVs are limited to the range from DspDriver.Min_dBs up to
                                // 10.0.
                                x.MaxGain = 10.0f;
                                x.MinGain = DspDriver.Min_dBs;
                            }
                            break;

                        case (byte)AutoStateVars.eSvType.AutoPercentage:
                            {
                                var x = new AutoStateVarsPercentage(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                            }
                            break;

                        case (byte)AutoStateVars.eSvType.AutoQSection:
                            {
                                var x = new AutoStateVarsQ(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                            }
                            break;

                        case (byte)AutoStateVars.eSvType.AutoSwitch:
                            {
                                var x = new AutoStateVarsSwitch(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                            }
                            break;

                        case (byte)AutoStateVars.eSvType.AutoString:
                            {
                                var x = new AutoStateVarsString(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                            }
                            break;

                        case (byte)AutoStateVars.eSvType.AutoTime:
                            {
                                var x = new AutoStateVarsTime(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                            }
                            break;

                        case (byte)AutoStateVars.eSvType.AutoFreq:
                            {
                                var x = new AutoStateVarsFreq(SvIdInitTable[a].AutoXmlTag, ref SystemInputChannelNames[channelIndex]);
                                SvMap.Add((StateVariableAutoIDs.AutoInpFaderIDs)SvIdInitTable[a].AutoSvID, x);
                                x.SvReplayMask = SvIdInitTable[a].ReplayScope;
                                x.SaveInCueFile = SvIdInitTable[a].SaveInCueFile;
                                x.Parent = this;
                            }
                            break;

                        // A type byte with no matching case creates no SV, so later lookups for
                        // that id return null.
                        default:
                            {
                                Logger.Write(String.Format("Invalid TYPE"), ClassSettings.Default.ProcessName);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Write("CenterSurface Error in AutoInputFaderObj");
                Logger.Write(String.Format("Exception {0}", e), ClassSettings.Default.ProcessName);
            }
        }


        #region SAM
        /// <summary>
        /// Appends one assignment per ChannelLinkData row to the caller's set and returns that same
        /// set; activating it is left to the caller.
        /// </summary>
        public AssignmentSet ActivateAssignments(int channelIndex, AssignmentSet InputFaderAssignments)
        {
            SamSurfaceDm samDM = (SamSurfaceDm)MyDeviceManager;
            int lengthDim0 = ChannelLinkData.GetLength(0);
            for (int dim0Counter = 0; dim0Counter < lengthDim0; dim0Counter++)
            {
                InputFaderAssignments.AddAssignment(InputChannelIpFaderCtrlNames[channelIndex],
                                                           SystemInputChannelNames[channelIndex],
                                                           ChannelLinkData[dim0Counter, 0], //SrcLine
                                                           ChannelLinkData[dim0Counter, 1]);//DstLine
            }
            return InputFaderAssignments;
        }

        /// <summary>
        /// Links this channel's control sources to its SVs right away. With SingleAssignments it
        /// builds and activates an assignment set; otherwise it sends one bulk subscription message
        /// and subscribes each linked SV to its source channel.
        /// </summary>
        public void ActivateAssignments(int channelIndex)
        {
            SamSurfaceDm samDM = (SamSurfaceDm)MyDeviceManager;
            if (samDM.SingleAssignments)
            {
                var InputFaderAssignments = new AssignmentSet("Fader Assignments " + channelIndex.ToString(), samDM);
                int lengthDim0 = ChannelLinkData.GetLength(0);
                for (int dim0Counter = 0; dim0Counter < lengthDim0; dim0Counter++)
                {
                    InputFaderAssignments.AddAssignment(InputChannelIpFaderCtrlNames[channelIndex],
                                                               SystemInputChannelNames[channelIndex],
                                                               ChannelLinkData[dim0Counter, 0], //SrcLine
                                                               ChannelLinkData[dim0Counter, 1]);//DstLine
                }
                InputFaderAssignments.ActivateSet();
            }
            else
            {
                /* This uses the big bulk message. */
                int Dim0;
                Dim0 = ChannelLinkData.GetLength(0);
                BulkAudioSubscriptionMsg ActivateBulkAssignment = new BulkAudioSubscriptionMsg();
                ActivateBulkAssignment.SrcHandle = samDM.Handle;
                // The destination is the audio handle looked up by this channel's name.
                ActivateBulkAssignment.DestHandle = samDM.GetAudioHandle(SystemInputChannelNames[channelIndex]);
                ActivateBulkAssignment.SourceServerID = samDM.DeviceServerID;
                for (int i = 0; i < Dim0; i++)
                {
                    ActivateBulkAssignment.addedAudioChannelIn(new SingleAudioLink(ChannelLinkData[i, 0], this.Handle, ChannelLinkData[i, 1]));
                    // The indexer throws KeyNotFoundException if a ChannelLinkData SV id is
                    // missing from SvMap, and the message below is then never sent.
                    SvMap[(StateVariableAutoIDs.AutoInpFaderIDs)ChannelLinkData[i, 1]].SubscribeTo(ChannelLinkData[i, 0], ActivateBulkAssignment.DestHandle, Message.eServerIDs.BASE_SERVER_ID);
                }
                samDM.DmSendMessage(ActivateBulkAssignment);//Do assignment.
            }
        }
        /// <param name="bulkAudioMessage">Collects msgs and returns it.</param>
        /// <returns></returns>
        public BulkAudioSubscriptionMsg ActivateAssignments(int channelIndex, BulkAudioSubscriptionMsg bulkAudioMessage)
        {
            SamSurfaceDm samDM = (SamSurfaceDm)MyDeviceManager;
            int Dim0;
            Dim0 = ChannelLinkData.GetLength(0);

            bulkAudioMessage.SrcHandle = samDM.Handle;
            bulkAudioMessage.DestHandle = samDM.GetAudioHandle(SystemInputChannelNames[channelIndex]);
            bulkAudioMessage.SourceServerID = samDM.DeviceServerID;
            for (int i = 0; i < Dim0; i++)
            {
                bulkAudioMessage.addedAudioChannelIn(new SingleAudioLink(ChannelLinkData[i, 0], this.Handle, ChannelLinkData[i, 1]));
                AutoStateVars sv;
                SvMap.TryGetValue((StateVariableAutoIDs.AutoInpFaderIDs)ChannelLinkData[i, 1], out sv);
                // TryGetValue leaves sv null for an id that is not in SvMap, and this call then
                // throws.
                sv.SubscribeTo(ChannelLinkData[i, 0], bulkAudioMessage.DestHandle, Message.eServerIDs.BASE_SERVER_ID);
            }
            return bulkAudioMessage;
        }
        #endregion SAM
        /// <summary>
        /// Event and status reports are matched to an SV by their SV parameter id; any other
        /// message type goes to the base class.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.ReportEvent:
                        AutoStateVars Sv;
                        // For an unknown id Sv stays null and is still passed to DecodeMessage.
                        SvMap.TryGetValue((StateVariableAutoIDs.AutoInpFaderIDs)message.SvParamID, out Sv);
                        DecodeMessage(message, Sv);
                        break;

                    case Message.eMsgType.ReportStatus:
                        // Status reports must be DataMsg; a different type throws here, and the
                        // catch below reports it.
                        DataMsg DataMsgIn = (DataMsg)message;
                        AutoStateVars Sv1;
                        SvMap.TryGetValue((StateVariableAutoIDs.AutoInpFaderIDs)DataMsgIn.SvParamID, out Sv1);
                        DecodeMessage(DataMsgIn, Sv1);
                        break;

                    default:
                        AutoEntryPointMessage(message);// AutomationSurfaceObject base
                        break;
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }

            // Always 0, whether decoding succeeded or was caught by the handler.
            return 0;
        }

        public override Galritra.Objects.AutoStateVars getAutoSV(ushort SvNumber)
        {
            AutoStateVars sv;
            // Returns null when the number is not an SV id of this object.
            SvMap.TryGetValue((StateVariableAutoIDs.AutoInpFaderIDs)SvNumber, out sv);
            return sv;
        }

        public bool AutofadeChannelSelection { get; set; }

        /// <summary>
        /// This is the initial call for loading cue data
        /// </summary>
        /// <param name="cueLocation">String path to cue (including number of cue)</param>
        /// <param name="replayScopeMask">If zero, default automation will be applied</param>
        public void RecallCue(string cueLocation, UInt64 replayScopeMask)
        {
            // Difference reporting is turned off for the recall and back on after it, so every
            // stored value is sent even if it matches the current one. The flag is static, so this
            // affects every surface object while the recall runs.
            AutomationSurfaceObject.reportOnDiff = false;
            // The finally block restores difference reporting even when the recall throws.
            try
            {
                // The path becomes OptParams[0] and the mask becomes OptParams[1] of the overload
                // below.
                RecallCue(SvMap, cueLocation, replayScopeMask);
            }
            finally
            {
                AutomationSurfaceObject.reportOnDiff = true;
            }
        }

        /// <summary>Gets the xml tag name of an SV</summary>
        /// <param name="SViD">The SV to decode</param>
        /// <returns></returns>
        public override string GetAutoXmlTagFromSVid(uint SViD)
        {
            // FindIndex returns -1 for an unknown id, so the indexing on the next line throws;
            // callers must pass an id from SvIdInitTable.
            int index = Array.FindIndex(SvIdInitTable, x => x.AutoSvID == SViD);
            return (SvIdInitTable[index].AutoXmlTag);
        }

        /// <summary>
        /// Returns formatted data for sending to Live Data viewer.
        /// Derived classes shoud check that SVid is valid for themselves before calling this.
        /// </summary>
        /// <param name="SvID"></param>
        /// <returns></returns>
        public override string GetLiveData(uint SvID)
        {
            AutoStateVars sv;
            // An unknown id leaves sv null, and null is what gets passed on for formatting.
            SvMap.TryGetValue((StateVariableAutoIDs.AutoInpFaderIDs)(ushort)SvID, out sv);

            return (GetAudioDataFromSV(sv));
        }

        public override void StoreRippleData(List<CueRippleParam> SourceParameterList, string fileLocation, CueMaster myCueMaster)
        {
            // Delegates to the generic base helper and passes the whole SvMap.
            StoreRippleData<StateVariableAutoIDs.AutoInpFaderIDs>(SvMap, SourceParameterList, fileLocation, myCueMaster);
        }

        public void StoreCue(StaticCueData.CueSaveType saveType)
        {
            // Stores every SV in SvMap as input-channel cue data through the base helper.
            StoreCueItem<StateVariableAutoIDs.AutoInpFaderIDs>(saveType, SvMap, StaticCueData.ChannelType.Input);
        }

        /// <summary>
        /// Reads the fader gain and mute for this channel from the cue and sends them as a pair.
        /// Whichever of the two is read second triggers the send, which is why both branches test
        /// both flags. Runs under CueLock so that the shared flags and SV fields are not mixed
        /// between concurrent recalls.
        /// </summary>
        public void RecallCue(Dictionary<StateVariableAutoIDs.AutoInpFaderIDs, AutoStateVars> SvMap, params object [] OptParams)
        {
            //object[0] == Path to cue data (String)
            //object[1] == ReplayScope = GAIN (1)
            string strVal = default(string);
            Boolean Newfader = false;
            lock (CueLock)
            {
                Gotfader = false;
                GotMute = false;
                // A non-numeric OptParams[1] throws here, outside the per-SV try, so the exception
                // leaves the method.
                UInt64 FastReplay = Convert.ToUInt64(OptParams[1]);
                if (FastReplay < 1) FastReplay = 1;
                // & binds tighter than |, so only the low three bits of the requested mask are
                // kept and FilterMask is ORed in. Example: a request of 0 becomes 1; with
                // FilterMask 0x8 the result is 0x9. Bits 0x8 and 0x10, tested further down, can
                // therefore only come from FilterMask.
                FastReplay = FilterMask > 0 ? (FilterMask | FastReplay & 7ul) : FastReplay & 7ul;
                foreach (var item in SvMap)
                {
                   
                    AutoStateVars sv = item.Value;
                    // SVs flagged not to be saved in the cue are not read back at all.
                    if (!sv.SaveInCueFile) continue;
                    try
                    {
                        // The case is chosen by the runtime class name, so a subclass of these SV
                        // classes falls through to default.
                        switch (sv.GetType().Name)
                        {
                            case "AutoStateVarsGain":
                                {
                                    FaderGainSv = (AutoStateVarsGain)sv;
                                    var x = (AutomationSurfaceObject)sv.Parent;
                                    String channelID = x.XmlAutoObjTag;
                                    strVal = null;
                                    // Looks up the value under the cue path, the SV's channel
                                    // name, the parent's XmlAutoObjTag and the SV's own tag;
                                    // strVal stays null or empty when nothing is stored there.
                                    CueMaster.ReadCueValue(OptParams[0].ToString(), null, sv.ChannelName, channelID, FaderGainSv.XmlTag, ref strVal);
                                    if (!String.IsNullOrEmpty(strVal))
                                    {
                                        FaderGainSv.DataToAudio = Convert.ToSingle(strVal, AutomationSurfaceObject.CultureNumberFormat);
                                        Gotfader = true;
                                        //
                                        // ABSOULUTE convert since I had a problem with calue >40000 in settings then it failed to convert to dB.
                                        //
                                        if (FaderGainSv.DataToAudio < -9000.0f)
                                        {
                                            FaderGainSv.DataToAudio += 10000.0f;
                                            FaderGainSv.DataToAudio = (float)Math.Round(FaderGainSv.DataToAudio, 1);
                                        }
                                        // Anything still below -200 is clamped to the driver
                                        // minimum.
                                        if (FaderGainSv.DataToAudio < -200)
                                        {
                                            FaderGainSv.DataToAudio = DspDriver.Min_dBs;
                                        }
                                        // With difference reporting on, an unchanged gain sends
                                        // nothing from this branch.
                                        if ((FaderGainSv.DataToAudio != FaderGainSv.DataFromAudio) || reportOnDiff == false)// To prevent activate nr of asssigment for nonused channels.
                                        {
                                            if (Gotfader && GotMute)
                                            {
                                                GotMute = false;
                                                Gotfader = false;
                                                // A mute value of 0 is folded into the gain by
                                                // subtracting 10000, so -6.0 is sent as -10006.0;
                                                // the first offset check above reverses this on a
                                                // later recall.
                                                if (faderMuteSv.DataToAudio == 0)
                                                {
                                                    FaderGainSv.DataToAudio += -10000.0f;//Corresponds to MUTE
                                                    FaderGainSv.DataToAudio = (float)Math.Round(FaderGainSv.DataToAudio, 1);
                                                }
                                                // Gain is notified before mute, and both use the
                                                // filtered replay mask.
                                                FaderGainSv.NotifySubscriber(true, FastReplay, true);
                                                faderMuteSv.NotifySubscriber(true, FastReplay, true);
                                            }
                                        }
                                    }
                                }
                                break;
                            case "AutoStateVarsSwitch":
                                {
                                    faderMuteSv = (AutoStateVarsSwitch)sv;
                                    var x = (AutomationSurfaceObject)sv.Parent;
                                    String channelID = x.XmlAutoObjTag;
                                    strVal = null;
                                    CueMaster.ReadCueValue(OptParams[0].ToString(), null, sv.ChannelName, channelID, faderMuteSv.XmlTag, ref strVal);
                                    if (!String.IsNullOrEmpty(strVal))
                                    {
                                        // The cue text is parsed as a float and then cast to a
                                        // byte, so "1.0" gives 1.
                                        faderMuteSv.DataToAudio = (Byte)Convert.ToSingle(strVal, AutomationSurfaceObject.CultureNumberFormat);
                                        GotMute = true;
                                        if ((faderMuteSv.DataToAudio == faderMuteSv.DataFromAudio) && reportOnDiff)// To prevent activate nr of asssigment for nonused channels.
                                        {
                                            // This break leaves the switch statement, so an
                                            // unchanged mute sends nothing from this branch.
                                            break;
                                        }
                                        if (Gotfader && GotMute)
                                        {
                                            GotMute = false;
                                            Gotfader = false;
                                            if (faderMuteSv.DataToAudio == 0)
                                            {
                                                FaderGainSv.DataToAudio += -10000.0f;//Corresponds to MUTE
                                                FaderGainSv.DataToAudio = (float)Math.Round(FaderGainSv.DataToAudio, 1);
                                            }
                                            // When bit 0x8 is set, the gain is not replayed from
                                            // the cue; its current audio value is sent back
                                            // instead, with replay mask 1.
                                            if ((FastReplay & 0x8) == 0)
                                            {
                                                FaderGainSv.NotifySubscriber(true, FastReplay, true);
                                            }
                                            else
                                            {
                                                Console.WriteLine();
                                                FaderGainSv.DataToAudio = FaderGainSv.DataFromAudio;
                                                FaderGainSv.NotifySubscriber(true, 1, true);
                                            }
                                            if (Newfader == false)
                                            {
                                                // Bit 0x10 does the same for the mute: the current
                                                // value is re-sent with mask 1 in place of the cue
                                                // value.
                                                if ((FastReplay & 0x10) == 0)
                                                {
                                                    faderMuteSv.NotifySubscriber(true, FastReplay, true);
                                                }
                                                else
                                                {
                                                    Console.WriteLine();
                                                    faderMuteSv.DataToAudio = faderMuteSv.DataFromAudio;
                                                    faderMuteSv.NotifySubscriber(true, 1, true);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    catch (Exception exception)
                    {
                        // A failure on one SV is logged and the loop goes on with the next one, so
                        // the other SV can still be read.
                        Logger.Write(exception, ClassSettings.Default.ProcessName);
                    }
                }
            }
        }

    }

}
