/*
 * Sets up one delay effect unit for automation. The base constructor turns each of the twelve rows
 * into a state variable keyed by its id. Links uses a zero offset, so each id is also its engine
 * line.
 */
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.FXDelayUnitIds;

namespace Syvotro_CentreSurface
{
    /// <summary>A delay effect: its shelving filters, preset, tempo, delay time, feedback and global switch.</summary>
    public class AutoFxDelayUnitObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// Static initialisers run top to bottom, so this table must stay above ChannelLinkData;
        /// otherwise Links would read a null table and throw. Each row is tagged with its id's name
        /// and saved in cues.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.HS_FilterFreq, AutoFreq), Sv(Ids.HS_FilterGain, AutoGain), Sv(Ids.HS_FilterIn, AutoSwitch),
            Sv(Ids.LS_FilterFreq, AutoFreq), Sv(Ids.LS_FilterGain, AutoGain), Sv(Ids.LS_FilterIn, AutoSwitch),
            Sv(Ids.FxDelayPresetNumber, AutoSwitch), Sv(Ids.TempoBpm, AutoTime), Sv(Ids.TempoFactor, AutoRatio),
            Sv(Ids.MainDelayTime, AutoTime), Sv(Ids.FeedBackPercentage, AutoPercentage), Sv(Ids.GlobalDelay, AutoSwitch),
        };

        /// <summary>Engine lines 2 to 18 of the unit.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        /// <summary>
        /// The unit's engine name is the prefix plus the one-based index in two digits, so index 0
        /// gives 01 and index 11 gives 12.
        /// </summary>
        public AutoFxDelayUnitObj(DeviceManager dm, int channelIndex)
            : base(dm, "FxDelay", string.Format("{0}{1:D2}", FxDelayName, channelIndex + 1), SvIdInitTable, ChannelLinkData,
                StaticCueData.ChannelType.Fx)
        {
        }
    }
}
