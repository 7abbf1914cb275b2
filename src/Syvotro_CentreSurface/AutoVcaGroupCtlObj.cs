using Galritra.Objects;

namespace Syvotro_CentreSurface
{
    /// <summary>
    /// The VCA group manager. The VCA groups' own objects (AutoVcaGroupObj) hold every VCA state
    /// variable the program uses, so the manager has none to link.
    /// </summary>
    public class AutoVcaGroupCtlObj : AutomationSurfaceObject
    {
        public AutoVcaGroupCtlObj(DeviceManager dm)
            : base(dm)
        {
            XmlAutoObjTag = "VcaGroupCtl";
        }

        public void ActivateAssignments()
        {
        }
    }
}
