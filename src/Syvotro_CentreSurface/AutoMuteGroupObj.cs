using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoMuteGroupCtrlGroupIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>A mute group: its channels (0xFF for none) and its name.</summary>
    public class AutoMuteGroupObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.MuteAssignementBlock, AutoBlock), Sv(Ids.MuteName, AutoString),
        };

        /// <summary>Engine lines 0 and 2 of the group.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        public AutoMuteGroupObj(DeviceManager dm, int channelIndex)
            : base(dm, "MuteGroup", AutoMuteGroup[channelIndex], SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.MuteGroup)
        {
        }
    }
}
