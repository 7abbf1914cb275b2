using System;
using System.Linq;
using Galritra.Messages;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    /// <summary>
    /// An object of the console model: it has a handle and a name in its device manager's maps,
    /// receives messages through EntryPointMessage and sends them through its device manager. The
    /// statics describe the console: its size and the names of its objects.
    /// </summary>
    public class BaseObject
    {
        public enum HardwareEventIds : ushort
        {
            // 0 is no event: a control that is not identified sends it, and nothing maps it.
            AutoCntlHostDiscrete0 = 1, AutoCntlHostDiscrete1, AutoCntlHostDiscrete2, AutoCntlHostDiscrete3,
            AutoCntlHostDiscrete4, AutoCntlHostDiscrete5, AutoCntlHostDiscrete6, AutoCntlHostDiscrete7,
            HEVT_AUTO_STORE, HEVT_AUTO_MENU, HEVT_AUTO_BACK, HEVT_AUTO_CUE, HEVT_AUTO_LAST, HEVT_AUTO_NEXT,
            HEVT_AUTO_UP, HEVT_AUTO_DOWN, HEVT_AUTO_MUTEGRP_SETUP,
            HEVT_AUTO_MUTEGRP_SEL_1, HEVT_AUTO_MUTEGRP_SEL_2, HEVT_AUTO_MUTEGRP_SEL_3, HEVT_AUTO_MUTEGRP_SEL_4,
            HEVT_AUTO_MUTEGRP_SEL_5, HEVT_AUTO_MUTEGRP_SEL_6, HEVT_AUTO_MUTEGRP_SEL_7, HEVT_AUTO_MUTEGRP_SEL_8,
            HEVT_AUTO_VCA_SETUP, HEVT_AUTO_MON_SRC_LR, HEVT_AUTO_MON_SRC_ON, HEVT_AUTO_MON_SRC_SEL,
            HEVT_AUTO_MON_SRC_C, HEVT_AUTO_MON_SRC_MONO_CHK, HEVT_AUTO_PH_ON, HEVT_AUTO_MON_ON, HEVT_AUTO_MON_DIM,
            HEVT_AUTO_SOLO_CLEAR, HEVT_AUTO_TALK_TO_BUS_ON, HEVT_AUTO_TALK_TO_BUSES, HEVT_AUTO_TALKBACK_ON,
            HEVT_AUTO_EXT_TB2MON, HEVT_AUTO_EXT_TB2PHONES, HEVT_AUTO_INT_TB2PHONES, HEVT_MUTE_ALL, HEVT_SERVER_PING,
        }

        #region Console size
        // ChannelsSetup keys its channel modes from 128, so there are at most 128 inputs; the bus
        // setup has 28 stereo bus groups, 56 buses.
        private const int ConsoleInputChannels = 128;
        private const int ConsoleOutputChannels = 56;
        private const int ConsoleMixChannels = 3;
        private const int ConsoleVcas = 16;
        private const int ConsoleMuteGroups = 8;
        private const int ConsoleFxUnits = 4;

        public static int MaxInputChannels;
        public static int MinInputChannels;
        public static int MaxOutputChannels;
        public static int MinOutputChannels;
        public static int MaxMixChannels;
        public static int MaxVcas;
        public static int MaxMuteGrps;
        public static int MaxNumberOfFx;

        public static void GetConsoleSize()
        {
            MinInputChannels = 0;
            MaxInputChannels = ConsoleInputChannels;
            MinOutputChannels = 0;
            MaxOutputChannels = ConsoleOutputChannels;
            MaxMixChannels = ConsoleMixChannels;
            MaxVcas = ConsoleVcas;
            MaxMuteGrps = ConsoleMuteGroups;
            MaxNumberOfFx = ConsoleFxUnits;
        }
        #endregion

        #region Object names
        // Output channels are the mixes first, then the buses.
        private const int ConsoleOutputs = ConsoleMixChannels + ConsoleOutputChannels;

        /// <summary>The registry value that names the network adapter the bridge serves on.</summary>
        public static string STR_CDC_BridgeAddress = "BridgeAdapter";
        public static string AutoMuteGroupCtl = "AutoMuteGroupCtl";
        public static string MuteGroupCtrlDevice = "MuteGroupCtrlDevice";
        public static string VcaGroupCtrlDevice = "VcaGroupCtrlDevice";
        // The parser reads a unit's, group's or channel's number from the end of its name
        // (CommandParser.GetChannelNumberFromSV): FX units and VCAs end "_nn", mute groups "_n",
        // channels in three digits; outputs are named Output, mixes Mix.
        public static string FxReverbName = "FxReverb_";
        public static string FxModulationName = "FxModulation_";
        public static string FxDelayName = "FxDelay_";
        public static string FxUnitName = "FxUnit_";

        public static string[] AutoMuteGroup = Enumerable.Range(1, ConsoleMuteGroups).Select(i => "MuteGrp_" + i).ToArray();
        public static string[] AutoVcaGroup = Enumerable.Range(1, ConsoleVcas).Select(i => "VcaGrp_" + i.ToString("D2")).ToArray();
        /// <summary>Indexed by the SurfaceIds constants.</summary>
        public static string[] AutomationControlNames =
        {
            "AutoActiveCue", "AutoCueList", "AutoStore", "AutoTouchScreen", "AutoLastCue", "AutoNextCue", "AutoUp", "AutoDown"
        };
        /// <summary>Bus names as shown: left and right of each stereo group A..Z, AA, AB.</summary>
        public static string[] DisplayedOutputBusNames = Enumerable.Range(0, ConsoleOutputChannels)
            .Select(i => string.Format("Bus {0} {1}", PairLetters(i / 2), i % 2 == 0 ? "L" : "R")).ToArray();
        public static string[] DisplayedInputChannelMainNames = Enumerable.Range(1, ConsoleInputChannels)
            .Select(i => "Ch " + i).ToArray();
        /// <summary>The audio engine's input channel objects.</summary>
        public static string[] SystemInputChannelNames = Names("InputChannel", ConsoleInputChannels);
        public static string[] InputChannelIpFaderCtrlNames = Names("IpFader", ConsoleInputChannels);
        public static string[] InputChannelIpGainCtrlNames = Names("IpGain", ConsoleInputChannels);
        public static string[] InputChannelIpEqCtrlNames = Names("IpEq", ConsoleInputChannels);
        public static string[] InputChannelIpDynCtrlNames = Names("IpDyn", ConsoleInputChannels);
        public static string[] InputChannelIpPanCtrlNames = Names("IpPan", ConsoleInputChannels);
        public static string[] InputChannelIpBusCtrlNames = Names("IpBus", ConsoleInputChannels);
        public static string[] OutputChannelOpBusCtrlNames = Names("OpBus", ConsoleOutputs);
        public static string[] OutputChannelOpFaderCtrlNames = Names("OpFader", ConsoleOutputs);
        public static string[] OutputChannelOpPanCtrlNames = Names("OpPan", ConsoleOutputs);
        public static string[] OutputChannelOpGainTrimCtrlNames = Names("OpGainTrim", ConsoleOutputs);
        public static string[] OutputChannelOpDynCtrlNames = Names("OpDyn", ConsoleOutputs);

        public static string getOutputChannelOpEqCtrlNames(ushort index)
        {
            return "OpEq" + (index + 1).ToString("D3");
        }

        /// <summary>The graphic EQ of output channel index.</summary>
        public static string getOutputChannelCtrlNames(ushort index)
        {
            return "OpGeq" + (index + 1).ToString("D3");
        }

        /// <summary>The audio engine's output channel objects: mixes, then buses.</summary>
        public static string getSystemOutputChannelNames(ushort index)
        {
            return index < ConsoleMixChannels
                ? "Mix" + (index + 1).ToString("D3")
                : "Output" + (index - ConsoleMixChannels + 1).ToString("D3");
        }

        private static string[] Names(string prefix, int count)
        {
            return Enumerable.Range(1, count).Select(i => prefix + i.ToString("D3")).ToArray();
        }

        /// <summary>The letters of a stereo pair of buses: A to Z, then AA, AB.</summary>
        protected static string PairLetters(int group)
        {
            return group < 26 ? ((char)('A' + group)).ToString() : "A" + (char)('A' + group - 26);
        }
        #endregion

        private readonly DeviceManager device;

        public BaseObject(DeviceManager dm)
        {
            device = dm;
        }

        public ushort Handle { get; set; }
        public string Name { get; set; }
        public BaseObject Parent { get; set; }
        public int ObjType { get; set; }

        /// <summary>
        /// Runs work on the thread that made this object (the UI thread in the program).
        /// </summary>
        public ContextDispatcher Dispatcher { get; } = new ContextDispatcher();

        /// <summary>
        /// The device manager that routes this object's messages; a device manager made without one
        /// routes its own.
        /// </summary>
        internal DeviceManager OwnerDevice
        {
            get { return device ?? (DeviceManager)this; }
        }

        public static void dumpStack()
        {
            Logger.Write(Environment.StackTrace, ClassSettings.Default.ProcessName);
        }

        public virtual StateVars getSV(ushort svNumber)
        {
            return null;
        }

        /// <summary>
        /// What every object does with a message: a value is decoded into the state variable it
        /// names, and a subscription links or unlinks that state variable's subscriber.
        /// </summary>
        public virtual ushort EntryPointMessage(Message message)
        {
            switch (message.MessageType)
            {
                case Message.eMsgType.StateVariableUpdate:
                case Message.eMsgType.StateVariableDump:
                    DecodeMessage(message, getSV(message.SvParamID));
                    break;
                case Message.eMsgType.StateVariableSubscribe:
                    var subscription = (SurfaceSubscriptionMsg)message;
                    getSV(subscription.SurfaceSubscriberSvID)?.SubscribeTo(subscription.AudioSubscriberSvID,
                        subscription.AudioSubscriberHandle, subscription.AudioServerID);
                    break;
                case Message.eMsgType.StateVariableUnSubscribe:
                    var unsubscription = (SurfaceUnSubscribeMsg)message;
                    getSV(unsubscription.SurfaceSubscriberSvID)?.UnSubscribe(unsubscription.AudioSubscriberSvID,
                        unsubscription.AudioSubscriberHandle, unsubscription.AudioServerID);
                    break;
                default:
                    Logger.Write(string.Format("{0} ignores a {1} message", Name, message.MessageType),
                        ClassSettings.Default.ProcessName);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Fills the state variable with the message's value without notifying its subscribers, so
        /// that a value from a linked state variable is not sent back to it. With no state
        /// variable (an id that is not mapped) nothing is decoded.
        /// </summary>
        protected void DecodeMessage(Message message, StateVars sv)
        {
            if (sv != null)
            {
                sv.Decode(((DataMsg)message).DataBlock);
            }
        }

        public int SendMessage(Message message)
        {
            return OwnerDevice.DmSendMessage(message);
        }
    }
}
