using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace LanlaRen
{
    /// <summary>
    /// One bridge client's TCP connection, or, while this console mirrors another one, the
    /// connection to that console. It reads the peer's XML commands, hands each to the command
    /// parser and sends the parser's reply back through CommandReceived; SendCommand writes the
    /// bridge's messages to the peer as they are.
    /// </summary>
    public class TCPServerClientManager
    {
        /// <summary>
        /// Each command is one CMD element, and CMD never nests, so a command ends at its closing
        /// tag. The stream carries no other framing.
        /// </summary>
        private const string STR_EndOfCommand = "</CMD>";
        private const int BufferSize = 8192;
        /// <summary>
        /// The reader waits this long for data before it checks again whether Disconnect was
        /// called.
        /// </summary>
        private const int PollMicroseconds = 500000;
        private static readonly char[] CommandPadding = { '\0', ' ', '\t', '\r', '\n' };

        private readonly Socket socket;
        private readonly object sendLock = new object();
        private volatile bool closed;
        private MainWindow mainWindow;
        private bool mirrorLink;

        public event CommandReceivedEventHandler CommandReceived;
        public event DisconnectedEventHandler Disconnected;

        /// <summary>
        /// Takes a connected socket and starts reading from it. The peer's address is kept here,
        /// because a closed socket no longer knows it.
        /// </summary>
        public TCPServerClientManager(Socket clientSocket)
        {
            socket = clientSocket;
            IPEndPoint remote = (IPEndPoint)socket.RemoteEndPoint;
            IP = remote.Address;
            Port = remote.Port;
            ClientName = IP.ToString();
            new Thread(ReadCommands) { IsBackground = true, Name = "Bridge Client " + ClientName }.Start();
        }

        public IPAddress IP { get; }

        public int Port { get; }

        public string ClientName { get; }

        /// <summary>
        /// The bridge accepts no clients while it mirrors another console, so a connection that
        /// joins then is the link to that console.
        /// </summary>
        public void SetMainWindow(MainWindow window)
        {
            mainWindow = window;
            mirrorLink = MainWindow.SocketClientThread.mirrorconnection;
        }

        /// <summary>
        /// Writes the command's XML to the peer. Nothing is written once the connection is closed.
        /// </summary>
        public void SendCommand(Command cmd)
        {
            byte[] data = Encoding.UTF8.GetBytes(cmd.MetaData);
            lock (sendLock)
            {
                if (closed)
                {
                    return;
                }
                try
                {
                    socket.Send(data);
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    Logger.Write(string.Format("Command to {0} not sent: {1}", IP, ex.Message), ClassSettings.Default.ProcessName);
                }
            }
        }

        /// <summary>
        /// Shuts the connection down and returns true, also when it was already closed. The reader
        /// then raises Disconnected on its own thread, so a caller that is walking the client list
        /// does not see the list change under it.
        /// </summary>
        public bool Disconnect()
        {
            lock (sendLock)
            {
                if (!closed)
                {
                    closed = true;
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                    {
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Takes every complete command out of the text received so far, without the padding
        /// around it, and leaves the start of an unfinished one for the next read.
        /// </summary>
        public static List<string> TakeCommands(StringBuilder received)
        {
            List<string> commands = new List<string>();
            string text = received.ToString();
            int start = 0;
            int end;
            while ((end = text.IndexOf(STR_EndOfCommand, start, StringComparison.Ordinal)) != -1)
            {
                end += STR_EndOfCommand.Length;
                commands.Add(text.Substring(start, end - start).Trim(CommandPadding));
                start = end;
            }
            received.Remove(0, start);
            return commands;
        }

        private void ReadCommands()
        {
            byte[] buffer = new byte[BufferSize];
            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(BufferSize)];
            // The decoder keeps a character whose bytes are split between two reads.
            Decoder decoder = Encoding.UTF8.GetDecoder();
            StringBuilder received = new StringBuilder();
            try
            {
                while (!closed)
                {
                    if (!socket.Poll(PollMicroseconds, SelectMode.SelectRead))
                    {
                        continue;
                    }
                    int count = socket.Receive(buffer);
                    if (count == 0)
                    {
                        break;
                    }
                    received.Append(chars, 0, decoder.GetChars(buffer, 0, count, chars, 0));
                    foreach (string command in TakeCommands(received))
                    {
                        Execute(command);
                    }
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
            }
            EndConnection();
        }

        /// <summary>
        /// Runs one command through the parser and sends a reply that the parser asks for back to
        /// this peer. A command the parser cannot take is logged and the connection stays up.
        /// </summary>
        private void Execute(string command)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(command);
                XmlNode cmdNode = xmlDoc.SelectSingleNode("CMD");
                if (cmdNode == null)
                {
                    return;
                }
                string module = cmdNode.SelectSingleNode("MODULE")?.Attributes?.GetNamedItem("type")?.Value;
                bool cue = module == "AM-CTRL" || module == "CUE";
                // The mirrored console's cues are applied only when the operator allows it in the
                // mirroring dialogue.
                if (mirrorLink && cue && !mainWindow.AllowCueMirroring)
                {
                    return;
                }
                GMDef reply = mainWindow.Parser.ExecuteCommand(IP.ToString(), cmdNode);
                if (reply != null && reply.SendReply)
                {
                    string xml = new CommandMSG(reply._cmdType, IP).MakeXMLFromGMDef(reply, cue);
                    CommandReceived?.Invoke(this, new CommandEventArgs(new Command(CommandType.Message, IP, xml)));
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Command from {0} not executed: {1} {2}", IP, command, ex), ClassSettings.Default.ProcessName);
            }
        }

        /// <summary>
        /// Raises Disconnected once, while the socket still knows its peer, then closes it. A
        /// socket that its other owner has already closed (the bridge closes the mirror link as its
        /// own socket) would report the broadcast address, which the bridge takes as "every
        /// client", so no event is raised for it.
        /// </summary>
        private void EndConnection()
        {
            lock (sendLock)
            {
                closed = true;
            }
            ClientEventArgs args = new ClientEventArgs(socket);
            if (args.IP.Equals(IP))
            {
                Disconnected?.Invoke(this, args);
            }
            socket.Close();
            if (mirrorLink)
            {
                EndMirroring();
            }
        }

        private void EndMirroring()
        {
            mainWindow.MirrorLinkClosed();
        }
    }
}
