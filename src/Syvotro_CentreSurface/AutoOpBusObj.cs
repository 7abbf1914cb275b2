using System.Collections.Generic;
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpBusIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>The sends of an output or mix channel to the buses: on at 3 * bus + 1, gain at 3 * bus + 2.</summary>
    public class AutoOpBusObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable = Sends();

        /// <summary>Engine lines 300 to 467 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 300);

        public AutoOpBusObj(DeviceManager dm, int channelIndex)
            : base(dm, "OpBus", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }

        private static cSvDataTable[] Sends()
        {
            var rows = new List<cSvDataTable>();
            for (int bus = 0; bus < DisplayedOutputBusNames.Length; bus++)
            {
                string tag = PairLetters(bus / 2) + "_" + Side(bus);
                rows.Add(Sv(3 * bus + 1, AutoSwitch, tag + "On"));
                rows.Add(Sv(3 * bus + 2, AutoGain, tag + "Gain"));
            }
            return rows.ToArray();
        }
    }
}
