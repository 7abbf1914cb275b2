/*
 * Describes one VCA group as four state variables (name, assignment block, gain and on switch) and
 * passes them, with link data built from them, to the shared base constructor.
 */
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoVcaGroupCtrlGroupIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>A VCA group: its name, its channels, its fader and mute.</summary>
    public class AutoVcaGroupObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// ChannelLinkData is built from this table with Links, so adding, removing or reordering
        /// entries changes the links as well.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.VcaGroupName, AutoString), Sv(Ids.VcaAssignmentBlock, AutoBlock), Sv(Ids.VcaGainSV, AutoGain),
            Sv(Ids.VcaOnSwSV, AutoSwitch),
        };

        /// <summary>Engine lines 0 to 3 of the group.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        /// <summary>
        /// channelIndex selects the group's object name from AutoVcaGroup, so it must be below that
        /// array's length; every group shares the same static tables.
        /// </summary>
        public AutoVcaGroupObj(DeviceManager dm, int channelIndex)
            : base(dm, "VcaGroup", AutoVcaGroup[channelIndex], SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Vca)
        {
        }
    }
}
