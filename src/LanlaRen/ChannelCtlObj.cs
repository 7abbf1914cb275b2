/*
 * Keeps the state for an input-channel setup surface: one string state variable per input channel
 * for its name, and one switch state variable per channel pair for its mode, all held in SvMap
 * under ChannelsSvIds keys. The constructor fills SvMap. CreateAssignmentSetForChannelsSetup then
 * builds and activates the routing assignments for those keys. SetChannelName and SetChannelMode
 * read or write the values and notify subscribers. Incoming DATA messages are matched to a state
 * variable by SvParamID and decoded against it, while other message types go to the base
 * SurfaceObject.
 */
using System;
using System.Collections.Generic;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using GalritraClassLib.Properties;
using System.Windows;

namespace LanlaRen
{
    public class ChannelCtlObj : SurfaceObject
    {
        /// <summary>
        /// Keys 0 to 127 are channel names (Channel1Name is 0, Channel128Name is 127). Keys 128 to
        /// 192 are the 65 pair modes. A zero-based channel index therefore casts straight to its
        /// name key.
        /// </summary>
        public enum ChannelsSvIds : ushort
        {
            Channel1Name = 0,
            Channel2Name,
            Channel3Name,
            Channel4Name,
            Channel5Name,
            Channel6Name,
            Channel7Name,
            Channel8Name,
            Channel9Name,
            Channel10Name,
            Channel11Name,
            Channel12Name,
            Channel13Name,
            Channel14Name,
            Channel15Name,
            Channel16Name,
            Channel17Name,
            Channel18Name,
            Channel19Name,
            Channel20Name,
            Channel21Name,
            Channel22Name,
            Channel23Name,
            Channel24Name,
            Channel25Name,
            Channel26Name,
            Channel27Name,
            Channel28Name,
            Channel29Name,
            Channel30Name,
            Channel31Name,
            Channel32Name,
            Channel33Name,
            Channel34Name,
            Channel35Name,
            Channel36Name,
            Channel37Name,
            Channel38Name,
            Channel39Name,
            Channel40Name,
            Channel41Name,
            Channel42Name,
            Channel43Name,
            Channel44Name,
            Channel45Name,
            Channel46Name,
            Channel47Name,
            Channel48Name,
            Channel49Name,
            Channel50Name,
            Channel51Name,
            Channel52Name,
            Channel53Name,
            Channel54Name,
            Channel55Name,
            Channel56Name,
            Channel57Name,
            Channel58Name,
            Channel59Name,
            Channel60Name,
            Channel61Name,
            Channel62Name,
            Channel63Name,
            Channel64Name,
            Channel65Name,
            Channel66Name,
            Channel67Name,
            Channel68Name,
            Channel69Name,
            Channel70Name,
            Channel71Name,
            Channel72Name,
            Channel73Name,
            Channel74Name,
            Channel75Name,
            Channel76Name,
            Channel77Name,
            Channel78Name,
            Channel79Name,
            Channel80Name,
            Channel81Name,
            Channel82Name,
            Channel83Name,
            Channel84Name,
            Channel85Name,
            Channel86Name,
            Channel87Name,
            Channel88Name,
            Channel89Name,
            Channel90Name,
            Channel91Name,
            Channel92Name,
            Channel93Name,
            Channel94Name,
            Channel95Name,
            Channel96Name,
            Channel97Name,
            Channel98Name,
            Channel99Name,
            Channel100Name,
            Channel101Name,
            Channel102Name,
            Channel103Name,
            Channel104Name,
            Channel105Name,
            Channel106Name,
            Channel107Name,
            Channel108Name,
            Channel109Name,
            Channel110Name,
            Channel111Name,
            Channel112Name,
            Channel113Name,
            Channel114Name,
            Channel115Name,
            Channel116Name,
            Channel117Name,
            Channel118Name,
            Channel119Name,
            Channel120Name,
            Channel121Name,
            Channel122Name,
            Channel123Name,
            Channel124Name,
            Channel125Name,
            Channel126Name,
            Channel127Name,
            Channel128Name,

