namespace LanlaRen.AutomationObjects
{
    using System;
    using Galritra.Objects;
    using static Galritra.Objects.StateVariableAuto;

    /// <summary>
    /// Reply handler for output equaliser automation; decoded messages are logged to the main
    /// window.
    /// </summary>
    internal class AutoOpEqRplyObj : Syvotro_CentreSurface.AutoOpEqObj
    {
        SamSurfaceDm my_DM;

		public AutoOpEqRplyObj(Galritra.Objects.DeviceManager dm, int channelIndex)
		    : base(dm, channelIndex)
        {
            // The cast throws at construction unless the manager is a SamSurfaceDm.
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

                            Galritra.Objects.AutoStateVars Msg;
                            // Unmapped ids leave Msg null, and the null still reaches
                            // DecodeMessage and LogMsg.
                            SvMap.TryGetValue((StateVariableAutoIDs.AutoOpEqIds)SvParamID, out Msg);

                            DecodeMessage(message, Msg);

							my_DM.MyMainWindows.LogMsg(Msg);
						}
						break;
					case Galritra.Messages.Message.eMsgType.SMT_DATA:
						{
							var svParamId = message.SvParamID;

                            Galritra.Objects.AutoStateVars Msg;
                            SvMap.TryGetValue((StateVariableAutoIDs.AutoOpEqIds)svParamId, out Msg);

							// The data branch decodes the base Message directly, with no DataMsg
							// cast.
							DecodeMessage(message, Msg);

							my_DM.MyMainWindows.LogMsg(Msg);
						}
						break;
					default:
						AutoEntryPointMessage(message);
						break;
				}
			}
			catch (System.Exception exc)
			{
				// Failures are reported here and swallowed, and the return value stays 0.
				Galritra.Globals.ReportMsgError(exc);
			}
			return 0; 
		}
    }
}
