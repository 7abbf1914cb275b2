using Galritra.Messages;
using Galritra.Objects;

namespace Galritra
{
    /// <summary>
    /// A control surface: a device manager that links its objects' state variables to the audio
    /// engine's (AssignmentSet) and starts once the engine is there.
    /// </summary>
    public abstract class SurfaceDevice : DeviceManager
    {
        protected SurfaceDevice(DeviceManager dm) : base(dm)
        {
        }

        /// <summary>
        /// Called once by the client link when the audio engine is reachable.
        /// </summary>
        public abstract void AudioRackRunning();

        /// <summary>
        /// Links state variable audioSubscriberSvID of the audio object to surfaceStatusSvID of the
        /// surface control, and surfaceEventSvID back to the audio one unless it is 65535.
        /// </summary>
        public abstract void AssignControlToAudio(string surfaceCtrlName, string audioChannelName,
            ushort audioSubscriberSvID, ushort surfaceEventSvID, ushort surfaceStatusSvID, Message.eEventMode eventMode);

        public abstract void UnAssignControlToAudio(string surfaceCtrlName, string audioChannelName,
            ushort audioSubscriberSvID, ushort surfaceEventSvID, ushort surfaceStatusSvID);

        public abstract void HardwareEventFunction(string tagName, byte[] dataBlock, BaseObject.HardwareEventIds hardwareID);

        public abstract void HardwareEventFunction(byte[] dataBlock, BaseObject.HardwareEventIds hardwareID);

        public abstract void CallUsbWriteFunction(int device, byte[] data);
    }
}
