/*
 * Handles automation replies for one input gain channel. Short-value and data messages read their
 * id as AutoIpGainIds and look it up in the inherited RecallSvMap rather than SvMap. DecodeMessage
 * then fills the entry, and the SamSurfaceDm main window's LogMsg records it. Any other message
 * type falls through to AutoEntryPointMessage.
 */
namespace LanlaRen.AutomationObjects
{
    using System;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariableAuto;

    internal class AutoIpGainRplyObj : Syvotro_CentreSurface.AutoIpGainObj
    {
        SamSurfaceDm my_DM;
        
        public AutoIpGainRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex)
		    : base(dm, channelIndex)
        {
            // The constructor throws InvalidCastException unless the device manager is a
            // SamSurfaceDm.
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
                            // Ids missing from RecallSvMap leave sv null, and the null still
                            // reaches decode and log.
                            RecallSvMap.TryGetValue((StateVariableAutoIDs.AutoIpGainIds)SvParamID, out sv);
						    
							DecodeMessage(message, sv);

							my_DM.MyMainWindows.LogMsg(sv);
						}
						break;
					case Galritra.Messages.Message.eMsgType.SMT_DATA:
						{
							// If the message is not a DataMsg this cast throws, and the catch
							// reports it, so no decode or log happens.
							Galritra.Messages.DataMsg newMessage = (Galritra.Messages.DataMsg)message;
							SvParamID = newMessage.SvParamID;

                            Galritra.Objects.AutoStateVars sv;
                            RecallSvMap.TryGetValue((StateVariableAutoIDs.AutoIpGainIds)SvParamID, out sv);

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
				// Every caught exception is reported here, and the method returns 0 either way.
				Galritra.Globals.ReportMsgError(exc);
			}
			return 0;
		}
    }
}
