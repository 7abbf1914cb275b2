/*
 * Handles automation replies for one input EQ channel. For short-value and data messages the id is
 * read as AutoIpEqIds and looked up in the inherited SvMap. The entry found is decoded from the
 * message before it is logged through the SamSurfaceDm main window. Other message types go to
 * AutoEntryPointMessage.
 */
namespace LanlaRen.AutomationObjects
{
    using System;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariableAuto;

    public class AutoIpEqRplyObj : Syvotro_CentreSurface.AutoIpEqObj
    {
        SamSurfaceDm my_DM;

        public AutoIpEqRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex)
		    : base(dm, channelIndex)
        {
            // Any device manager that is not a SamSurfaceDm makes this cast throw.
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
						    SvMap.TryGetValue((StateVariableAutoIDs.AutoIpEqIds)SvParamID, out sv);

                            DecodeMessage(message, sv);
                            my_DM.MyMainWindows.LogMsg(sv);
						}
						break;
					case Galritra.Messages.Message.eMsgType.SMT_DATA:
						{
							// The id comes straight from the base Message with no DataMsg cast, so
							// both cases share one path.
							var svParamId = message.SvParamID;

                            Galritra.Objects.AutoStateVars sv;
                            SvMap.TryGetValue((StateVariableAutoIDs.AutoIpEqIds)svParamId, out sv);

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
				// The method reports the exception and still returns 0.
				Galritra.Globals.ReportMsgError(exc);
			}
			return 0;
		}
    }
}
