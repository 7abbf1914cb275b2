/*
 * Describes one FX unit to the automation base: a static table pairs each of the unit's eight
 * state variables with its value kind, a link table is built from that table, and every instance
 * hands both to the base constructor together with its numbered name.
 */
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoSingleFxUnitIds;

namespace Syvotro_CentreSurface
{
    /// <summary>An FX unit: its name, configuration, output and the mix levels of its effects.</summary>
    public class AutoSingleFxUnitObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// Static fields initialise in textual order, so this table must stay above
        /// ChannelLinkData, which is built from it; declared below, it would still be null when
        /// Links ran.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.FX_UnitName, AutoString), Sv(Ids.FxUnitConfiguration, AutoSwitch), Sv(Ids.FxOutputPan, AutoDegree),
            Sv(Ids.FxPercentageWet, AutoDegree), Sv(Ids.FxOutputLevel, AutoGain), Sv(Ids.FxReverbMixLevel, AutoGain),
            Sv(Ids.FxDelayMixLevel, AutoGain), Sv(Ids.FxModulationMixLevel, AutoGain),
        };

        /// <summary>Engine lines 0 to 17 of the unit.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        /// <summary>
        /// The name is FxUnitName followed by channelIndex + 1 as two digits: index 0 gives
        /// FxUnitName + "01", one of the FX unit names AudioRackServer lists.
        /// </summary>
        public AutoSingleFxUnitObj(DeviceManager dm, int channelIndex)
            : base(dm, "FxUnit", string.Format("{0}{1:D2}", FxUnitName, channelIndex + 1), SvIdInitTable, ChannelLinkData,
                StaticCueData.ChannelType.Fx)
        {
        }
    }
}
