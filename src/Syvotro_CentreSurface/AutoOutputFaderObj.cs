using System;
using Galritra;
using Galritra.Data;
using Galritra.Objects;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Objects.AutoStateVars.eAutomationReplaytypes;
using static Galritra.Objects.AutoStateVars.eSvType;
using Ids = Galritra.Objects.StateVariableAuto.StateVariableAutoIDs.AutoOpFaderIDs;

namespace Syvotro_CentreSurface
{
    /// <summary>
    /// The fader of an output or mix channel: the input fader's level and mute on the output
    /// channel's engine object.
    /// </summary>
    public class AutoOutputFaderObj : AutoObjBase<Ids>
    {
        public static cSvDataTable[] SvIdInitTable =
        {
            Sv((int)Ids.Fader, AutoGain, nameof(Ids.Fader)),
            Sv((int)Ids.Mute, AutoSwitch, nameof(Ids.Mute), REPLAY_MUTE),
            Sv((int)Ids.HardMute, AutoSwitch, nameof(Ids.HardMute), REPLAY_NONE, false),
            Sv((int)Ids.ChannelMutePressandHold, AutoSwitch, nameof(Ids.ChannelMutePressandHold), REPLAY_NONE, false),
        };

        /// <summary>The input fader's lines.</summary>
        public static ushort[,] ChannelLinkData = AutoInputFaderObj.ChannelLinkData;

        public AutoOutputFaderObj(DeviceManager dm, int channelIndex)
            : base(dm, "OutputFader", getSystemOutputChannelNames((ushort)channelIndex), SvIdInitTable, ChannelLinkData, StaticCueData.ChannelType.Output)
        {
        }

        /// <summary>
        /// Recalls the level and mute as the input fader does. Both are sent only when the cue holds
        /// both. A level stored below -9000 dB is a folded mute and gets 10000 dB back, and one still
        /// below -200 dB replays as -80 dB. A mute of 0 folds the level down by 10000 dB. Scope bits
        /// 0x8 and 0x10 send the current level and mute, with scope 1, in place of the cue's.
        /// </summary>
        public override void RecallCue(string cueLocation, UInt64 replayScopeMask)
        {
            ulong scope = ReplayScope(replayScopeMask);
            var fader = (AutoStateVarsGain)SvMap[Ids.Fader];
            var mute = (AutoStateVarsSwitch)SvMap[Ids.Mute];
            lock (CueLock)
            {
                try
                {
                    string level = null;
                    string muteValue = null;
                    CueMaster.ReadCueValue(cueLocation, null, AudioObjectName, XmlAutoObjTag, fader.XmlTag, ref level);
                    CueMaster.ReadCueValue(cueLocation, null, AudioObjectName, XmlAutoObjTag, mute.XmlTag, ref muteValue);
                    if (String.IsNullOrEmpty(level) || String.IsNullOrEmpty(muteValue))
                    {
                        return;
                    }
                    fader.DataToAudio = Convert.ToSingle(level, CultureNumberFormat);
                    if (fader.DataToAudio < -9000.0f)
                    {
                        fader.DataToAudio = (float)Math.Round(fader.DataToAudio + 10000.0f, 1);
                    }
                    if (fader.DataToAudio < -200)
                    {
                        fader.DataToAudio = DspDriver.Min_dBs;
                    }
                    mute.DataToAudio = (Byte)Convert.ToSingle(muteValue, CultureNumberFormat);
                    if (mute.DataToAudio == 0)
                    {
                        fader.DataToAudio = (float)Math.Round(fader.DataToAudio - 10000.0f, 1);
                    }
                    if ((scope & 0x8) == 0)
                    {
                        fader.NotifySubscriber(true, scope, true);
                    }
                    else
                    {
                        fader.DataToAudio = fader.DataFromAudio;
                        fader.NotifySubscriber(true, 1, true);
                    }
                    if ((scope & 0x10) == 0)
                    {
                        mute.NotifySubscriber(true, scope, true);
                    }
                    else
                    {
                        mute.DataToAudio = mute.DataFromAudio;
                        mute.NotifySubscriber(true, 1, true);
                    }
                }
                catch (Exception exception)
                {
                    Logger.Write(exception, ClassSettings.Default.ProcessName);
                }
            }
        }
    }
}
