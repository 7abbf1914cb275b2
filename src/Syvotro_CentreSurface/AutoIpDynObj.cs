using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoIpDynIds;

namespace Syvotro_CentreSurface
{
    /// <summary>The dynamics of an input channel: side chain filter, gate and compressor.</summary>
    public class AutoIpDynObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// Static initialisers run top to bottom and Links reads this table, so it has to stay
        /// above ChannelLinkData. Row order does not move any engine line, because each line comes
        /// from the id alone.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.Chain_Freq, AutoFreq), Sv(Ids.Chain_CutBoost, AutoGain), Sv(Ids.Chain_Q, AutoQSection),
            Sv(Ids.Chain_InOut, AutoSwitch), Sv(Ids.Chain_Shelf, AutoSwitch), Sv(Ids.Chain_HIGH_Shelf, AutoSwitch),
            Sv(Ids.Gate_InOut, AutoSwitch), Sv(Ids.Gate_Threshold, AutoGain), Sv(Ids.Gate_AttackTime, AutoTime),
            Sv(Ids.Gate_ReleaseTime, AutoTime), Sv(Ids.Gate_HoldTime, AutoTime), Sv(Ids.Gate_Depth, AutoGain),
            Sv(Ids.Compressor_InOut, AutoSwitch), Sv(Ids.Compressor_ThresholdLevel, AutoGain), Sv(Ids.Compressor_AttackTime, AutoTime),
            Sv(Ids.Compressor_Ratio, AutoRatio), Sv(Ids.Compressor_Vintage, AutoSwitch), Sv(Ids.Compressor_Knee, AutoSwitch),
            Sv(Ids.Compressor_CompHoldTime, AutoTime), Sv(Ids.Compressor_ReleaseTime, AutoTime), Sv(Ids.Compressor_MakeUpGain, AutoGain),
        };

        /// <summary>Engine lines 200 to 222 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 200);

        /// <summary>
        /// channelIndex picks the engine object's name from the input channel names, so it has to
        /// fall within that list.
        /// </summary>
        public AutoIpDynObj(DeviceManager dm, int channelIndex)
            : base(dm, "IpDyn", SystemInputChannelNames[channelIndex], SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Input)
        {
        }
    }
}
