using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpGainTrimIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>The trim, direct out, insert and patches of an output or mix channel.</summary>
    public class AutoOpGainTrimObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// The patch rows use AutoSwitch16 and become AutoStateVarsSwitch16. The three gains get
        /// NewSv's range, up to 10.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv(Ids.GainTrimValue, AutoGain), Sv(Ids.DirectOut, AutoGain), Sv(Ids.ReturnTrim, AutoGain), Sv(Ids.Insert, AutoSwitch),
            Sv(Ids.OutputPatch_AudioPatch, AutoSwitch16), Sv(Ids.InsertSend_AudioPatch, AutoSwitch16),
            Sv(Ids.InsertReturn_AudioPatch, AutoSwitch16),
        };

        /// <summary>Engine lines 150 to 157 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 150);

        /// <summary>
        /// The index goes through a ushort cast before the output name lookup.
        /// </summary>
        public AutoOpGainTrimObj(DeviceManager dm, int channelIndex)
            : base(dm, "OpGainTrim", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }
    }
}
