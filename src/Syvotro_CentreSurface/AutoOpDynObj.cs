/*
 * Describes an output or mix channel's dynamics as fifteen rows: the side chain and compressor,
 * with no gate. Each row becomes a state variable keyed by id, and Links adds 200 to find its
 * engine line.
 */
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpDynIds;

namespace Syvotro_CentreSurface
{
    /// <summary>The dynamics of an output or mix channel: side chain filter and compressor.</summary>
    public class AutoOpDynObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// The ids come from AutoOpDynIds, so this table's order can differ from the input
        /// dynamics' order without moving any line. Each line is 200 plus the id.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.Chain_Freq, AutoFreq), Sv(Ids.Chain_CutBoost, AutoGain), Sv(Ids.Chain_Q, AutoQSection),
            Sv(Ids.Chain_InOut, AutoSwitch), Sv(Ids.Chain_Shelf, AutoSwitch), Sv(Ids.Chain_HIGH_Shelf, AutoSwitch),
            Sv(Ids.Compressor_InOut, AutoSwitch), Sv(Ids.Compressor_ThresholdLevel, AutoGain), Sv(Ids.Compressor_AttackTime, AutoTime),
            Sv(Ids.Compressor_Ratio, AutoRatio), Sv(Ids.Compressor_Knee, AutoSwitch), Sv(Ids.Compressor_CompHoldTime, AutoTime),
            Sv(Ids.Compressor_ReleaseTime, AutoTime),
            Sv(Ids.Compressor_MakeUpGain, AutoGain), Sv(Ids.Compressor_Vintage, AutoSwitch),
        };

        /// <summary>Engine lines 200 to 215 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 200);

        /// <summary>
        /// The index is cast to ushort before the name lookup, so a negative index wraps: -1
        /// becomes 65535.
        /// </summary>
        public AutoOpDynObj(DeviceManager dm, int channelIndex)
            : base(dm, "OpDyn", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }
    }
}
