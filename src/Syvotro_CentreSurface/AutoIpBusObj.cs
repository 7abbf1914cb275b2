/*
 * Builds the send table of one input channel. Sends lays out ten state variables for each bus
 * pair, and Links adds 300 to every id to find its engine line. The base object keys the state
 * variables by id for cues and engine links.
 */
using System.Collections.Generic;
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoIpBusIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>
    /// The sends of an input channel to the buses: for each stereo pair of buses, ten ids from
    /// 10 * pair (AutoIpBusIDs).
    /// </summary>
    public class AutoIpBusObj : AutoObjBase<Ids>
    {
        /// <summary>
        /// Static initialisers run in order, so this must stay above ChannelLinkData; otherwise
        /// Links would get a null table.
        /// </summary>
        public static cSvDataTable[] SvIdInitTable = Sends();

        /// <summary>Engine lines 300 to 579 of the channel.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 300);

        public AutoIpBusObj(DeviceManager dm, int channelIndex)
            : base(dm, "IpBus", SystemInputChannelNames[channelIndex], SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Input)
        {
        }

        private static cSvDataTable[] Sends()
        {
            var rows = new List<cSvDataTable>();
            // Integer division counts whole pairs only. An odd last bus gets no rows, and an empty
            // name list gives an empty table.
            for (int pair = 0; pair < DisplayedOutputBusNames.Length / 2; pair++)
            {
                // This is the tag prefix shared by all ten rows of the pair.
                string letters = PairLetters(pair) + "_";
                rows.Add(Sv(10 * pair, AutoPercentage, letters + "Pan"));
                rows.Add(Sv(10 * pair + 1, AutoSwitch, letters + "LeftOn"));
                rows.Add(Sv(10 * pair + 2, AutoSwitch, letters + "LeftSource"));
                rows.Add(Sv(10 * pair + 3, AutoSwitch, letters + "VcaCtrl"));
                rows.Add(Sv(10 * pair + 4, AutoGain, letters + "LeftGain"));
                rows.Add(Sv(10 * pair + 5, AutoSwitch, letters + "PTG"));
                rows.Add(Sv(10 * pair + 6, AutoSwitch, letters + "RightOn"));
                rows.Add(Sv(10 * pair + 7, AutoSwitch, letters + "RightSource"));
                rows.Add(Sv(10 * pair + 8, AutoSwitch, letters + "RightVcaCtrl"));
                rows.Add(Sv(10 * pair + 9, AutoGain, letters + "RightGain"));
            }
            return rows.ToArray();
        }
    }
}