            /// <summary>
            /// Pinned to 128, one past Channel128Name, so each pair-mode key is 128 plus the pair
            /// index: IpChannelMode_005_006 is 128 + 2 = 130.
            /// </summary>
            IpChannelMode_001_002 = 128,
            IpChannelMode_003_004, IpChannelMode_005_006, IpChannelMode_007_008, IpChannelMode_009_010,
            IpChannelMode_011_012, IpChannelMode_013_014, IpChannelMode_015_016, IpChannelMode_017_018,
            IpChannelMode_019_020, IpChannelMode_021_022, IpChannelMode_023_024, IpChannelMode_025_026,
            IpChannelMode_027_028, IpChannelMode_029_030, IpChannelMode_031_032, IpChannelMode_033_034,
            IpChannelMode_035_036, IpChannelMode_037_038, IpChannelMode_039_040, IpChannelMode_041_042,
            IpChannelMode_043_044, IpChannelMode_045_046, IpChannelMode_047_048, IpChannelMode_049_050,
            IpChannelMode_051_052, IpChannelMode_053_054, IpChannelMode_055_056, IpChannelMode_057_058,
            IpChannelMode_059_060, IpChannelMode_061_062, IpChannelMode_063_064, IpChannelMode_065_066,
            IpChannelMode_067_068, IpChannelMode_069_070, IpChannelMode_071_072, IpChannelMode_073_074,
            IpChannelMode_075_076, IpChannelMode_077_078, IpChannelMode_079_080, IpChannelMode_081_082,
            IpChannelMode_083_084, IpChannelMode_085_086, IpChannelMode_087_088, IpChannelMode_089_090,
            IpChannelMode_091_092, IpChannelMode_093_094, IpChannelMode_095_096, IpChannelMode_097_098,
            IpChannelMode_099_100, IpChannelMode_101_102, IpChannelMode_103_104, IpChannelMode_105_106,
            IpChannelMode_107_108, IpChannelMode_109_110, IpChannelMode_111_112, IpChannelMode_113_114,
            IpChannelMode_115_116, IpChannelMode_117_118, IpChannelMode_119_120, IpChannelMode_121_122,
            IpChannelMode_123_124, IpChannelMode_125_126, IpChannelMode_127_128, IpChannelMode_129_130,
        };

        private DeviceManager m_DeviceManager;
        private AssignmentSet AssChannelIpChannels;

        public System.Windows.Window channel_wnd;

        StateVarsString strCH1Name = new StateVarsString("chan 1",false, false);
        StateVarsString strCH2Name = new StateVarsString("chan 2",false, false);

        /// <summary>
        /// Holds every state variable this object owns. getSV, EntryPointMessage and both setters
        /// look values up here by key, so a key added twice in the constructor would throw from
        /// Dictionary.Add.
        /// </summary>
        public Dictionary<ChannelsSvIds, StateVars> SvMap = new Dictionary<ChannelsSvIds, StateVars>();
        public Dictionary<ChannelsSvIds, object> WindObjMap = new Dictionary<ChannelsSvIds, object>();


        delegate void UpdateChannelsSetupStatus(System.Windows.Window r, int objtype, ChannelsSvIds SvID);

        public ChannelCtlObj(DeviceManager dm)
            : base(dm)
        {

            MyDeviceManager = dm;
            // Adds name keys 0 to MaxInputChannels - 1. Each one starts as "INIT" and gets this
            // object as Parent.
            for (int i = 0; i < MaxInputChannels; i++)
            {
                var channelNameSv = new StateVarsString("INIT", false, false);
                SvMap.Add((ChannelsSvIds)(0 + i), channelNameSv);
                channelNameSv.Parent = this;

            }

            // One mode switch per channel pair, starting at 0, under keys 128 + i. Integer
            // division means an odd MaxInputChannels leaves its last channel without a pair.
            for (int i = 0; i < MaxInputChannels / 2; i++)
            {
                var stereoOrMono = new StateVarsSwitch((byte)0, false, false);
                SvMap.Add((ChannelsSvIds)((int)ChannelsSvIds.IpChannelMode_001_002 + i), stereoOrMono);
                stereoOrMono.Parent = this;

            }
        }
        /// <summary>
        /// Builds a new assignment set owned by MyDeviceManager, adds a name assignment for each
        /// channel and a mode assignment for each pair, then activates it. Each call replaces the
        /// stored set and returns the new one.
        /// </summary>
        public AssignmentSet CreateAssignmentSetForChannelsSetup(string objname)
        {
            AssChannelIpChannels = new AssignmentSet(objname, (SurfaceDevice)MyDeviceManager);

            for (ushort i = 0; i < MaxInputChannels; i++)
            {
                // Pairs name key i with SystemInputChannelNames[i], using i as both parameter
                // numbers.
                AssChannelIpChannels.AddAssignment(objname, SystemInputChannelNames[i], 0, (ushort)(0 + i), (ushort)(0 + i), 
                    Message.eConnectionControlCodes.CONNECT_ROUTING_CHANGE, Message.eEventMode.IMMEDIATE);
            }

            for (ushort i = 0; i < MaxInputChannels/2; i++)
            {
                // Pair modes are assigned against the audio rack under this.Name rather than
                // objname. The parameter numbers count up from 413, one per pair, and the state
                // variable numbers run from 128.
                AssChannelIpChannels.AddAssignment(this.Name, Globals.STR_AudioRackName, (ushort)(413+i), (ushort)(ChannelsSvIds.IpChannelMode_001_002 + i), (ushort)(ChannelsSvIds.IpChannelMode_001_002 + i), 
                    Message.eConnectionControlCodes.CONNECT_ROUTING_CHANGE, Message.eEventMode.IMMEDIATE);
            }
            // Runs only after every assignment has been added, so the set goes live complete.
            AssChannelIpChannels.ActivateSet();

            return AssChannelIpChannels;
        }
        public static bool IsOdd(int value)
        {
            return value % 2 != 0;
        }


