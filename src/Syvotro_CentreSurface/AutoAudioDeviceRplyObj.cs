using System;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using LanlaRen;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using static Galritra.Globals;
using static Galritra.Messages.Message;
using static Galritra.Objects.StateVariableAuto;

namespace Syvotro_CentreSurface
{
    /// <summary>
    /// Automatic Routines for the SamSurface Audio Device Reply Unit
    /// </summary>
    internal class AutoAudioDeviceRplyObj : AutoAudioDeviceObj
    {
        /// <summary>
        /// Reply units use the console-specific device manager, kept here as SamSurfaceDm so
        /// messages can be logged to its main window.
        /// </summary>
        private SamSurfaceDm my_DM;

        public AutoAudioDeviceRplyObj(DeviceManager dm) : base(dm)
        {
            // Throws InvalidCastException unless dm is a SamSurfaceDm.
            my_DM = (SamSurfaceDm)dm;
        }

        /// <summary>
        /// This delegated routine decodes Auto Config and Auto Broadcast messages.
        /// RecallSvMap uses the Message's SvParamID to fetch the state variable
        /// that this message maps to. The DecodeMessage routine sets the state variable
        /// from the data in this message, which is then logged.
        /// All other messages go to the base entry point.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.ConfigMsg:
                        // Any ushort converts to the AutoAudioDevice enum without a range check.
                        // The map lookup decides which state variable is used.
                        RecallSvMap.TryGetValue((StateVariableAutoIDs.AutoAudioDevice)message.SvParamID, out var ConfigSV);
                        // Decoding comes before logging so the log shows the value just written
                        // into the state variable.
                        DecodeMessage(message, ConfigSV);
                        my_DM.MyMainWindows.LogMsg(ConfigSV);

                        break;

                    case Message.eMsgType.AutoBroadcastCommandMsg:
                        RecallSvMap.TryGetValue((StateVariableAutoIDs.AutoAudioDevice)message.SvParamID, out var AutoSV);
                        DecodeMessage(message, AutoSV);
                        my_DM.MyMainWindows.LogMsg(AutoSV);
                        break;

                    default:
                        // This call's return value is dropped.
                        AutoEntryPointMessage(message);
                        break;
                }
            }
            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }

            // 0 is returned for every message, including one whose handling threw and was reported
            // above.
            return 0;
        }
    }
}
