/*
 * Turns incoming automation messages for one input bus channel into state-variable updates and log
 * entries. Short-value and data messages read their id as an AutoIpBusIDs value, look it up in the
 * inherited SvMap, run DecodeMessage on that entry and then pass it to the main window's LogMsg.
 * Every other message type goes to the inherited AutoEntryPointMessage.
 */
namespace LanlaRen.AutomationObjects
{
    using System;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariableAuto;

    public class AutoIpBusRplyObj : Syvotro_CentreSurface.AutoIpBusObj
	{
		SamSurfaceDm my_DM;

		public AutoIpBusRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex)
			: base(dm, channelIndex)
		{
			// The device manager must be a SamSurfaceDm, or this cast throws InvalidCastException
			// outside any catch.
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
			                // TryGetValue leaves sv null when the id is not in the map, and that
			                // null is still passed on to decode and log.
			                SvMap.TryGetValue((StateVariableAutoIDs.AutoIpBusIDs)SvParamID, out sv);

                            DecodeMessage(message, sv);

							my_DM.MyMainWindows.LogMsg(sv);
						}
						break;
					case Galritra.Messages.Message.eMsgType.SMT_DATA:
						{
							// A data-type message that is not a DataMsg throws here, and the catch
							// below reports it with nothing decoded or logged.
							Galritra.Messages.DataMsg newMessage = (Galritra.Messages.DataMsg)message;
							SvParamID = newMessage.SvParamID;

                            Galritra.Objects.AutoStateVars sv;
                            SvMap.TryGetValue((StateVariableAutoIDs.AutoIpBusIDs)SvParamID, out sv);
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
				// Errors from any branch end here, so the caller still gets 0 rather than an
				// exception.
				Galritra.Globals.ReportMsgError(exc);
			}
			return 0;
		}
	}
}