        /// <summary>
        /// Takes a zero-based index, so 0 maps to Channel1Name. With Get true it returns the
        /// current name and ignores channelname. Otherwise it stores channelname, notifies
        /// subscribers and returns the stored value.
        /// </summary>
        public string  SetChannelName(int channelindex,string channelname, bool Get)
        {
            StateVars s;
            
            SvMap.TryGetValue((ChannelsSvIds)(0 + (ushort)channelindex), out s);
            StateVarsString sv = (StateVarsString)s;
            if (Get)  return sv.Data;
            else
            {
                sv.Data = channelname;
                s.NotifySubscriber();
                return sv.Data;
            }
          
        }
        /// <summary>
        /// Maps a zero-based channel index to its pair key: an odd index is lowered by one, then
        /// halved. For example, 5 becomes 4, then 2, then key 130 (IpChannelMode_005_006); 0 and 1
        /// both map to 001_002. Get returns the byte as text. A set, or a key not found, returns
        /// null.
        /// </summary>
        public string SetChannelMode(int channelindex, int channelmode, bool Get)
        {
            StateVars s = null;
            // IEEERemainder gives 1 or -1 for odd values (3 gives -1 because 1.5 rounds to 2), so
            // any nonzero result marks the index as odd.
            if (!Math.IEEERemainder(channelindex, 2).Equals(0))
            {
                channelindex = channelindex - 1;
            }
            channelindex = channelindex / 2;
            SvMap.TryGetValue((ChannelsSvIds)((ushort)ChannelsSvIds.IpChannelMode_001_002 + (ushort)channelindex), out s);

            if (s != null)
            {
                if (Get)
                {
                    StateVarsSwitch sv = (StateVarsSwitch)s;
                    return sv.Data.ToString();
                }
                else
                {
                    StateVarsSwitch sv = (StateVarsSwitch)s;
                    // The cast keeps only the low byte, so a mode of 256 is stored as 0.
                    sv.Data = (byte)channelmode;
                    s.NotifySubscriber();

                }
            }
            return null;
        }


        public DeviceManager MyDeviceManager { get => m_DeviceManager; set => m_DeviceManager = value; }

         
        /// <summary>
        /// Returns null when SvNumber has no entry, because TryGetValue sets the out value to its
        /// default.
        /// </summary>
        public override StateVars getSV(ushort SvNumber)
        {
            StateVars sv;
            SvMap.TryGetValue((ChannelsSvIds)SvNumber, out sv);
            return sv;
        }
       
        public override ushort EntryPointMessage(Message message)
        {
            try
            {
                if (message.MessageType == Message.eMsgType.DATA)
                {
                    ushort SvNumber = message.SvParamID;

                    StateVars ActualStateVar;
                    // An unknown SvParamID leaves ActualStateVar null, and it is passed to
                    // DecodeMessage as null.
                    SvMap.TryGetValue((ChannelsSvIds)SvNumber, out ActualStateVar);

                    DecodeMessage(message, ActualStateVar);

                }
                else base.EntryPointMessage(message);

            }
            catch (Exception e)
            {
                // Any exception from lookup or decoding is logged here and the message is dropped
                // instead of rethrown.
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(String.Format("Can't find SV in this ChannelsSetup object {0}", this.Name), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(e.ToString()),
                    GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
            }
            // Every path, including failures, returns 0.
            return 0;
        }

    }
}
