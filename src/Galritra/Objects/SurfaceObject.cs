namespace Galritra.Objects
{
    /// <summary>
    /// An object of the control surface. It takes hardware events (buttons, switches) that its
    /// device manager maps to its name.
    /// </summary>
    public class SurfaceObject : BaseObject
    {
        public SurfaceObject(DeviceManager dm) : base(dm)
        {
        }

        public virtual void HardwareEvent(byte[] dataBlock, HardwareEventIds hardwareID)
        {
        }
    }
}
