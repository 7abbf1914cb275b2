/*
 * Sets up one modulation effect unit for automation. The base constructor turns each of the eleven
 * rows into a state variable keyed by its id, and with a zero offset each id is also its engine
 * line.
 */
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.FXModulationUnitIds;

namespace Syvotro_CentreSurface
{
    /// <summary>A modulation effect: its name, shelving filters, pre-delay, preset, speed and intensity.</summary>
    public class AutoFxModulationUnitObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// Every row takes its enum name as its tag and is replayed by a plain recall. Gain rows
        /// get the gain range that NewSv sets, up to 10.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.FxModulationName, AutoString), Sv(Ids.HS_FilterFreq, AutoFreq), Sv(Ids.HS_FilterGain, AutoGain),
            Sv(Ids.HS_FilterIn, AutoSwitch), Sv(Ids.LS_FilterFreq, AutoFreq), Sv(Ids.LS_FilterGain, AutoGain),
            Sv(Ids.LS_FilterIn, AutoSwitch), Sv(Ids.ModulationPreDelay, AutoTime), Sv(Ids.FxModulationPresetNumber, AutoSwitch),
            Sv(Ids.Speed, AutoRatio), Sv(Ids.Intensity, AutoRatio),
        };

        /// <summary>Engine lines 1 to 12 of the unit.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        /// <summary>
        /// Index 4 gives the prefix plus 05, because D2 pads to two digits. From index 99 on, the
        /// number grows to three digits.
        /// </summary>
        public AutoFxModulationUnitObj(DeviceManager dm, int channelIndex)
            : base(dm, "FxModulation", string.Format("{0}{1:D2}", FxModulationName, channelIndex + 1), SvIdInitTable, ChannelLinkData,
                StaticCueData.ChannelType.Fx)
        {
        }
    }
}
