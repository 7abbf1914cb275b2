/*
 * Holds one SamSurfaceDeviceIDs state-variable id, which the constructor sets and the public
 * setter can later replace.
 */
namespace LanlaRen.EventArg
{
    public class Event
    {
        public Event(Galritra.Objects.StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svId)
        {
            SvId = svId;
        }

        public Galritra.Objects.StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs SvId
        {
            get;
            set;
        }
    }
}
