/*
 * Tests TCPServerClientManager on a real loopback socket pair and its static helpers. Connect
 * accepts one client on a port the OS picks, wraps the accepted socket and records the address
 * carried by each Disconnected event. The tests check what reaches the client's stream, that a
 * leaving client is reported exactly once however the connection ends, that a command survives the
 * builder's XML round trip, and how incoming text is cut into commands.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace LanlaRen.Tests
{
    /// <summary>A bridge client's connection over 127.0.0.1.</summary>
    public class ClientManagerTests
    {
        /// <summary>
        /// The Ü takes two bytes in UTF-8, so byte counts on the stream differ from character
        /// counts.
        /// </summary>
        private const string SetPar = "<CMD value=\"SETPAR\"><MODULE type=\"CHAN\" index=\"3\"><SECTION type=\"CONTROL\" index=\"0\">"
            + "<UNIT type=\"NAME\" index=\"0\"><PARAM type=\"NAME\">Vox Ü</PARAM></UNIT></SECTION></MODULE></CMD>";

        private static void WaitFor(System.Func<bool> condition)
        {
            Assert.True(SpinWait.SpinUntil(condition, 5000));
        }

        /// <summary>
        /// A client connected to the bridge over 127.0.0.1, the manager made for it, and the
        /// addresses its Disconnected events carried, read when raised as the bridge reads them.
        /// </summary>
        private static (TcpClient, TCPServerClientManager, List<IPAddress>) Connect()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // A read that gets no data fails after 5 seconds instead of hanging the test.
            var client = new TcpClient { ReceiveTimeout = 5000 };
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            var manager = new TCPServerClientManager(listener.AcceptSocket());
            listener.Stop();
            var left = new List<IPAddress>();
            // The handler may run on another thread while the test reads the list, so both sides
            // lock it.
            manager.Disconnected += (sender, e) => { lock (left) left.Add(e.IP); };
            return (client, manager, left);
        }

        [Fact]
        public void WritesWhatTheBridgeSendsAndReportsTheClientLeavingOnce()
        {
            var (client, manager, left) = Connect();

            manager.SendCommand(new Command(CommandType.Message, IPAddress.Broadcast, SetPar));
            manager.SendCommand(new Command(CommandType.ClientLogOffInform, IPAddress.Broadcast));
            manager.SendCommand(new Command(CommandType.Message, IPAddress.Broadcast, SetPar));
            // Only the two Message commands reach the stream, back to back with no separator; the
            // log-off inform writes nothing.
            byte[] expected = Encoding.UTF8.GetBytes(SetPar + SetPar);
            var got = new byte[expected.Length];
            // A single Read may return fewer bytes than asked, so reading goes on until all bytes
            // have come.
            for (int read = 0; read < got.Length;)
            {
                read += client.GetStream().Read(got, read, got.Length - read);
            }
            Assert.Equal(expected, got);

            client.Close();
            WaitFor(() => left.Count == 1);
            Assert.Equal(IPAddress.Loopback, left[0]);
            // Disconnect still returns true after the client has gone, and a later send raises no
            // second event.
            Assert.True(manager.Disconnect());
            manager.SendCommand(new Command(CommandType.Message, IPAddress.Broadcast, SetPar));
            Assert.Single(left);
        }

        [Fact]
        public void TheBridgeDisconnectingAClientEndsItsConnectionAndReportsItOnceByItsAddress()
        {
            var (client, manager, left) = Connect();

            Assert.True(manager.Disconnect());
            // A read of 0 bytes means the manager closed its side of the connection.
            Assert.Equal(0, client.GetStream().Read(new byte[1], 0, 1));
            WaitFor(() => left.Count == 1);
            Assert.Equal(IPAddress.Loopback, left[0]);
            Assert.True(manager.Disconnect());
            Assert.Single(left);
        }

        [Fact]
        public void ACommandIsReadBackAsItsBuilderWroteItMarkupInItsValueIncluded()
        {
            var command = new CommandMSG("SETPAR", IPAddress.Loopback);
            var sent = new GMDef { _cmdType = "SETPAR", _ModuleType = "CHAN", _ModuleValue = "3", _DataType = "CONTROL", _DataIndex = "0",
                _subType = "NAME", _subDIndex = "1" };
            sent._Desc.Add(new DESC("NAME", "Vox & <Gtr>", "0"));
            // The nine fields come back unchanged, the value with & and < included, so markup in a
            // value survives writing and parsing.
            GMDef read = command.MakeGMDefFromXML("<GM>" + command.MakeXMLFromGMDef(sent, false) + "</GM>");

            Assert.Equal(new[] { "SETPAR", "CHAN", "3", "CONTROL", "0", "NAME", "1", "NAME", "Vox & <Gtr>" }, new[] { read._cmdType,
                read._ModuleType, read._ModuleValue, read._DataType, read._DataIndex, read._subType, read._subDIndex,
                read._Desc[0].DESCType, read._Desc[0].DescValue });
        }

        [Fact]
        public void CommandsAreCutAtTheirEndTagHoweverTheReadsSplitThem()
        {
            const string GetPar = "<CMD value=\"GETPAR\"><MODULE type=\"CUE\" index=\"0\"><DATA type=\"SCENE\" index=\"0\"><DESC type=\"INDEX\"></DESC></DATA></MODULE></CMD>";
            // Holds a whole GETPAR ending in CR LF, a whole SETPAR ending in NUL, and the first 20
            // characters of another SETPAR.
            var received = new StringBuilder(GetPar + "\r\n" + SetPar + "\0" + SetPar.Substring(0, 20));

            Assert.Equal(new[] { GetPar, SetPar }, TCPServerClientManager.TakeCommands(received));
            // Everything but the last 3 characters leaves the end tag unfinished, so no command is
            // taken and the text stays in the buffer.
            received.Append(SetPar.Substring(20, SetPar.Length - 23));
            Assert.Empty(TCPServerClientManager.TakeCommands(received));
            received.Append(SetPar.Substring(SetPar.Length - 3));
            // The last characters complete the end tag; the command is taken and the buffer is
            // left empty.
            Assert.Equal(new[] { SetPar }, TCPServerClientManager.TakeCommands(received));
            Assert.Equal(0, received.Length);
        }
    }
}
