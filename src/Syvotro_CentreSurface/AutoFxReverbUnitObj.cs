/*
 * Sets up one reverb unit for automation from ten rows. Each row becomes a state variable keyed by
 * its id and is linked to the engine line equal to that id, since the offset is zero.
 */
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoFxReverbUnitIds;

namespace Syvotro_CentreSurface
{
    /// <summary>A reverb: its name, shelving filters, pre-delay, preset and reverb time.</summary>
    public class AutoFxReverbUnitObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// ChannelLinkData is built from this table at static initialisation, so a row added here
        /// also gets its link. A repeated id would make the base constructor's dictionary add
        /// throw.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.FxReverbName, AutoString), Sv(Ids.HS_FilterFreq, AutoFreq), Sv(Ids.HS_FilterGain, AutoGain),
            Sv(Ids.HS_FilterIn, AutoSwitch), Sv(Ids.LS_FilterFreq, AutoFreq), Sv(Ids.LS_FilterGain, AutoGain),
            Sv(Ids.LS_FilterIn, AutoSwitch), Sv(Ids.ReverbPreDelay, AutoTime), Sv(Ids.FxReverbPresetNumber, AutoSwitch),
            Sv(Ids.ReverbTime, AutoTime),
        };

        /// <summary>Engine lines 1 to 11 of the unit.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        /// <summary>
        /// Index 9 gives the prefix plus 10, since the index is shown one-based.
        /// </summary>
        public AutoFxReverbUnitObj(DeviceManager dm, int channelIndex)
            : base(dm, "FxReverb", string.Format("{0}{1:D2}", FxReverbName, channelIndex + 1), SvIdInitTable, ChannelLinkData,
                StaticCueData.ChannelType.Fx)
        {
        }
    }
}
