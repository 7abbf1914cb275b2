using System.Collections.Generic;
using Galritra;
using Galritra.Data;
using Galritra.Objects;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoAudioDevice;

namespace Syvotro_CentreSurface
{
    /// <summary>The audio device's bus setup: each bus's name and control mode, each bus pair's width.</summary>
    public class AutoAudioDeviceObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable = Buses();

        /// <summary>Engine lines 1 to 224 of the audio device.</summary>
        public static ushort[,] ChannelLinkData = Links(SvIdInitTable, 0);

        public AutoAudioDeviceObj(DeviceManager dm)
            : base(dm, "AudioDevice", Globals.STR_AudioDeviceName, SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.AudioDevice)
        {
        }

        /// <summary>Every state variable: each is recalled from cues and takes the engine's updates.</summary>
        public Dictionary<Ids, AutoStateVars> RecallSvMap
        {
            get { return SvMap; }
        }

        private static cSvDataTable[] Buses()
        {
            var rows = new List<cSvDataTable>();
            for (int bus = 0; bus < DisplayedOutputBusNames.Length; bus++)
            {
                rows.Add(Sv(1 + bus, AutoString, "Bus" + PairLetters(bus / 2) + "_" + Side(bus) + "Name"));
            }
            for (int bus = 0; bus < DisplayedOutputBusNames.Length; bus++)
            {
                rows.Add(Sv(71 + bus, AutoSwitch, "Bus" + PairLetters(bus / 2) + "_" + Side(bus) + "ControlMode"));
            }
            for (int pair = 0; pair < DisplayedOutputBusNames.Length / 2; pair++)
            {
                rows.Add(Sv(197 + pair, AutoSwitch, "Bus" + PairLetters(pair) + "_Width"));
            }
            return rows.ToArray();
        }
    }
}
