/*
 * Handles messages for one FX reverb unit. For config and auto-broadcast messages, SvParamID is
 * cast to AutoFxReverbUnitIds, the state variable is fetched from SvMap, filled by DecodeMessage
 * and logged in the main window. All other message types fall through to AutoEntryPointMessage.
 * Exceptions are caught and passed to ReportMsgError.
 */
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
    /// Automatic Routines for the SamSurface FX Reply Unit
    /// </summary>
    internal class AutoFxReverbUnitRplyObj : AutoFxReverbUnitObj
    {
        private SamSurfaceDm my_DM;

        public AutoFxReverbUnitRplyObj(DeviceManager dm, int channelIndex) : base(dm, channelIndex)
        {
            // The manager is cast to SamSurfaceDm at construction, so a manager of another type
            // throws InvalidCastException here.
            my_DM = (SamSurfaceDm)dm;
        }

        /// <summary>
        /// Standard entry point for all messages sent to this device.
        /// This device can accept Auto Config and Auto Broadcast Messages
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.ConfigMsg:
                        // TryGetValue's result is ignored, so an unmapped SvParamID leaves
                        // ConfigSV at its default, and that value is decoded and logged anyway.
                        SvMap.TryGetValue((StateVariableAutoIDs.AutoFxReverbUnitIds)message.SvParamID, out var ConfigSV);
                        DecodeMessage(message, ConfigSV);
                        my_DM.MyMainWindows.LogMsg(ConfigSV);

                        break;

                    case Message.eMsgType.AutoBroadcastCommandMsg:
                        // The broadcast case casts to DataMsg; a message of another subtype
                        // throws, and the catch sends the exception to ReportMsgError.
                        var ack = (DataMsg)message;
                        SvMap.TryGetValue((StateVariableAutoIDs.AutoFxReverbUnitIds)ack.SvParamID, out var AutoSV);
                        DecodeMessage(ack, AutoSV);
                        my_DM.MyMainWindows.LogMsg(AutoSV);
                        break;

                    default:
                        AutoEntryPointMessage(message);
                        break;
                }
            }
            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }
            // The same 0 is returned after decoding, after passing a message on, and after an
            // exception.
            return 0;
        }
    }
}
