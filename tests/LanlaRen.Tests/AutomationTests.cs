/*
 * Checks how the automation objects store and recall cues and how they take in engine values, in
 * two setups. Linked starts an AudioRackServer on a port the OS picks and links a RecordingSurface
 * to it through ClientThread, so values make a real round trip over the socket. CaptureSurface
 * keeps each message bound for another server instead of sending it, and Levels and Switches read
 * what a recall sent, by engine line. Store writes a cue to a new file in the test's temporary
 * folder and returns the path that RecallCue is then given.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AudioRack;
using Galritra;
using Galritra.Data;
using Galritra.Messages;
using Galritra.Objects;
using GalritraDataLib;
using Syvotro_CentreSurface;
using Xunit;

namespace LanlaRen.Tests
{
    /// <summary>Cues stored and recalled, and engine values decoded, by the automation objects.</summary>
    public class AutomationTests : IDisposable
    {
        private const StaticCueData.CueSaveType Current = StaticCueData.CueSaveType.CurrentCue;
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, and Dispose
        /// deletes it with all the cue files written into it.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Engine replies arrive on the link's threads, so the tests poll; a condition still false
        /// after 5 seconds fails the test.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            Assert.True(SpinWait.SpinUntil(condition, 5000));
        }

        /// <summary>
        /// Gives the 4-byte little-endian form that float values take in a DataBlock, so they can
        /// be compared with what the engine holds; -6.5f becomes the block Assert.Equal checks at
        /// the end of the first test.
        /// </summary>
        private static byte[] Float(float value)
        {
            var block = new byte[4];
            BinaryPrimitives.WriteSingleLittleEndian(block, value);
            return block;
        }

        /// <summary>A surface whose messages to the engine are kept, not sent.</summary>
        private class CaptureSurface : RecordingSurface
        {
            public readonly List<DataMsg> Sent = new List<DataMsg>();

            /// <summary>
            /// Messages for the surface's own server still go through the base so local handling
            /// goes on; all others are kept, in send order, and reported as sent with 0.
            /// </summary>
            public override int DmSendMessage(Message mess)
            {
                if (mess.DestServerID == DeviceServerID)
                {
                    return base.DmSendMessage(mess);
                }
                Sent.Add((DataMsg)mess);
                return 0;
            }

            /// <summary>
            /// Reads the first four bytes of each kept message for that engine line as a
            /// little-endian float, in send order; the array is empty when nothing went to the
            /// line.
            /// </summary>
            public float[] Levels(ushort line)
            {
                return Sent.Where(m => m.SvParamID == line).Select(m => BinaryPrimitives.ReadSingleLittleEndian(m.DataBlock)).ToArray();
            }

            public byte[] Switches(ushort line)
            {
                return Sent.Where(m => m.SvParamID == line).Select(m => m.DataBlock[0]).ToArray();
            }
        }

        /// <summary>
        /// Port 0 lets the OS choose a free port, which engine.Port reads back for the client; the
        /// test goes on only after the surface's Starts count reaches 1.
        /// </summary>
        private static (AudioRackServer engine, RecordingSurface dm, ClientThread link) Linked()
        {
            var engine = new AudioRackServer(0);
            engine.Start();
            var dm = new RecordingSurface();
            var link = new ClientThread(dm, "127.0.0.1", engine.Port);
            WaitFor(() => dm.Starts == 1);
            return (engine, dm, link);
        }

        /// <summary>
        /// Each call gets a new GUID file name, so several cues in one test never overwrite each
        /// other. The thread-local cue master's location is set first, then the object stores, then
        /// the named section is saved.
        /// </summary>
        private string Store(Action store, string section)
        {
            string cue = Path.Combine(folder, Guid.NewGuid() + ".xml");
            AutomationSurfaceObject.GetThreadLocalCueMaster(Current).SyvoTro.CurrentCueLocation = cue;
            store();
            AutomationSurfaceObject.GetThreadLocalCueMaster(Current).SyvoTro.SaveSyvotro(section);
            return cue;
        }

        [Fact]
        public void AStoredCueIsRecalledToTheEngine()
        {
            var (engine, dm, link) = Linked();
            // AudioRackServer sends its updates to the surface handle named in the subscription,
            // so the object needs handle 1 and a map entry for the replies to reach it.
            var vca = new AutoVcaGroupObj(dm, 0) { Handle = 1 };
            dm.ObjectHandleMap.Add(vca.Handle, vca);
            // The engine subscribes each link in the bulk message and at once dumps any value it
            // already holds.
            dm.DmSendMessage(vca.ActivateAssignments(0, new BulkAudioSubscriptionMsg()));
            var name = (AutoStateVarsString)vca.getAutoSV(0);
            var members = (AutoStateVarsBlock)vca.getAutoSV(1);
            var fader = (AutoStateVarsGain)vca.getAutoSV(2);
            var mute = (AutoStateVarsSwitch)vca.getAutoSV(3);
            // Sets all four outgoing values and notifies, then waits until the engine's updates
            // have come back as DataFromAudio, so the engine holds exactly these values before the
            // next step.
            void Write(string n, byte[] m, float f, byte s)
            {
                name.DataToAudio = n;
                members.DataToAudio = m;
                fader.DataToAudio = f;
                mute.DataToAudio = s;
                foreach (AutoStateVars sv in new AutoStateVars[] { name, members, fader, mute })
                {
                    sv.NotifySubscriber(true, 0);
                }
                WaitFor(() => name.DataFromAudio == n && members.DataFromAudio?.SequenceEqual(m) == true && fader.DataFromAudio == f
                    && mute.DataFromAudio == s);
            }

            Write("Drums", new byte[] { 1, 5, 0xFF }, -6.5f, 1);
            // The cue holds "Drums", the three members, -6.5 and mute 1; the second Write then
            // changes every value, so only the recall can bring them back.
            string cue = Store(() => vca.StoreCue(Current), BaseObject.AutoVcaGroup[0]);
            Write("Other", new byte[] { 2 }, -20f, 0);
            vca.RecallCue(cue, 0);

            string group = BaseObject.AutoVcaGroup[0];
            // The mute was 0 after the second Write, so its return to 1 is the sign the recall
            // reached the engine.
            WaitFor(() => engine.GetValue(group, 3)[0] == 1);
            Assert.Equal("Drums"u8.ToArray(), engine.GetValue(group, 0));
            Assert.Equal(new byte[] { 1, 5, 0xFF }, engine.GetValue(group, 1));
            Assert.Equal(Float(-6.5f), engine.GetValue(group, 2));
            link.Close();
        }

        [Fact]
        public void AnEngineUpdateIsDecodedIntoTheAutomationStateVariable()
        {
            var (engine, dm, link) = Linked();
            var eq = new AutoIpEqObj(dm, 0) { Handle = 1 };
            dm.ObjectHandleMap.Add(eq.Handle, eq);
            dm.DmSendMessage(eq.ActivateAssignments(0, new BulkAudioSubscriptionMsg()));
            var other = new RecordingSurface();
            // A second client writes straight to the engine, which forwards the value to the eq's
            // subscription like any other change.
            var otherLink = new ClientThread(other, "127.0.0.1", engine.Port);
            WaitFor(() => other.Starts == 1);

            other.DmSendMessage(new DataMsg
            {
                MessageType = Message.eMsgType.StateVariableUpdate,
                SourceServerID = other.DeviceServerID,
                DestHandle = engine.Objects[BaseObject.SystemInputChannelNames[0]],
                SvParamID = AutoIpEqObj.ChannelLinkData[(int)StateVariableAuto.StateVariableAutoIDs.AutoIpEqIds.HPF_Freq, 0],
                DataBlock = Float(120f)
            });

            var hpf = (AutoStateVarsFreq)eq.getAutoSV((ushort)StateVariableAuto.StateVariableAutoIDs.AutoIpEqIds.HPF_Freq);
            WaitFor(() => hpf.DataFromAudio == 120f);
            // The update fills only DataFromAudio; DataToAudio keeps its initial 0.
            Assert.Equal(0f, hpf.DataToAudio);
            otherLink.Close();
            link.Close();
        }

        /// <summary>The input fader (true) and the output fader (false), both on engine lines 592 (level) and 593 (mute).</summary>
        public static TheoryData<bool> Faders
        {
            get { return new TheoryData<bool> { true, false }; }
        }

        /// <summary>
        /// Builds an input or output fader on a CaptureSurface and returns its recall and a store
        /// that saves under that fader's own channel section, so both fader kinds run through the
        /// same theory.
        /// </summary>
        private (CaptureSurface dm, AutomationSurfaceObject fader, Action<string, ulong> recall, Func<string> store) Fader(bool input)
        {
            var dm = new CaptureSurface();
            AutomationSurfaceObject fader;
            Action<string, ulong> recall;
            Action store;
            string section;
            if (input)
            {
                var f = new AutoInputFaderObj(dm, 0);
                fader = f;
                recall = f.RecallCue;
                store = () => f.StoreCue(Current);
                section = BaseObject.SystemInputChannelNames[0];
            }
            else
            {
                var f = new AutoOutputFaderObj(dm, 0);
                fader = f;
                recall = f.RecallCue;
                store = () => f.StoreCue(Current);
                section = BaseObject.getSystemOutputChannelNames(0);
            }
            fader.getAutoSV(0).SubscribeTo(592, 7, Message.eServerIDs.BASE_SERVER_ID);
            fader.getAutoSV(1).SubscribeTo(593, 7, Message.eServerIDs.BASE_SERVER_ID);
            return (dm, fader, recall, () => Store(store, section));
        }

        [Fact]
        public void AFaderLinksItsFourStateVariablesToFourConsecutiveEngineLines()
        {
            var (engine, dm, link) = Linked();
            // Only the links the call puts in the bulk message are checked; the engine just has to
            // be linked.
            var links = new AutoOutputFaderObj(dm, 0).ActivateAssignments(0, new BulkAudioSubscriptionMsg()).Links;

            Assert.Equal(new[] { "592>0", "593>1", "594>2", "595>3" }, links.Select(l => l.AudioSvId + ">" + l.SurfaceSvId));
            link.Close();
        }

        [Theory]
        [MemberData(nameof(Faders))]
        public void AFaderRecallsLevelAndMuteTogetherWithinTheScopeAndItsSafes(bool input)
        {
            var (dm, fader, recall, store) = Fader(input);
            var level = (AutoStateVarsGain)fader.getAutoSV(0);
            level.DataFromAudio = -12.5f;
            string cue = store();

            // Scope 3 sends both: the stored -12.5 goes out as -10012.5, and the mute, never set,
            // as 0.
            recall(cue, 3);
            Assert.Equal(new[] { -10012.5f }, dm.Levels(592));
            Assert.Equal(new byte[] { 0 }, dm.Switches(593));

            dm.Sent.Clear();
            // Scope 0 sends the level alone, scope 2 the mute alone.
            recall(cue, 0);
            Assert.Equal(new[] { -10012.5f }, dm.Levels(592));
            Assert.Empty(dm.Switches(593));

            dm.Sent.Clear();
            recall(cue, 2);
            Assert.Empty(dm.Levels(592));
            Assert.Equal(new byte[] { 0 }, dm.Switches(593));

            dm.Sent.Clear();
            level.DataFromAudio = -20f;
            fader.FilterMask = 0x8;
            recall(cue, 3);
            Assert.Equal(new[] { -20f }, dm.Levels(592));
        }

        [Fact]
        public void TheInputFaderRecallsNothingStaleFromAnEarlierOrAHalfCue()
        {
            var (dm, fader, recall, store) = Fader(true);
            var level = (AutoStateVarsGain)fader.getAutoSV(0);
            var mute = (AutoStateVarsSwitch)fader.getAutoSV(1);
            // Three cues: muteOnly lacks the level, full holds -3 with mute 1, and levelOnly holds
            // -9 without the mute.
            level.SaveInCueFile = false;
            string muteOnly = store();
            level.SaveInCueFile = true;
            level.DataFromAudio = -3f;
            mute.DataFromAudio = 1;
            string full = store();
            mute.SaveInCueFile = false;
            level.DataFromAudio = -9f;
            string levelOnly = store();
            mute.SaveInCueFile = true;

            // The first recall of the half cue sends nothing at all, so after the full recall each
            // line holds only that cue's value.
            recall(muteOnly, 3);
            recall(full, 3);
            Assert.Equal(new[] { -3f }, dm.Levels(592));
            Assert.Equal(new byte[] { 1 }, dm.Switches(593));

            dm.Sent.Clear();
            recall(levelOnly, 3);
            // A cue that lacks the mute sends nothing, not even its saved level.
            Assert.Empty(dm.Sent);
        }

        [Fact]
        public void ARecallSendsOnlyWhatItsScopeNames()
        {
            var dm = new CaptureSurface();
            var eq = new AutoOpEqObj(dm, 0);
            var hpf = (AutoStateVarsFreq)eq.getAutoSV((ushort)StateVariableAuto.StateVariableAutoIDs.AutoOpEqIds.HPF_Freq);
            hpf.SubscribeTo(2, 7, Message.eServerIDs.BASE_SERVER_ID);
            hpf.DataFromAudio = 80f;
            string cue = Store(() => eq.StoreCue(Current), BaseObject.getSystemOutputChannelNames(0));

            eq.RecallCue(cue, 2);
            Assert.Empty(dm.Sent);
            eq.FilterMask = 1;
            eq.RecallCue(cue, 2);
            Assert.Equal(new[] { 80f }, dm.Levels(2));
        }

        [Fact]
        public void TheCueValidationFailsWhileACueFileBesideTheCurrentCueIsBroken()
        {
            // EcoProp.CurrentCueLocation is set through the type, so it outlives this test; the
            // finally puts back the old value even when an assert fails.
            string before = EcoProp.CurrentCueLocation;
            try
            {
                EcoProp.CurrentCueLocation = Path.Combine(folder, "current.xml");
                File.WriteAllText(Path.Combine(folder, "a.xml"), "<Cue></Cue>");
                // Validation covers the other xml files in the folder of the current cue, so
                // adding the unclosed b.xml makes it fail although a.xml is well formed.
                Assert.True(CueMaster.XmlValidateAll());
                File.WriteAllText(Path.Combine(folder, "b.xml"), "<Cue><Channel></Cue>");
                Assert.False(CueMaster.XmlValidateAll());
            }
            finally
            {
                EcoProp.CurrentCueLocation = before;
            }
        }
    }
}
