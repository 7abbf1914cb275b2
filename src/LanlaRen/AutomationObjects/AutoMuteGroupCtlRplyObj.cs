/*
 * Handles incoming automation messages for the mute group control parameters, on top of
 * AutoMuteGroupCtlObj. The constructor keeps the device manager as a SamSurfaceDm so that each
 * decoded entry can be logged to its main windows. For control and data messages,
 * EntryPointMessage turns the parameter ID into a mute-group ID, looks up the matching
 * state-variable entry in SvMap, decodes the message into it and logs it. Any other message type
 * goes to the base handler.
 */
#region Using Directives

using System;
using Galritra.Messages;
using Galritra.Objects;

#endregion


namespace LanlaRen.AutomationObjects
{
    /// <summary>
    /// The shared memory object that handles the Mute Group control parameters in the master CCR
    /// </summary>
    public class AutoMuteGroupCtlRplyObj : Syvotro_CentreSurface.AutoMuteGroupCtlObj
    {
        #region Data Members
        private SamSurfaceDm my_DM;
        #endregion

        #region Constructor

        public AutoMuteGroupCtlRplyObj(Galritra.Objects.DeviceManager dm) :
            base(dm)
        {
            // The cast throws if the manager passed in is not a SamSurfaceDm, so a wrong manager
            // makes construction fail.
            my_DM = (SamSurfaceDm) dm;
        }
        #endregion

        #region Entry point

        public override UInt16 EntryPointMessage(Message message)
        {
            UInt16 svParmID = 0;

            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.ControlMsg:
                        svParmID = message.SvParamID;
                        // The TryGetValue result is not checked, so an unmapped ID still reaches
                        // DecodeMessage and LogMsg with whatever the lookup leaves in svEntry.
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoMuteCtrlGroupIDs )svParmID, out AutoStateVars svEntry);
                        DecodeMessage(message, svEntry);

                        this.my_DM.MyMainWindows.LogMsg(svEntry);
                        break;

                    case Message.eMsgType.DataMsg:
                        DataMsg dm = (DataMsg)message;
                        svParmID = dm.SvParamID;
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoMuteCtrlGroupIDs)svParmID, out svEntry);
                        DecodeMessage(dm, svEntry);

                        this.my_DM.MyMainWindows.LogMsg(svEntry);
                        break;

                    default:
                        base.AutoEntryPointMessage(message);
                        break;
                }
            }

            catch (Exception ex)
            {
                // Exceptions from the lookup, the casts, decoding or logging are reported here and
                // do not propagate to the caller.
                Galritra.Globals.ReportMsgError(ex);
            }

            return 0;
        }

        #endregion
    }
}
