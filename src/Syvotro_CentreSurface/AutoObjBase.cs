using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Data;
using Galritra.Messages;
using Galritra.Objects;

namespace Syvotro_CentreSurface
{
    /// <summary>
    /// What the automation objects share, in the shape of AutoInputFaderObj: SvMap is built from the
    /// object's SvIdInitTable, ChannelLinkData pairs each state variable with its line on the
    /// object's audio engine object (the state variables' ChannelName and cue section), and a cue
    /// stores and recalls the values the table saves.
    /// </summary>
    public abstract class AutoObjBase<TId> : AutomationSurfaceObject where TId : struct, Enum
    {
        private readonly ushort[,] channelLinkData;
        private readonly StaticCueData.ChannelType channelType;

        public Dictionary<TId, AutoStateVars> SvMap = new Dictionary<TId, AutoStateVars>();

        protected AutoObjBase(DeviceManager dm, string xmlAutoObjTag, string audioObjectName, cSvDataTable[] svIdInitTable,
            ushort[,] channelLinkData, StaticCueData.ChannelType channelType)
            : base(dm)
        {
            MyDeviceManager = dm;
            XmlAutoObjTag = xmlAutoObjTag;
            AudioObjectName = audioObjectName;
            this.channelLinkData = channelLinkData;
            this.channelType = channelType;
            foreach (cSvDataTable row in svIdInitTable)
            {
                AutoStateVars x = NewSv((AutoStateVars.eSvType)row.AutoSvType, row.AutoXmlTag, ref audioObjectName);
                SvMap.Add(Id(row.AutoSvID), x);
                x.SvReplayMask = row.ReplayScope;
                x.SaveInCueFile = row.SaveInCueFile;
                x.Parent = this;
            }
        }

        public DeviceManager MyDeviceManager { get; }

        /// <summary>The audio engine's object that the state variables belong to.</summary>
        public string AudioObjectName { get; }

        /// <summary>
        /// Adds this object's links to the bulk message for its audio engine object (the channel it
        /// was made for), addresses the message there, and makes each state variable send to its line.
        /// </summary>
        public BulkAudioSubscriptionMsg ActivateAssignments(int channelIndex, BulkAudioSubscriptionMsg bulkAudioMessage)
        {
            return LinkTo(AudioObjectName, bulkAudioMessage);
        }

        /// <summary>
        /// Links this object, in a bulk message of its own, to the audio engine's object of its
        /// registered Name (the devices and group managers are registered under their engine names).
        /// </summary>
        public void ActivateAssignments()
        {
            MyDeviceManager.DmSendMessage(LinkTo(Name, new BulkAudioSubscriptionMsg()));
        }

        protected BulkAudioSubscriptionMsg LinkTo(string audioName, BulkAudioSubscriptionMsg bulkAudioMessage)
        {
            bulkAudioMessage.SrcHandle = MyDeviceManager.Handle;
            bulkAudioMessage.DestHandle = MyDeviceManager.GetAudioHandle(audioName);
            bulkAudioMessage.SourceServerID = MyDeviceManager.DeviceServerID;
            for (int i = 0; i < channelLinkData.GetLength(0); i++)
            {
                bulkAudioMessage.addedAudioChannelIn(new SingleAudioLink(channelLinkData[i, 0], Handle, channelLinkData[i, 1]));
                SvMap[Id(channelLinkData[i, 1])].SubscribeTo(channelLinkData[i, 0], bulkAudioMessage.DestHandle,
                    Message.eServerIDs.BASE_SERVER_ID);
            }
            return bulkAudioMessage;
        }

        public override AutoStateVars getAutoSV(ushort SvNumber)
        {
            AutoStateVars sv;
            SvMap.TryGetValue(Id(SvNumber), out sv);
            return sv;
        }

        /// <param name="cueLocation">The cue file.</param>
        /// <param name="replayScopeMask">The replay scope; zero replays the default scope.</param>
        public virtual void RecallCue(string cueLocation, UInt64 replayScopeMask)
        {
            RecallCueItem(SvMap, cueLocation, replayScopeMask);
        }

        public void StoreCue(StaticCueData.CueSaveType saveType)
        {
            StoreCueItem(saveType, SvMap, channelType);
        }

        /// <summary>
        /// A row of SvIdInitTable, saved in cues and replayed by a plain recall (REPLAY_GAIN) unless
        /// given otherwise.
        /// </summary>
        protected static cSvDataTable Sv(int id, AutoStateVars.eSvType type, string xmlTag,
            AutoStateVars.eAutomationReplaytypes replayScope = AutoStateVars.eAutomationReplaytypes.REPLAY_GAIN, bool saveInCue = true)
        {
            return new cSvDataTable((ushort)id, (byte)type, xmlTag, replayScope, saveInCue);
        }

        /// <summary>A row of SvIdInitTable tagged with the id's name.</summary>
        protected static cSvDataTable Sv(TId id, AutoStateVars.eSvType type)
        {
            return Sv(Convert.ToUInt16(id), type, id.ToString());
        }

        /// <summary>ChannelLinkData for a table: the state variable of id n on engine line firstLine + n.</summary>
        protected static ushort[,] Links(cSvDataTable[] svIdInitTable, int firstLine)
        {
            var links = new ushort[svIdInitTable.Length, 2];
            for (int i = 0; i < svIdInitTable.Length; i++)
            {
                links[i, 0] = (ushort)(firstLine + svIdInitTable[i].AutoSvID);
                links[i, 1] = svIdInitTable[i].AutoSvID;
            }
            return links;
        }

        /// <summary>The side of bus n in tags: Left for the even bus of its pair, Right for the odd.</summary>
        protected static string Side(int bus)
        {
            return bus % 2 == 0 ? "Left" : "Right";
        }

        private static TId Id(ushort svId)
        {
            return (TId)Enum.ToObject(typeof(TId), svId);
        }

        private static AutoStateVars NewSv(AutoStateVars.eSvType type, string xmlTag, ref string channelName)
        {
            switch (type)
            {
                case AutoStateVars.eSvType.AutoByte: return new AutoStateVarsByte(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoGain:
                    return new AutoStateVarsGain(xmlTag, ref channelName) { MaxGain = 10.0f, MinGain = DspDriver.Min_dBs };
                case AutoStateVars.eSvType.AutoPercentage: return new AutoStateVarsPercentage(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoQSection: return new AutoStateVarsQ(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoSwitch: return new AutoStateVarsSwitch(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoString: return new AutoStateVarsString(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoTime: return new AutoStateVarsTime(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoFreq: return new AutoStateVarsFreq(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoSwitch16: return new AutoStateVarsSwitch16(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoRatio: return new AutoStateVarsRatio(xmlTag, ref channelName);
                case AutoStateVars.eSvType.AutoDegree: return new AutoStateVarsDegree(xmlTag, ref channelName);
                default: return new AutoStateVarsBlock(xmlTag, ref channelName);
            }
        }
    }
}
