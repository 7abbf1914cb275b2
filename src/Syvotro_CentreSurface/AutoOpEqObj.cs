using Galritra.Data;
using Galritra.Objects;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpEqIds;

namespace Syvotro_CentreSurface
{
    /// <summary>The EQ of an output or mix channel: its bands' switches, frequencies, gains and Qs.</summary>
    public class AutoOpEqObj : AutoObjBase<Ids>
    {
        /// <summary>The input EQ's layout (AutoOpEqIds and AutoIpEqIds agree).</summary>
        public static cSvDataTable[] SvIdInitTable = AutoIpEqObj.SvIdInitTable;

        /// <summary>Engine lines 0 to 23 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        public AutoOpEqObj(DeviceManager dm, int channelIndex)
            : base(dm, "OpEq", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }
    }
}
