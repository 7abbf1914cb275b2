using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoIpPanIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>The pan of an input channel.</summary>
    public class AutoIpPanObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// In NewSv, the two degree rows become AutoStateVarsDegree and the width becomes
        /// AutoStateVarsPercentage.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.PanLeftRight, AutoDegree), Sv(Ids.PanWidth, AutoPercentage), Sv(Ids.PanBalance, AutoDegree), Sv(Ids.PanState, AutoSwitch),
        };

        /// <summary>Engine lines 150 to 159 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 150);

        public AutoIpPanObj(DeviceManager dm, int channelIndex)
            : base(dm, "IpPan", SystemInputChannelNames[channelIndex], SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Input)
        {
        }
    }
}
