using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoIpEqIds;

namespace Syvotro_CentreSurface
{
    /// <summary>The EQ of an input channel: its bands' switches, frequencies, gains and Qs.</summary>
    public class AutoIpEqObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// AutoOpEqObj reuses this same array, so any row added or changed here also changes the
        /// output EQ. Its links use offset 0 rather than 100.
        /// </summary>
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

        /// <summary>Engine lines 100 to 123 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 100);

        /// <summary>
        /// Every instance builds its own state variables from the shared static table.
        /// </summary>
        public AutoIpEqObj(DeviceManager dm, int channelIndex)
            : base(dm, "IpEq", SystemInputChannelNames[channelIndex], SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Input)
        {
        }
    }
}
