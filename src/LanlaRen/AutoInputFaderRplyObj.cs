/*
 * Handles messages for one auto input fader channel. For COMMIT and DATA messages it takes the
 * message's SvParamID, looks up the matching auto state variable in SvMap, decodes the message
 * into that variable and passes it to the main window's LogMsg. Other message types go to the base
 * class. Exceptions are reported through Globals.ReportMsgError.
 */
using System;
using Galritra.Objects;
using Galritra.Messages;
using Galritra;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace LanlaRen
{
    public class AutoInputFaderRplyObj : Syvotro_CentreSurface.AutoInputFaderObj
    {
        SamSurfaceDm my_DM; // Cast of dm

        public AutoInputFaderRplyObj(DeviceManager dm, Int32 channelIndex)
            : base(dm, channelIndex)
        {
            // The cast throws InvalidCastException unless dm is a SamSurfaceDm, and MyMainWindows
            // is reached only through this typed reference.
            my_DM = (SamSurfaceDm)dm;
        }

        public override ushort EntryPointMessage(Message message)
        {
            ushort result = 0;
            try
            {
                switch (message.MessageType)
                {
                    // Handle Commit message.
                    case Message.eMsgType.COMMIT:
                        {
                            result = message.SvParamID;

                            AutoStateVars sv;
                            // If the ID is not a key, sv is left null and is still passed to
                            // DecodeMessage and LogMsg; any exception they throw is caught below.
                            SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoInpFaderIDs)result, out sv);

                            DecodeMessage(message, sv);
                            my_DM.MyMainWindows.LogMsg(sv);

                            break;
                        }
                    // Handle data events.
                    case Message.eMsgType.DATA:
                        {
                            DataMsg dataMessage = (DataMsg)message;
                            result = dataMessage.SvParamID;

                            AutoStateVars sv;
                            SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoInpFaderIDs)result, out sv);
                            DecodeMessage(dataMessage, sv);
                            my_DM.MyMainWindows.LogMsg(sv);
                            break;
                        }
                    default:
                        // Pass to default entry point in base class.
                        base.EntryPointMessage(message);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Globals.ReportMsgError(ex);
            }
            // Every path, including the exception path, returns 0.
            return 0;
        }
    }
}
