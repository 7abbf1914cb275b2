using System.Linq;
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpGEQIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>The graphic EQ of an output or mix channel: 31 band gains and its on switch.</summary>
    public class AutoOpGEQObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable = Enumerable.Range(0, 31)
            .Select(band => Sv(band, AutoGain, "GEQ_BAND_" + (band + 1)))
            .Append(Sv(Ids.GEQ_ON, AutoSwitch)).ToArray();

        /// <summary>Engine lines 500 to 531 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 500);

        public AutoOpGEQObj(DeviceManager dm, int channelIndex)
            : base(dm, "OpGEQ", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }
    }
}
