/*
 * Handles automation replies for one input dynamics channel. Short-value and data messages take
 * identical steps: the id, read as AutoIpDynIds, selects an entry in the inherited SvMap.
 * DecodeMessage fills that entry from the message, and the SamSurfaceDm main window logs it. Any
 * other message type is handed to AutoEntryPointMessage.
 */
namespace LanlaRen.AutomationObjects
{
    using System;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariableAuto;

    public class AutoIpDynRplyObj : Syvotro_CentreSurface.AutoIpDynObj
    {
        SamSurfaceDm my_DM;

        public AutoIpDynRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex)
			: base(dm, channelIndex)
		{
            // Throws InvalidCastException when the device manager is not a SamSurfaceDm.
            my_DM = (SamSurfaceDm)dm;
		}

		public override UInt16 EntryPointMessage(Galritra.Messages.Message message)
		{
			try
			{
				switch (message.MessageType)
				{
					case Galritra.Messages.Message.eMsgType.SMT_SHORT_VALUE:
						{
							var	SvParamID = message.SvParamID;

						    Galritra.Objects.AutoStateVars sv;
						    // Unmapped ids leave sv null, and the null still reaches
						    // DecodeMessage and LogMsg.
						    SvMap.TryGetValue((StateVariableAutoIDs.AutoIpDynIds)SvParamID, out sv);

                            DecodeMessage(message, sv);
                            my_DM.MyMainWindows.LogMsg(sv);
                            
						}
						break;
					case Galritra.Messages.Message.eMsgType.SMT_DATA:
						{
							// The data case reads the id from the base Message with no DataMsg
							// cast, so it cannot fail on the message type.
							var svParamId = message.SvParamID;

                            Galritra.Objects.AutoStateVars sv;
                            SvMap.TryGetValue((StateVariableAutoIDs.AutoIpDynIds)svParamId, out sv);

							DecodeMessage(message, sv);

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
				// 0 is returned both after normal handling and after an exception is reported
				// here.
				Galritra.Globals.ReportMsgError(exc);
			}
			return 0;
		}
	}
}
