/*
 * Holds the test doubles used by these tests. TestObject registers itself in the device manager's
 * ObjectHandleMap under its handle, so routed messages find it, and it becomes the parent of each
 * state variable it is given. RecordingSurface records assignment calls as text lines and counts
 * AudioRackRunning calls instead of driving hardware.
 */
using System.Collections.Generic;
using System.Linq;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;

namespace LanlaRen.Tests
{
    /// <summary>A surface object holding the given state variables, as ChannelsSetup holds its own.</summary>
    public class TestObject : SurfaceObject
    {
        public readonly StateVars[] Svs;

        public TestObject(DeviceManager dm, ushort handle, params StateVars[] svs) : base(dm)
        {
            Handle = handle;
            Svs = svs;
            // Registration lets messages whose DestHandle equals this handle be delivered here.
            dm.ObjectHandleMap.Add(handle, this);
            foreach (StateVars sv in svs)
            {
                // Each variable is given this object as its Parent.
                sv.Parent = this;
            }
        }

        public static TestObject WithSwitches(DeviceManager dm, ushort handle, int count)
        {
            // For example, WithSwitches(dm, 1, 3) gives handle 1 with three switches, all starting
            // at 0.
            return new TestObject(dm, handle, Enumerable.Range(0, count).Select(_ => (StateVars)new StateVarsSwitch(0)).ToArray());
        }

        public byte Switch(int sv)
        {
            return ((StateVarsSwitch)Svs[sv]).Data;
        }

        public override StateVars getSV(ushort svNumber)
        {
            // An out-of-range number yields null, which the unknown-variable test relies on.
            return svNumber < Svs.Length ? Svs[svNumber] : null;
        }
    }

    /// <summary>A surface whose links are recorded, not made.</summary>
    public class RecordingSurface : SurfaceDevice
    {
        public readonly List<string> Calls = new List<string>();
        public int Starts;

        public RecordingSurface() : base(null)
        {
            // The surface registers under its own Handle, so messages addressed to dm.Handle
            // resolve to it.
            ObjectHandleMap.Add(Handle, this);
        }

        public override void AudioRackRunning()
        {
            Starts++;
        }

        public override void AssignControlToAudio(string surfaceCtrlName, string audioChannelName, ushort audioSubscriberSvID,
            ushort surfaceEventSvID, ushort surfaceStatusSvID, Message.eEventMode eventMode)
        {
            // The text format must match the expected lines in the assignment set test exactly.
            Calls.Add($"link {surfaceCtrlName} {audioChannelName} {audioSubscriberSvID} {surfaceEventSvID} {surfaceStatusSvID} {eventMode}");
        }

        public override void UnAssignControlToAudio(string surfaceCtrlName, string audioChannelName, ushort audioSubscriberSvID,
            ushort surfaceEventSvID, ushort surfaceStatusSvID)
        {
            Calls.Add($"unlink {surfaceCtrlName} {audioChannelName} {audioSubscriberSvID} {surfaceEventSvID} {surfaceStatusSvID}");
        }

        /// <summary>
        /// Hardware and USB output are ignored, because these tests observe only routing and
        /// recorded calls.
        /// </summary>
        public override void HardwareEventFunction(string tagName, byte[] dataBlock, HardwareEventIds hardwareID) { }
        public override void HardwareEventFunction(byte[] dataBlock, HardwareEventIds hardwareID) { }
        public override void CallUsbWriteFunction(int device, byte[] data) { }
    }
}
