/*
 * Decodes automation messages for one channel's output fader parameters, keyed by AutoOpFaderIDs.
 * The constructor passes the channel index to AutoOutputFaderObj and keeps the device manager as a
 * SamSurfaceDm for logging. Control and data messages are looked up in SvMap, decoded into their
 * state-variable entry and logged. Everything else is forwarded to the base entry point.
 * Exceptions are reported rather than thrown.
 */
#region Using Directives

using System;
using System.Diagnostics;
using Galritra.Messages;
using Galritra.Objects;

#endregion

namespace LanlaRen.AutomationObjects
{
    #region AutoOutputFaderObj

    /// <summary>
    /// The shared memory object that handles the fader control parameters in the master CCR
    /// </summary>
    public class AutoOutputFaderRplyObj : Syvotro_CentreSurface.AutoOutputFaderObj
    {
        #region Data Members
        private SamSurfaceDm my_DM;

        #endregion

        #region Constructors

        public AutoOutputFaderRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex) :
            base(dm, channelIndex)
        {
            my_DM = (SamSurfaceDm) dm;
        }
        #endregion

        #region Entry point
        public override UInt16 EntryPointMessage(Message message)
        {
            // The assert only fires in debug builds; in release a null message throws at
            // MessageType inside the try and is reported by the catch.
            Debug.Assert(message != null, "message is null.");

            UInt16 svParmID = 0;

            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.ControlMsg:
                        svParmID = message.SvParamID;
                        // Casting the 16-bit ID to AutoOpFaderIDs does not check that the value is
                        // a defined member, so any ID is looked up as it stands.
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoOpFaderIDs)svParmID, out AutoStateVars svEntry);
                        DecodeMessage(message, svEntry);

                        this.my_DM.MyMainWindows.LogMsg(svEntry);
                        break;

                    case Message.eMsgType.DataMsg:
                        DataMsg dm = (DataMsg)message;
                        svParmID = dm.SvParamID;
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoOpFaderIDs)svParmID, out svEntry);
                        DecodeMessage(dm, svEntry);

                        this.my_DM.MyMainWindows.LogMsg(svEntry);
                        break;

                    default:
                        // Message types other than control and data are handed to the base class's
                        // AutoEntryPointMessage unchanged and are not logged here.
                        base.AutoEntryPointMessage(message);
                        break;
                }
            }

            catch (Exception ex)
            {
                Galritra.Globals.ReportMsgError(ex);
            }

            return 0;
        }

        #endregion

    }

    #endregion
}
