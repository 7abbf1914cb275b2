using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using AudioRack;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;
using GalritraDataLib;
using Xunit;
using static Galritra.Objects.StateVariablesIds.StateVariableIDs;

namespace LanlaRen.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void AClientRecordTheBridgeWritesUnderItsNameReachesTheEngineThroughTheDevicesBridgeClientData()
        {
            var engine = new AudioRackServer(0);
            engine.Start();
            var dm = new RecordingSurface();
            var link = new ClientThread(dm, "127.0.0.1", engine.Port);
            Assert.True(SpinWait.SpinUntil(() => dm.Starts == 1, 5000));

            // The device registers its bridge-client state variable and links it to the engine's 412
            // (SamSurfaceDm.InitMisc, CreateAssignmentSetForBridgeClientData).
            SvMapCentre svMap = SvMapCentre.Create();
            svMap.Add(SamSurfaceDeviceIDs.BridgeClientData, new StateVarsString("") { Parent = dm });
            svMap[SamSurfaceDeviceIDs.BridgeClientData].SubscribeTo(412, dm.GetAudioHandle(Globals.STR_AudioRackName),
                Message.eServerIDs.BASE_SERVER_ID);

            // The bridge writes a client's record as AudioSocketThreads does.
            const string record = "uuid\u241fiPad\u241fIPAD\u241fPending\u241f127.0.0.1";
            svMap.TryGetValue(SamSurfaceDeviceIDs.cdc8s, out StateVars clients);
            ((StateVarsString)clients).Data = record;
            clients.NotifySubscriber();

            Assert.True(SpinWait.SpinUntil(() => engine.GetValue(Globals.STR_AudioRackName, 412) is byte[] value
                && Encoding.UTF8.GetString(value) == record, 5000));
            link.Close();
        }

        [Fact]
        public void TheSettingsComeFromTheFileShippedWithTheProgramAndSaveWritesThemBack()
        {
            string file = Path.Combine(System.AppContext.BaseDirectory, "EcoProp.xml");
            string shipped = EcoProp.ProcessName;
            Assert.Equal("LanlaRen", shipped);
            Assert.Equal("RecallSafeSettings.xml", EcoProp.GalritraRecallSafeSettingFile);
            try
            {
                EcoProp.ProcessName = "Left";
                EcoProp.Save();
                Assert.Equal("Left", (string)XElement.Load(file).Element(nameof(EcoProp.ProcessName)));
            }
            finally
            {
                EcoProp.ProcessName = shipped;
                EcoProp.Save();
            }
        }
    }
}
