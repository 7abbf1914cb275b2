/*
 * Describes an output or mix channel's pan and output delay as five rows. Links adds 100 to each
 * id to get its engine line.
 */
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpPanIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>The pan and output delay of an output or mix channel.</summary>
    public class AutoOpPanObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// Unlike the input pan, this table has no balance row. Each row's tag is its id's name.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.PanLeftRight, AutoDegree), Sv(Ids.PanWidth, AutoPercentage), Sv(Ids.PanState, AutoSwitch),
            Sv(Ids.OutputDelaySV, AutoTime), Sv(Ids.OutputDelaySwSV, AutoSwitch),
        };

        /// <summary>Engine lines 100 to 110 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 100);

        /// <summary>
        /// StoreCue files these values under the Output channel type passed here.
        /// </summary>
        public AutoOpPanObj(DeviceManager dm, int channelIndex)
            : base(dm, "OpPan", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }
    }
}
