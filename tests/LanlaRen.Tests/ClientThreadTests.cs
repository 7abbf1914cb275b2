/*
 * Tests that a ClientThread linking a RecordingSurface to a local AudioRackServer starts the
 * surface exactly once and carries subscriptions and values both ways. Subscription messages go
 * through the device manager to the engine, and engine values come back into the strip's switches.
 * A value the strip sends is stored by the engine and echoed to whichever switch currently
 * subscribes.
 */
using System.Threading;
using AudioRack;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using Xunit;

namespace LanlaRen.Tests
{
    /// <summary>The link to the stand-in engine.</summary>
    public class ClientThreadTests
    {
        /// <summary>
        /// Polls the condition for up to 5000 ms and fails the test if it never becomes true, since
        /// link traffic arrives on another thread.
        /// </summary>
        private static void WaitFor(System.Func<bool> condition)
        {
            Assert.True(SpinWait.SpinUntil(condition, 5000));
        }

        [Fact]
        public void TheLinkStartsTheSurfaceOnceAndCarriesSubscriptionsAndValuesBothWays()
        {
            var engine = new AudioRackServer(0);
            engine.Start();
            var dm = new RecordingSurface();
            var strip = TestObject.WithSwitches(dm, 1, 3);
            var link = new ClientThread(dm, "127.0.0.1", engine.Port);
            // Subscriptions are sent only after the link has started the surface, which is what
            // the later check on Starts counts.
            WaitFor(() => dm.Starts == 1);
            ushort rack = dm.GetAudioHandle(Globals.STR_AudioRackName);
            // Builds either message with identical fields, so one call can subscribe and a
            // matching call can remove the pairing of the rack status variable with switch sv of
            // the strip.
            void Subscribe(ushort sv, bool unsubscribe = false) => dm.DmSendMessage(unsubscribe
                ? new AudioUnSubscribeMsg
                {
                    SrcHandle = dm.Handle, DestHandle = rack, SourceServerID = dm.DeviceServerID,
                    AudioSubscriberSvID = AudioRackServer.RackStatusSv, SurfaceSubscriberSvID = sv, SurfaceSubscriberHandle = strip.Handle
                }
                : new AudioSubscriptionMsg
                {
                    SrcHandle = dm.Handle, DestHandle = rack, SourceServerID = dm.DeviceServerID,
                    AudioSubscriberSvID = AudioRackServer.RackStatusSv, SurfaceSubscriberSvID = sv, SurfaceSubscriberHandle = strip.Handle
                });

            Subscribe(0);
            // Subscribing switch 0 makes the engine send its current status, which is ReadyNow.
            WaitFor(() => strip.Switch(0) == (byte)Globals.AudioDeviceStatus.ReadyNow);

            strip.Svs[1].SubscribeTo(AudioRackServer.RackStatusSv, rack, Message.eServerIDs.BASE_SERVER_ID);
            ((StateVarsSwitch)strip.Svs[1]).SetAndNotify(7);
            WaitFor(() => strip.Switch(0) == 7);
            Assert.Equal(new byte[] { 7 }, engine.GetValue(Globals.STR_AudioRackName, AudioRackServer.RackStatusSv));

            // Moving the subscription from switch 0 to switch 2 means 9 lands only in switch 2
            // while switch 0 keeps 7.
            Subscribe(0, unsubscribe: true);
            Subscribe(2);
            ((StateVarsSwitch)strip.Svs[1]).SetAndNotify(9);
            WaitFor(() => strip.Switch(2) == 9);
            Assert.Equal(7, strip.Switch(0));
            // All this traffic must not restart the surface.
            Assert.Equal(1, dm.Starts);
            link.Close();
        }
    }
}
