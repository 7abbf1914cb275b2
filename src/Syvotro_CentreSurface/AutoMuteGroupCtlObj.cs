using System.Linq;
using Galritra.Data;
using Galritra.Messages;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoMuteCtrlGroupIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>The mute group control: whether each mute group is on, group g at 2 + g.</summary>
    public class AutoMuteGroupCtlObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable = Enumerable.Range(0, AutoMuteGroup.Length)
            .Select(group => Sv(2 + group, AutoSwitch, string.Format("MuteGrp{0}Sv", group + 1))).ToArray();

        /// <summary>Engine lines 2 to 9 of the mute group control.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        public AutoMuteGroupCtlObj(DeviceManager dm)
            : base(dm, "MuteGroupCtl", AutoMuteGroupCtl, SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.MuteGroup)
        {
        }

        /// <summary>Adds the links to the audio engine's mute group control to the bulk message and addresses it there.</summary>
        public BulkAudioSubscriptionMsg ActivateAssignments(BulkAudioSubscriptionMsg bulkAudioMessage)
        {
            return LinkTo(AudioObjectName, bulkAudioMessage);
        }
    }
}
