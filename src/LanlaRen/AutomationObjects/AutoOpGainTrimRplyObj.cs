/*
 * Handles automation replies for one output gain trim channel. For short-value and data messages
 * the id, read as AutoOpGainTrimIDs, selects an entry in the inherited SvMap. DecodeMessage fills
 * the entry, and the SamSurfaceDm main window logs it. Other message types go to
 * AutoEntryPointMessage.
 */
namespace LanlaRen.AutomationObjects
{
    using System;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariableAuto;

    public class AutoOpGainTrimRplyObj : Syvotro_CentreSurface.AutoOpGainTrimObj
    {
        SamSurfaceDm my_DM;
        
        public AutoOpGainTrimRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex)
			: base(dm, channelIndex)
		{
            // Throws InvalidCastException when the device manager is not a SamSurfaceDm.
            my_DM = (SamSurfaceDm)dm;
		}

        public override UInt16 EntryPointMessage(Galritra.Messages.Message message)
		{
			UInt16 SvParamID = 0;

			try
			{
				switch (message.MessageType)
				{
					case Galritra.Messages.Message.eMsgType.SMT_SHORT_VALUE:
						{
							SvParamID = message.SvParamID;

                            Galritra.Objects.AutoStateVars sv;
                            // Unmapped ids leave sv null.
                            SvMap.TryGetValue((StateVariableAutoIDs.AutoOpGainTrimIDs)SvParamID, out sv);
                            // A null sv from a missed lookup is still passed to DecodeMessage and
                            // then to LogMsg.
                            DecodeMessage(message, sv);

							my_DM.MyMainWindows.LogMsg(sv);
						}
						break;
					case Galritra.Messages.Message.eMsgType.SMT_DATA:
						{
							// A data-type message that is not a DataMsg throws here, and the catch
							// reports it.
							Galritra.Messages.DataMsg newMessage = (Galritra.Messages.DataMsg)message;
							SvParamID = newMessage.SvParamID;

                            Galritra.Objects.AutoStateVars sv;
                            SvMap.TryGetValue((StateVariableAutoIDs.AutoOpGainTrimIDs)SvParamID, out sv);
                            DecodeMessage(newMessage, sv);

							my_DM.MyMainWindows.LogMsg(sv);
						}
						break;
					default:
						AutoEntryPointMessage(message);
						break;
				}
			}
			catch (System.Exception exc)
			{
				// Any exception is reported, and 0 is still returned.
				Galritra.Globals.ReportMsgError(exc);
			}
			return 0;
		}
    }
}
