/*
 * Decodes automation messages for one channel's VCA group parameters, keyed by
 * AutoVcaGroupCtrlGroupIDs, on top of AutoVcaGroupObj. Control and data messages have their
 * parameter ID looked up in SvMap, are decoded into the matching state-variable entry and logged
 * to the SamSurfaceDm main windows. Other message types go to the base entry point. The class is
 * internal, so only its own assembly can create it.
 */
#region Using Directives

using System;
using Galritra.Messages;
using Galritra.Objects;

#endregion


namespace LanlaRen.AutomationObjects
{

    #region AutoVcaGroupObj

    /// <summary>
    /// The shared memory object that handles the VCA Group and VCA Assigned control parameters in the master CCR
    /// </summary>
    internal class AutoVcaGroupRplyObj : Syvotro_CentreSurface.AutoVcaGroupObj
    {
        #region Data Members
        private SamSurfaceDm my_DM;

        #endregion

        #region Constructors

        public AutoVcaGroupRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex) :
            base(dm, channelIndex)
        {
            // The manager must be a SamSurfaceDm; the cast throws otherwise, and the stored
            // reference is what LogMsg is reached through.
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
                        // The lookup result is ignored, so DecodeMessage also runs for an ID that
                        // has no entry in SvMap.
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoVcaGroupCtrlGroupIDs)svParmID, out AutoStateVars svEntry);
                        DecodeMessage(message, svEntry);

                        this.my_DM.MyMainWindows.LogMsg(svEntry);
                        break;

                    case Message.eMsgType.DataMsg:
                        DataMsg dm = (DataMsg)message;
                        svParmID = dm.SvParamID;
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoVcaGroupCtrlGroupIDs)svParmID, out svEntry);
                        DecodeMessage(dm, svEntry);

                        // Logging comes after DecodeMessage, so it is skipped if decoding throws.
                        this.my_DM.MyMainWindows.LogMsg(svEntry);
                        break;

                    default:
                        base.AutoEntryPointMessage(message);
                        break;
                }
            }

            catch (Exception ex)
            {
                // The exception is reported and swallowed, so the caller still receives 0.
                Galritra.Globals.ReportMsgError(ex);
            }

            return 0;
        }

        #endregion

    }
    #endregion
}
