/*
 * Tests DeviceManager routing in-process on a RecordingSurface, with no engine involved. A
 * subscription message links one object's state variable to another's. A set value reaches the
 * linked variable but is not passed on along that variable's own link, and unlinking stops
 * delivery. Values for unregistered handles or out-of-range variables are dropped. AssignmentSet
 * activation and deactivation are checked through the surface's recorded calls, and each StateVars
 * kind is carried across a link.
 */
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using Xunit;

namespace LanlaRen.Tests
{
    /// <summary>The framework's routing, links and assignment sets.</summary>
    public class FrameworkTests
    {
        /// <summary>
        /// Links variable sv of handle to targetSv of targetHandle, both addressed to ServerBridge;
        /// with unlink set, the same fields go in an unsubscribe message.
        /// </summary>
        private static void Link(DeviceManager dm, ushort handle, ushort sv, ushort targetHandle, ushort targetSv, bool unlink = false)
        {
            dm.DmSendMessage(unlink
                ? new SurfaceUnSubscribeMsg
                {
                    DestServerID = Message.eServerIDs.ServerBridge, DestHandle = handle, SurfaceSubscriberSvID = sv,
                    AudioServerID = Message.eServerIDs.ServerBridge, AudioSubscriberHandle = targetHandle, AudioSubscriberSvID = targetSv
                }
                : new SurfaceSubscriptionMsg
                {
                    DestServerID = Message.eServerIDs.ServerBridge, DestHandle = handle, SurfaceSubscriberSvID = sv,
                    AudioServerID = Message.eServerIDs.ServerBridge, AudioSubscriberHandle = targetHandle, AudioSubscriberSvID = targetSv
                });
        }

        [Fact]
        public void ASetValueReachesItsSubscriberWhichTakesItWithoutPassingItOn()
        {
            var dm = new RecordingSurface();
            var source = TestObject.WithSwitches(dm, 1, 1);
            var target = TestObject.WithSwitches(dm, 2, 2);
            var next = TestObject.WithSwitches(dm, 3, 3);
            // Builds the chain 1.0 → 2.1 → 3.2 so the test can see whether a received value
            // travels further.
            Link(dm, 1, 0, 2, 1);
            Link(dm, 2, 1, 3, 2);

            ((StateVarsSwitch)source.Svs[0]).SetAndNotify(7);

            Assert.Equal(7, target.Switch(1));
            // Object 3 stays at 0, so 7 stopped at object 2 instead of following its link.
            Assert.Equal(0, next.Switch(2));

            // After unlinking, 9 no longer arrives and the target keeps 7.
            Link(dm, 1, 0, 2, 1, unlink: true);
            ((StateVarsSwitch)source.Svs[0]).SetAndNotify(9);
            Assert.Equal(7, target.Switch(1));
        }

        [Fact]
        public void AValueForAnUnknownHandleOrStateVariableChangesNothing()
        {
            var dm = new RecordingSurface();
            var strip = TestObject.WithSwitches(dm, 1, 2);
            DataMsg Value(ushort handle, ushort sv) => new DataMsg
            {
                MessageType = Message.eMsgType.StateVariableUpdate, DestServerID = Message.eServerIDs.ServerBridge,
                DestHandle = handle, SvParamID = sv, DataBlock = new byte[] { 5 }
            };

            // Handle 9 was never registered.
            dm.DmSendMessage(Value(9, 0));
            // Variable 8 is past the strip's two switches, so getSV returns null.
            dm.DmSendMessage(Value(1, 8));

            Assert.Equal(0, strip.Switch(0));
            Assert.Equal(0, strip.Switch(1));
        }

        [Fact]
        public void AnAssignmentSetLinksEveryEntryByItsIdsWhateverItsCode()
        {
            var dm = new RecordingSurface();
            var set = new AssignmentSet("System Assignments", dm);
            // The NoMetering entry gives no event mode, and the expected record shows it linked
            // with ValueChanged.
            set.AddAssignment("SamSurface", Globals.STR_AudioRackName, 392, 373, 373, Message.eConnectionControlCodes.NoMetering);
            set.AddAssignment("BusesSetup", Globals.STR_AudioRackName, 205, 1, 1,
                Message.eConnectionControlCodes.DATA_SV_RETURN_COMMIT_MY_RACK, Message.eEventMode.ALL_EVENTS);

            // Activating twice still yields one link per entry, and deactivation unlinks in
            // insertion order.
            set.ActivateSet();
            set.ActivateSet();
            set.DeActivateSet();

            Assert.Equal(new[]
            {
                "link SamSurface AudioRack 392 373 373 ValueChanged",
                "link BusesSetup AudioRack 205 1 1 ALL_EVENTS",
                "unlink SamSurface AudioRack 392 373 373",
                "unlink BusesSetup AudioRack 205 1 1",
            }, dm.Calls);
        }

        [Fact]
        public void EachKindOfStateVariableCarriesItsValueAcrossALink()
        {
            var dm = new RecordingSurface();
            // The string holds a non-ASCII character, which must arrive unchanged.
            var from = new TestObject(dm, 1, new StateVarsString("Kick\u241Fdrum"), new StateVarsGain(-12.5f), new StateVarsBlock(new byte[] { 1, 2, 3 }));
            var to = new TestObject(dm, 2, new StateVarsString(""), new StateVarsGain(0), new StateVarsBlock(new byte[0]));
            // Each variable links to the same index on the target and then pushes its current
            // value across with NotifySubscriber.
            for (ushort sv = 0; sv < 3; sv++)
            {
                Link(dm, 1, sv, 2, sv);
                from.Svs[sv].NotifySubscriber();
            }

            Assert.Equal("Kick\u241Fdrum", ((StateVarsString)to.Svs[0]).Data);
            Assert.Equal(-12.5f, ((StateVarsGain)to.Svs[1]).Data);
            Assert.Equal(new byte[] { 1, 2, 3 }, ((StateVarsBlock)to.Svs[2]).Data);
        }
    }
}
