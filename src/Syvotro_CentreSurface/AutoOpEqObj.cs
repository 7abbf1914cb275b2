using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpEqIds;

namespace Syvotro_CentreSurface
{
    /// <summary>The EQ of an output or mix channel: its bands' switches, frequencies, gains and Qs.</summary>
    public class AutoOpEqObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.EQ_Bypass, AutoSwitch), Sv(Ids.HPF_Bypass, AutoSwitch), Sv(Ids.HPF_Freq, AutoFreq),
            Sv(Ids.LF_Bypass, AutoSwitch), Sv(Ids.LF_Freq, AutoFreq), Sv(Ids.LF_Gain, AutoGain), Sv(Ids.LF_Q, AutoQSection),
            Sv(Ids.LF_Shelf, AutoSwitch),
            Sv(Ids.LMF_Bypass, AutoSwitch), Sv(Ids.LMF_Freq, AutoFreq), Sv(Ids.LMF_Gain, AutoGain), Sv(Ids.LMF_Q, AutoQSection),
            Sv(Ids.HMF_Bypass, AutoSwitch), Sv(Ids.HMF_Freq, AutoFreq), Sv(Ids.HMF_Gain, AutoGain), Sv(Ids.HMF_Q, AutoQSection),
            Sv(Ids.HF_Bypass, AutoSwitch), Sv(Ids.HF_Freq, AutoFreq), Sv(Ids.HF_Gain, AutoGain), Sv(Ids.HF_Q, AutoQSection),
            Sv(Ids.HF_Shelf, AutoSwitch),
            Sv(Ids.LPF_Bypass, AutoSwitch), Sv(Ids.LPF_Freq, AutoFreq), Sv(Ids.EQ_FreqRange, AutoSwitch),
        };

        /// <summary>Engine lines 0 to 23 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        public AutoOpEqObj(DeviceManager dm, int channelIndex)
            : base(dm, "OpEq", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }
    }
}
