using System.Collections.Generic;
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoIpGainIds;

namespace Syvotro_CentreSurface
{
    /// <summary>
    /// The head amp of an input channel (A and B inputs), its delay, direct out, insert and patches.
    /// </summary>
    public class AutoIpGainObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.InputAB_Mode, AutoSwitch), Sv(Ids.A_PhantomSw, AutoSwitch), Sv(Ids.B_PhantomSw, AutoSwitch),
            Sv(Ids.A_PhaseSW, AutoSwitch), Sv(Ids.B_PhaseSW, AutoSwitch), Sv(Ids.A_MicGain, AutoGain), Sv(Ids.B_MicGain, AutoGain),
            Sv(Ids.A_Trim, AutoGain), Sv(Ids.B_Trim, AutoGain), Sv(Ids.A_Pad, AutoSwitch), Sv(Ids.B_Pad, AutoSwitch),
            Sv(Ids.A_DelaySw, AutoSwitch), Sv(Ids.B_DelaySw, AutoSwitch), Sv(Ids.A_DelayVal, AutoTime), Sv(Ids.B_DelayVal, AutoTime),
            Sv(Ids.DirectOut, AutoGain), Sv(Ids.ReturnTrim, AutoGain), Sv(Ids.Insert, AutoSwitch),
            Sv(Ids.InputMainA_AudioPatch, AutoSwitch16), Sv(Ids.InputMainB_AudioPatch, AutoSwitch16),
            Sv(Ids.InputReturn_AudioPatch, AutoSwitch16), Sv(Ids.InsertSendOutput_AudioPatch, AutoSwitch16),
        };

        /// <summary>Engine lines 1 to 31 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        public AutoIpGainObj(DeviceManager dm, int channelIndex)
            : base(dm, "IpGain", SystemInputChannelNames[channelIndex], SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Input)
        {
        }

        /// <summary>Every state variable: each is recalled from cues and takes the engine's updates.</summary>
        public Dictionary<Ids, AutoStateVars> RecallSvMap
        {
            get { return SvMap; }
        }
    }
}
