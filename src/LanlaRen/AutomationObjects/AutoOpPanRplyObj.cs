/*
 * Decodes automation messages for one channel's pan control parameters; the channel index goes to
 * the base AutoOpPanObj. Control and data messages have their parameter ID mapped through SvMap to
 * a state-variable entry, which is decoded and then logged through the SamSurfaceDm kept by the
 * constructor. Other message types are passed to the base class's AutoEntryPointMessage.
 */
#region Using Directives

using System;
using Galritra.Messages;
using Galritra.Objects;

#endregion


namespace LanlaRen.AutomationObjects
{
    #region AutoOpPanRplyObj 
    /// <summary>
    /// The shared memory object that handles the pan control parameters in the master CCR
    /// </summary>
    public class AutoOpPanRplyObj : Syvotro_CentreSurface.AutoOpPanObj
    {
        #region Data Members
        private SamSurfaceDm my_DM;
        #endregion

        #region Constructors

        public AutoOpPanRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex) :
            base(dm, channelIndex)
        {
            // Keeping the manager as SamSurfaceDm gives access to MyMainWindows for logging; the
            // cast throws if another manager type is supplied.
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
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoOpPanIDs)svParmID, out AutoStateVars svEntry);
                        DecodeMessage(message, svEntry);

                        this.my_DM.MyMainWindows.LogMsg(svEntry);
                        break;

                    case Message.eMsgType.DataMsg:
                        // The ID and payload are read from the DataMsg form; a message tagged
                        // DataMsg that is not a DataMsg throws here and is caught below.
                        DataMsg dm = (DataMsg)message;
                        svParmID = dm.SvParamID;
                        SvMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutoOpPanIDs)svParmID, out svEntry);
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
                Galritra.Globals.ReportMsgError(ex);
            }

            // The return value is 0 on every path, including after a caught exception.
            return 0;
        }

        #endregion

    }
    #endregion
}
