/*
 * Bridges discovery and connections between devices on the local network. A UDP thread listens for
 * XML DISCOVERY packets, publishes each peer's state into the cdc8s state variable as
 * separator-joined strings, and either replies over UDP or opens a TCP link back. A
 * BackgroundWorker accepts TCP connections on port 8000 and wraps each socket in a
 * TCPServerClientManager held in the clients list, and commands from one client are relayed to the
 * others or to a single target. Go must run first: Init resolves the server address before either
 * thread starts. Setting mirrorconnection suspends the two-second discovery broadcast and ends the
 * accept loop once Accept returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Threading;
using Galritra.Objects;
using StateVariablesIds = Galritra.Objects.StateVariablesIds;
using CDC_Globals;
using SharedResources;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Xml.Linq;
using System.Windows;

namespace LanlaRen
{
    /// <summary>
    /// Represents a List of TCPClientManager and methods to manage this list
    /// </summary>
    public class AudioSocketThreads
    {
        /// <summary>
        /// Set through SetMainRef. It is handed to every accepted client manager and shows the
        /// mirroring dialogue, so it has to be set before clients connect.
        /// </summary>
        public MainWindow hMainWindow;

        /// <summary>
        /// Runs UDPListenClient, which blocks on Receive for the life of the program.
        /// </summary>
        private Thread UDPListenThread;
        /// <summary>
        /// Runs TCPListen, which only starts bwListener and returns, so this thread ends almost at
        /// once.
        /// </summary>
        private Thread TCPListenThread;
        private Socket ListenerSocket;
        private IPEndPoint ipep;

        /// <summary>
        /// Replaced by a new empty list on each TCPListen call, so it is null until the first call.
        /// Writers guard it with lock(this).
        /// </summary>
        private List<TCPServerClientManager> clients;
        /// <summary>
        /// Runs StartToListen. DisconnectServer and the accepted-connection path cancel and dispose
        /// it.
        /// </summary>
        private BackgroundWorker bwListener;
        /// <summary>
        /// Holds either the listening socket made by StartToListen or an outgoing connection made
        /// when a CDC8 accepts. Whichever is current is what DisconnectServer closes.
        /// </summary>
        private Socket listenerSocket;

        /// <summary>
        /// Overwritten by every NAME descriptor received from any peer, and reused in later state
        /// strings and disconnect notices. It holds the most recent name seen, not a per-peer name.
        /// </summary>
        string ClientDisplayName = "No client name received.";
        /// <summary>
        /// When true, SearchTimer_Tick sends no discovery and StartToListen stops accepting.
        /// ReceiveBCDFromMW and MirrorConnection set it.
        /// </summary>
        public bool mirrorconnection = false;
        /// <summary>
        /// Module type of the last accepted discovery packet, shared by later notices in the same
        /// way as ClientDisplayName.
        /// </summary>
        string ClientType = "";

        /// <summary>
        /// One UDP socket used for every outgoing UDP message in sendMsgToClient. Init creates it.
        /// </summary>
        private Socket sock;
        /// <summary>
        /// Filled by getServerInfo from the interface named in the registry. It stays null if no
        /// interface matches.
        /// </summary>
        private IPAddress serverIP;
        private String serverIPStr;
        /// <summary>
        /// Colon-joined two-digit hex bytes of the interface's physical address, for example bytes
        /// 0x00,0x1A give "00:1A".
        /// </summary>
        private String serverMAC;
        /// <summary>
        /// Set to 8000 in TCPListen and used both for listening and for binding the outgoing
        /// connection.
        /// </summary>
        private int serverPort;

        private UdpClient receivingUdpClient;
        /// <summary>
        /// Addresses of peers that announced module type IPAD. BroadCastCommand sends these clients
        /// the original AM-CTRL name messages instead of the CUE NAMES rewrite.
        /// </summary>
        public List<IPAddress> iPadIPs = new List<IPAddress>();

        /// <summary>
        /// Any TCP connection from an address in this list is closed at once in
        /// CreateNewClientManager.
        /// </summary>
        private List<IPAddress> RejectIPs = new List<IPAddress>();
        public bool seeking = true;
        public List<String> listofips = new List<string>();
        private List<String> cdc8Names = new List<String>();
        /// <summary>
        /// Addresses of known CDC8 peers. Compared with activecdc8s on each timer tick.
        /// </summary>
        private List<string> cdc8s = new List<string>();
        /// <summary>
        /// CDC8 addresses seen since the last tick. A peer in cdc8s but not here when the tick
        /// fires is reported as DISCONNECT-CDC8, so one silent two-second interval is enough to
        /// drop it.
        /// </summary>
        private List<string> activecdc8s = new List<string>();

        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher of the thread that constructed it, which here
        /// is the thread that created this object, not the UDP thread that starts it.
        /// </summary>
        DispatcherTimer SearchTimer = new DispatcherTimer();

        public void Init()
        {
            // Must come first: the server address and MAC it fills are needed by the TCP bind, the
            // connect string and the replies.
            getServerInfo();

            ListenerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            ipep = new IPEndPoint(IPAddress.Any, Int32.Parse(SamSurfaceDm.UDPportNo));

            // Created only here, so sendMsgToClient cannot send UDP before Init has run.
            sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        }
        public int GetClientCount()
        {
            // Counts the list made by the last TCPListen call. It reads without the lock.
            return clients.Count();
        }
        public void MirrorConnection(Boolean Status)
        {
            mirrorconnection = Status;
        }
        public void Go()
        {
            // Init runs on the calling thread before either worker starts, so both see the
            // resolved serverIP.
            Init();
            UDPListenThread = new Thread(new ThreadStart(UDPListenClient));
            if (UDPListenThread != null) UDPListenThread.Start();
            TCPListenThread = new Thread(new ThreadStart(TCPListen));
            if (TCPListenThread != null) TCPListenThread.Start();
        }
        public void SetMainRef(MainWindow hRef)
        {
            hMainWindow = hRef;
        }

        public string GetLocalMachineName()
        {
            return SamSurfaceDm.DM.MyMainWindows.GetLocalMachineName();
        }

        /// <summary>
        /// Each call adds one Tick handler and StopSearchTimer removes one. Two Starts without a
        /// Stop run the tick twice per interval.
        /// </summary>
        public void StartSearchTimer()
        {
            SearchTimer.Interval = TimeSpan.FromSeconds(2);
            SearchTimer.Tick += new EventHandler(SearchTimer_Tick);
            SearchTimer.Start();
        }
        public void StopSearchTimer()
        {
            SearchTimer.Stop();
            SearchTimer.Tick -= new EventHandler(SearchTimer_Tick);
        }
        /// <summary>
        /// Send a DISCOVERY broadcast
        /// </summary>
        private void SearchTimer_Tick(object sender, EventArgs e)
        {
            // Mirror mode suspends both the stale-peer sweep and the discovery broadcast.
            if (mirrorconnection == false)
            {
                lock (cdc8s)
                {
                    // Iterates a copy because entries are removed from cdc8s inside the loop.
                    foreach (string clientIP in cdc8s.ToList())
                    {
                        if (!activecdc8s.Contains(clientIP))
                        {
                            cdc8s.Remove(clientIP);

                            StateVars CDC8TList;

                            SamSurfaceDm.DM.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.cdc8s, out CDC8TList);
                            ((StateVarsString)CDC8TList).Data = "MAC" + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "DISCONNECT-CDC8" + '\u241f' + clientIP;
                            CDC8TList.NotifySubscriber();
                        }
                    }
                    // Cleared so every peer must be heard again within the next interval to stay
                    // listed.
                    activecdc8s.Clear();
                }

                CommandMSG discMsg = new CommandMSG("DISCOVERY", GetSubnetAddress());
                discMsg.UDP = true;
                discMsg.Port = SamSurfaceDm.UDPportNo;
                discMsg.MetaData = GetConnectString();
                // sendMsgToClient sends a UDP message once with SendTo and does not read
                // RepeatMsg, Delay or TimeToLive.
                discMsg.RepeatMsg = "1";
                discMsg.TimeToLive = "1";

                // The broadcast option is set on each tick before the send, because the target can
                // be a broadcast address.
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);
                sendMsgToClient(discMsg);
            }
        }
        /// <summary>
        /// Start to listening for UDP broadcasts
        /// </summary>
        public void UDPListenClient()
        {
            try
            {
                // Receive overwrites this with the sender's address and port. The PERMISSION and
                // accepted-mirror paths use that address.
                IPEndPoint RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
                
                // One command object is reused for every direct reply. Each field it needs is
                // overwritten just before the send.
                CommandMSG responseCmd = new CommandMSG("DISCOVERY", IPAddress.Parse("192.168.1.255"));

                Logger.Write("Bridge Server Loading...");

                // Appears SampleManager didn't load before we enter while loop
                // This will cause CDC-8 to not recieve response messages
                while (!SamSurfaceDm.DM.loaded)
                {
                    Thread.Sleep(1000);
                }
                Logger.Write("Bridge Server running...");

                // The timer only starts after the data model reports loaded, so no discovery goes
                // out before then.
                StartSearchTimer();
                // Binds the listening port. If the port is already in use, the SocketException
                // ends this thread through the outer catch.
                receivingUdpClient = new UdpClient(Int32.Parse(SamSurfaceDm.UDPportNo));
                while (true)
                {
                    // Blocks until a datagram arrives. The ASCII decoding turns any byte above 127
                    // into '?'.
                    string message = Encoding.ASCII.GetString(receivingUdpClient.Receive(ref RemoteIpEndPoint));

                    if (message == null)
                    { }
                    else
                    {
                        Logger.Write("UDP BROADCAST RECEIVED on " + SamSurfaceDm.UDPportNo);
                        Logger.Write(MainWindow.FormatXml(message) ?? "");
                        // Datagrams without a closing CMD tag are ignored.
                        if (message.IndexOf("/CMD") == -1)
                            continue;
                        // Keeps the text through "/CMD" plus one more character, dropping trailing
                        // bytes. For "<CMD>x</CMD>junk", IndexOf gives 7, so 12 characters
                        // "<CMD>x</CMD>" remain. Math.Min covers a packet that ends right after
                        // "/CMD".
                        message = message.Substring(0, Math.Min(message.Length, message.IndexOf("/CMD") + 5));
                        message.Trim();
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, DTDs and external references in received XML are not
                        // fetched.
                        xmlDoc.XmlResolver = null;
                        try
                        {
                            xmlDoc.LoadXml(message);
                        }
                        catch (XmlException)
                        {
                            // Malformed XML is dropped and the loop waits for the next packet.
                            continue;
                        }
                        XmlNode node = xmlDoc.SelectSingleNode("CMD");
                        if (node != null)
                        {
                            XmlNode moduleNode = node.SelectSingleNode("MODULE");
                            if (moduleNode != null)
                            {
                                // DATA is looked up under CMD's first child element, which is
                                // MODULE in the layout GetConnectString and the reply builders
                                // produce.
                                XmlNode dataNode = node.FirstChild.SelectSingleNode("DATA");
                                if (dataNode == null)
                                    continue;
                                String clientIP = "";
                                String clientUUID = "";
                                String channels = "";
                                String busses = "";
                                String version = "";
                                String permission = "";

                                if (dataNode.SelectNodes("DESC") != null)
                                {
                                    foreach (XmlNode descNode in dataNode.SelectNodes("DESC"))
                                    {
                                        // Descriptors with a missing or unknown type attribute
                                        // match no case and are skipped.
                                        switch (descNode.Attributes.GetNamedItem("type")?.Value)
                                        {
                                            case "IP":
                                                clientIP = descNode.InnerText;
                                                break;

                                            case "NAME":
                                                ClientDisplayName = descNode.InnerText;
                                                break;

                                            case "UUID":
                                                clientUUID = descNode.InnerText;
                                                break;

                                            case "CHANNELS":
                                                // Channel and bus counts are carried in the index
                                                // attribute, not in the element text.
                                                channels = descNode.Attributes.GetNamedItem("index")?.Value;
                                                break;

                                            case "BUSSES":
                                                busses = descNode.Attributes.GetNamedItem("index")?.Value;
                                                break;

                                            case "VERSION":
                                                version = descNode.InnerText;
                                                break;

                                            case "PERMISSION":
                                                permission = descNode.InnerText;
                                                // A permission reply takes its address from the
                                                // datagram's sender. An IP descriptor appearing
                                                // later in the same packet would replace it again.
                                                clientIP = RemoteIpEndPoint.Address.ToString();
                                                break;
                                        }
                                    }

                                    // This instance's own broadcasts carry its own IP, so they are
                                    // skipped here.
                                    if (clientIP == serverIPStr)
                                    {
                                        continue;
                                    }
                                }

                                // Repeats the own-address test for packets without DESC nodes.
                                // Only the four listed module types go further.
                                if (clientIP != serverIPStr &&  
                                    ((moduleNode.Attributes.GetNamedItem("type")?.Value == "IPAD") || (moduleNode.Attributes.GetNamedItem("type")?.Value == "SAM") || (moduleNode.Attributes.GetNamedItem("type")?.Value == "CDC8-MIRROR") || (moduleNode.Attributes.GetNamedItem("type")?.Value == "CDC8")))
                                {
                                    ClientType = moduleNode.Attributes.GetNamedItem("type").Value;
                                    if (ClientType == "IPAD")
                                    {
                                        IPAddress iPadIP;
                                        // Each iPad address is stored once. An unparsable or empty
                                        // IP is ignored.
                                        if (IPAddress.TryParse(clientIP, out iPadIP) && !iPadIPs.Contains(iPadIP))
                                        {
                                            iPadIPs.Add(iPadIP);
                                        }
                                    }
                                    else if (ClientType == "CDC8")
                                    {
                                        // A CDC8 packet with PERMISSION is a reply to this side's
                                        // request, such as those ReceiveBCDFromCCC builds. Plain
                                        // CDC8 announcements skip straight to registration below.
                                        if (permission.Length != 0)
                                        {
                                            StateVars CDC8TList;
                                            SamSurfaceDm.DM.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.cdc8s, out CDC8TList);

                                            // Checks run in order: version, then channel and bus
                                            // counts, then the permission value. For example, a
                                            // local 32 inputs and 16 outputs against a reply of 32
                                            // and 8 gives "MyConfig: 32C16B TheirConfig: 32C8B". A
                                            // reply without CHANNELS leaves channels empty and
                                            // also fails the config check.
                                            if (version != SamSurfaceDm.DM.Version.ToString())
                                            {
                                                ((StateVarsString)CDC8TList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "INCOMPATABLE-VERSION" + '\u241f' + clientIP + '\u241f' + "MyV: " + SamSurfaceDm.DM.Version.ToString() + " TheirV: " + version;
                                                CDC8TList.NotifySubscriber();
                                            }
                                            else if (channels != BaseObject.MaxInputChannels.ToString() || busses != BaseObject.MaxOutputChannels.ToString())
                                            {
                                                ((StateVarsString)CDC8TList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "INCOMPATABLE-CONFIG" + '\u241f' + clientIP + '\u241f' + "MyConfig: " + BaseObject.MaxInputChannels.ToString() + "C" + BaseObject.MaxOutputChannels.ToString() + "B TheirConfig: " + channels + "C" + busses + "B";
                                                CDC8TList.NotifySubscriber();
                                            }
                                            else if (permission == "ACCEPTED")
                                            {
                                                ((StateVarsString)CDC8TList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + permission + '\u241f' + clientIP;
                                                CDC8TList.NotifySubscriber();
                                                // On acceptance this side drops all its TCP clients
                                                // and its listener, then connects out to the
                                                // accepting peer instead of listening.
                                                DisconnectServer();
                                                listenerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                                // The outgoing socket is bound to the same local
                                                // address and port the listener used.
                                                listenerSocket.Bind(new IPEndPoint(serverIP, serverPort));
                                                try
                                                {
                                                    listenerSocket.Connect(RemoteIpEndPoint.Address, 8000);
                                                }
                                                catch
                                                {
                                                    // On a failed connect the worker and socket are torn
                                                    // down, and one retry is made with a fresh socket
                                                    // that is not bound to a local endpoint.
                                                    if (!listenerSocket.Connected)
                                                    {
                                                        bwListener.CancelAsync();
                                                        bwListener.Dispose();
                                                        listenerSocket.Close(0);
                                                        GC.Collect();
                                                    }
                                                    listenerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                                    try
                                                    {
                                                        listenerSocket.Connect(RemoteIpEndPoint.Address, 8000);
                                                    }
                                                    catch (SocketException ex)
                                                    {
                                                        // If the retry also fails, peers are told
                                                        // DISCONNECT-CDC8, mirror mode is cleared, TCP
                                                        // listening restarts, and the loop moves on to the
                                                        // next packet.
                                                        Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
                                                        listenerSocket.Close();
                                                        ((StateVarsString)CDC8TList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "DISCONNECT-CDC8" + '\u241f' + clientIP;
                                                        CDC8TList.NotifySubscriber();
                                                        mirrorconnection = false;
                                                        TCPListen();
                                                        continue;
                                                    }
                                                }
                                                // The outgoing link is managed like an accepted
                                                // client, so its commands pass through
                                                // CommandReceived and BroadCastCommand.
                                                CreateNewClientManager(listenerSocket);
                                                // Sleeps in one-second steps while the socket still
                                                // reports unread bytes.
                                                while (listenerSocket.Available != 0)
                                                {
                                                    System.Threading.Thread.Sleep(1000);
                                                }
                                                Boolean DisplayDialogue = false;
                                                foreach (string CDC8 in cdc8Names)
                                                {
                                                    if (CDC8.Contains(RemoteIpEndPoint.Address.ToString()))
                                                    {
                                                        ClientDisplayName = CDC8.Substring(CDC8.IndexOf('\u241f') + 1);
                                                        // A true result from the dialogue means the user
                                                        // chose to disconnect. The peer is then told, this
                                                        // side's connections are dropped, and listening
                                                        // restarts.
                                                        DisplayDialogue = hMainWindow.ShowMirroringDialogue(ClientDisplayName);
                                                        if (DisplayDialogue)//Disconnect from audio device
                                                        {
                                                            ((StateVarsString)CDC8TList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "DISCONNECT-CDC8" + '\u241f' + clientIP;
                                                            CDC8TList.NotifySubscriber();
                                                            DisconnectServer();
                                                            TCPListen();
                                                        }
                                                    }
                                                }
                                            }
                                            else if (permission == "REJECTED")
                                            {
                                                ((StateVarsString)CDC8TList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + permission + '\u241f' + clientIP;
                                                CDC8TList.NotifySubscriber();
                                            }
                                        }
                                        // Every CDC8 packet, with or without a permission,
                                        // registers the sender under the cdc8s lock shared with
                                        // the timer tick.
                                        lock (cdc8s)
                                        {
                                            // A Pending notice is published only the first time an
                                            // address appears in cdc8s.
                                            if (!cdc8s.Contains(clientIP))//Add new cdc8 to list, notify subscriber
                                            {
                                                cdc8s.Add(clientIP);//Just the IP, we're gonna be querying on IP, not name
                                                if (!cdc8Names.Contains(clientIP + '\u241f' + ClientDisplayName))
                                                {
                                                    cdc8Names.Add(clientIP + '\u241f' + ClientDisplayName);
                                                }
                                                StateVars CDC8TList;
                                                SamSurfaceDm.DM.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.cdc8s, out CDC8TList);
                                                ((StateVarsString)CDC8TList).Data = "MAC" + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "Pending" + '\u241f' + clientIP;
                                                CDC8TList.NotifySubscriber();
                                            }
                                            // Marks the peer as heard in this interval, so the
                                            // next tick keeps it.
                                            if (!activecdc8s.Contains(clientIP))//tracking cdc8s to see if they're still on network
                                            {
                                                activecdc8s.Add(clientIP);
                                            }
                                        }
                                    }
                                    else if (ClientType == "CDC8-MIRROR" && dataNode.Attributes.GetNamedItem("type")?.Value == "REQUEST")
                                    {
                                        StateVars CDC8TList;
                                        SamSurfaceDm.DM.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.cdc8s, out CDC8TList);

                                        ((StateVarsString)CDC8TList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "Pending" + '\u241f' + clientIP;
                                        CDC8TList.NotifySubscriber();
                                    }
                                    // Only non-CDC8 modules without a UUID, IPAD or SAM here, get
                                    // a direct UDP reply with this server's connect string. An
                                    // empty or unparsable IP gets no reply.
                                    if (clientUUID.Length == 0 && !ClientType.Contains("CDC8"))//CDC8 cannot respond directly
                                    {
                                        String returnIP = clientIP.ToString();
                                        IPAddress returnAddress;

                                        if (IPAddress.TryParse(returnIP, out returnAddress))
                                        {
                                            responseCmd.cmdType = "DISCOVERY";
                                            responseCmd.Target = returnAddress;
                                            responseCmd.UDP = true;
                                            responseCmd.SenderIP = serverIP;
                                            responseCmd.Port = SamSurfaceDm.UDPportNo;
                                            responseCmd.MetaData = GetConnectString();
                                            responseCmd.Delay = 5000;
                                            responseCmd.RepeatMsg = "2";
                                            responseCmd.TimeToLive = "1";

                                            sendMsgToClient(responseCmd);

                                        }
                                        message = "";
                                    }
                                    else if (clientUUID.Length != 0 && !ClientType.Contains("CDC8"))
                                    {
                                        StateVars AppTList;
                                        SamSurfaceDm.DM.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.cdc8s, out AppTList);

                                        ((StateVarsString)AppTList).Data = clientUUID + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "Pending" + '\u241f' + clientIP;
                                        AppTList.NotifySubscriber();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (SocketException ex)
            {
                Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
            }
        }
        private IPAddress GetSubnetAddress()
        {
            // Returned whenever the registry value is missing, no interface matches, or an
            // exception is caught below.
            IPAddress subnetAddress = IPAddress.Broadcast;
            string preferredBridgeName = string.Empty;
            try
            {
                using (Microsoft.Win32.RegistryKey CDCinfo = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CDC_Strings.STR_CDC_InfoKey, true))
                {
                    // A missing key or value makes this line throw. The catch below then logs it
                    // and the plain broadcast address is used.
                    preferredBridgeName = CDCinfo.GetValue(BaseObject.STR_CDC_BridgeAddress).ToString();
                }

                if (!string.IsNullOrEmpty(preferredBridgeName))
                {
                    foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                    {
                        // The interface is chosen by its name, compared without regard to case.
                        if (ni.Name.ToLower() == preferredBridgeName?.ToLower())
                        {
                            if (ni.Supports(NetworkInterfaceComponent.IPv4))
                            {
                                IPInterfaceProperties interfaceProperty = ni.GetIPProperties();
                                IPv4InterfaceProperties ipv4Property;
                                if ((ipv4Property = interfaceProperty.GetIPv4Properties()) == null)
                                    throw new Exception("No IPv4 information is available for this interface.\n");
                                // The same filter as getServerInfo: DHCP-enabled, not using
                                // automatic private addressing, and Ethernet or Wi-Fi.
                                if (ipv4Property.IsDhcpEnabled && !ipv4Property.IsAutomaticPrivateAddressingActive &&
                                    (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                                     ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                                {
                                    foreach (var unicastAddress in ni.GetIPProperties().UnicastAddresses)
                                    {
                                        if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork)
                                        {
                                            byte[] ipoctets = unicastAddress.Address.GetAddressBytes();
                                            byte[] maskoctets = unicastAddress.IPv4Mask.GetAddressBytes();
                                            for (int i = 0; i < ipoctets.Length; i++)
                                                ipoctets[i] = (byte)(ipoctets[i] | ~maskoctets[i]);
                                            subnetAddress = new IPAddress(ipoctets);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write(string.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.", MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
            }
            return subnetAddress;
        }

        private string GetConnectString()
        {
            // Builds a CMD DISCOVERY packet with a CDC8 module, an IDENT data node, and NAME and
            // IP descriptors, written on one line. Because it has no PERMISSION or UUID, receivers
            // running this code register the sender as a Pending CDC8 and mark it active.
            XElement connectElem = new XElement("CMD", new XAttribute("value", "DISCOVERY"));
            XElement client = new XElement("MODULE");
            connectElem.Add(client);
            XElement data = new XElement("DATA");
            data.Add(new XAttribute("type", "IDENT"));
            client.Add(new XAttribute("type", "CDC8"));
            client.Add(data);
            XElement desc = new XElement("DESC");
            data.Add(desc);
            desc.Add(new XAttribute("type", "NAME"), GetLocalMachineName());
            desc = new XElement("DESC");
            data.Add(desc);
            desc.Add(new XAttribute("type", "IP"), this.serverIP);
            return connectElem.ToString(SaveOptions.DisableFormatting);
        }
        /// <summary>
        /// Start to listening for the TCP connections
        /// </summary>
        public void TCPListen()
        {
            // Replaces the client list with an empty one, dropping references to earlier managers.
            clients = new List<TCPServerClientManager>();
            serverPort = 8000;
            bwListener = new BackgroundWorker();
            bwListener.WorkerSupportsCancellation = true;
            bwListener.DoWork += new DoWorkEventHandler(StartToListen);
            // Listening happens on the worker thread, so this method returns at once.
            bwListener.RunWorkerAsync();
            Logger.Write(string.Format("*** Listening on port {0}{1}{2} started.   Press Stop to shutdown server. ***", serverIPStr, ":", serverPort.ToString()));
        }
        /// <summary>
        /// Asynchronous method
        /// </summary>
        private void StartToListen(object sender, DoWorkEventArgs e)
        {
            // Creates the listening socket bound to serverIP and port 8000. A second listener on
            // the same endpoint would fail to bind.
            listenerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            listenerSocket.Bind(new IPEndPoint(serverIP, serverPort));
            // Up to 200 pending connections can queue before Accept takes them.
            listenerSocket.Listen(200);
            // Accept blocks, so a change to mirrorconnection is only noticed after a connection
            // arrives or the socket is closed.
            while (!mirrorconnection)//This is here to avoid exception upon creation of new client manager
            {
                try
                {
                    if (!mirrorconnection)
                        CreateNewClientManager(listenerSocket.Accept());
                }
                catch
                {
                    Logger.Write("Server socket closed due to mirror connection.");
                }
                Logger.Write("");
            }
        }
        /// <summary>      
        /// Adds to the client list
        /// </summary>   
        private void CreateNewClientManager(Socket socket)
        {
            // Wraps a connected socket, whether accepted here or made outward in UDPListenClient.
            TCPServerClientManager csm = new TCPServerClientManager(socket);

            if (RejectIPs.Contains(csm.IP))
            {
                csm.Disconnect();
                Logger.Write("CONNECTION REJECTED - IP Address: " + csm.IP.ToString() + ", Port: " + csm.Port.ToString() + " ");
            }
            else
            {
                csm.SetMainWindow(hMainWindow);
                csm.CommandReceived += new CommandReceivedEventHandler(CommandReceived);
                csm.Disconnected += new DisconnectedEventHandler(ClientDisconnected);
                // Removes any existing manager with the same IP before adding the new one, so
                // additions keep at most one manager per address.
                CheckForAbnormalDC(csm);

                lock (this)
                {
                    clients.Add(csm);
                }
                UpdateConsole("Connected.", csm.IP, csm.Port);
                Logger.Write("CLIENT CONNECTED: IP Address " + csm.IP.ToString() + ", Port: " + csm.Port.ToString());
            }
        }
        /// <summary>
        /// A peer that reconnects before its old connection was noticed as closed has its old entry
        /// removed and logged as a disconnect.
        /// </summary>
        private void CheckForAbnormalDC(TCPServerClientManager mngr)
        {
            if (RemoveClientManager(mngr.IP))
                UpdateConsole("Disconnected.", mngr.IP, mngr.Port);
        }
        /// <summary>
        /// Runs on each manager's Disconnected event. It notifies the data model, removes the
        /// manager if still listed, and publishes a Disconnected notice using the shared last-seen
        /// name and type.
        /// </summary>
        private void ClientDisconnected(object sender, ClientEventArgs e)
        {
            SamSurfaceDm.ClientDisconnected(e.IP);

            if (RemoveClientManager(e.IP))
                UpdateConsole("Disconnected.", e.IP, e.Port);

            BaseObject BCDobj;
            SamSurfaceDm.DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out BCDobj);

            StateVars CDC8TList;
            SamSurfaceDm.DM.SvMap.TryGetValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.cdc8s, out CDC8TList);
            ((StateVarsString)CDC8TList).Data = "MAC" + '\u241f' + ClientDisplayName + '\u241f' + ClientType + '\u241f' + "Disconnected" + '\u241f' + e.IP?.ToString();
            CDC8TList.NotifySubscriber();
        }
        /// <summary>
        /// Returns true when something was removed. The broadcast address means every client, and
        /// returns true even on an empty list.
        /// </summary>
        private Boolean RemoveClientManager(IPAddress ip)
        {
            lock (this)
            {
                if (ip.ToString() == "255.255.255.255")
                {
                    foreach (TCPServerClientManager csm in clients.ToList())
                    {
                        // Each removal sends a logoff notice named "All" to the remaining clients.
                        // The nested lock(this) inside BroadCastCommand is allowed because C#
                        // monitors are re-entrant.
                        clients.Remove(csm);

                        Command cmd = new Command(CommandType.ClientLogOffInform, IPAddress.Broadcast);
                        cmd.SenderName = "All";
                        cmd.SenderIP = ip;
                        BroadCastCommand(cmd);
                    }
                    return true;
                }
                // Otherwise only the first manager with that address is removed, and the others
                // are told its name.
                int idx = IndexOfClient(ip);
                if (idx != -1)
                {
                    string name = clients[idx].ClientName;
                    clients.RemoveAt(idx);

                    Command cmd = new Command(CommandType.ClientLogOffInform, IPAddress.Broadcast);
                    cmd.SenderName = name;
                    cmd.SenderIP = ip;
                    BroadCastCommand(cmd);

                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// The returned position is valid for clients only while the caller holds lock(this), as
        /// both callers here do.
        /// </summary>
        private int IndexOfClient(IPAddress ip)
        {
            int i = -1;
            foreach (TCPServerClientManager csm in clients.ToList<TCPServerClientManager>())
            {
                i++;
                if (csm.IP.Equals(ip))
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Routes a client's command: a broadcast target goes to everyone except the sender, any
        /// other target goes to the first client with that IP.
        /// </summary>
        private void CommandReceived(object sender, CommandEventArgs e)
        {
            if (e.Command.Target.Equals(IPAddress.Broadcast))
                BroadCastCommand(e.Command);
            else
                SendCommandToTarget(e.Command);
        }
        private void BroadCastCommand(Command cmd)
        {
            // Checked before taking the lock.
            if (clients.Count == 0)
                return;
            // Each client starts from the message as it came; the CUE/NAMES form is made once and
            // sent to each client that needs it.
            string metaData = cmd.MetaData;
            string cueNamesXml = null;
            lock (this)
            {
                foreach (TCPServerClientManager csm in clients)
                {
                    cmd.MetaData = metaData;
                    if (!iPadIPs.Contains(csm.IP) && cmd.MetaData.Contains("AM-CTRL") && cmd.MetaData.Contains("NAME"))
                    {
                        if (cueNamesXml == null)
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.XmlResolver = null;
                            // Parsing assumes a CMD/MODULE/DATA layout.
                            xmlDoc.LoadXml(cmd.MetaData);
                            XmlNodeList nodes = xmlDoc.SelectSingleNode("CMD").SelectSingleNode("MODULE").SelectSingleNode("DATA").SelectNodes("DESC");
                            String cueNames = "";
                            foreach (XmlNode node in nodes)
                            {
                                cueNames = cueNames + '\u241f' + node.InnerText;
                            }
                            if (cueNames.Length > 0)
                            {
                                // Removes the separator placed before the first name.
                                cueNames = cueNames.Remove(0, 1);
                            }
                            // The joined names are XML-escaped before being put into the fixed
                            // template.
                            cueNamesXml = @"<CMD value=""SETPAR""><MODULE type=""CUE"" index=""0""><DATA type=""NONE"" index=""0""><DESC type=""NAMES"">" + System.Security.SecurityElement.Escape(cueNames) + @"</DESC></DATA></MODULE></CMD>";
                        }
                        cmd.MetaData = cueNamesXml;
                    }
                    // The sender never receives its own broadcast.
                    if (!csm.IP.Equals(cmd.SenderIP))
                        csm.SendCommand(cmd);
                }
            }
        }
        /// <summary>
        /// Sends to the first client whose IP matches. A command with no matching client is dropped
        /// without notice.
        /// </summary>
        private void SendCommandToTarget(Command cmd)
        {
            lock (this)
            {
                foreach (TCPServerClientManager csm in clients)
                    if (csm.IP.Equals(cmd.Target))
                    {
                        csm.SendCommand(cmd);
                        return;
                    }
            }
        }
        private void UpdateConsole(string status, IPAddress IP, int port)
        {
            Logger.Write(string.Format("Client {0}{1}{2} has been {3} ( {4}|{5} )", IP.ToString(), ":", port.ToString(), status, DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()));
        }
        /// <summary>
        /// Disconnect all clients
        /// </summary>
        public void DisconnectServer()
        {
            // Does nothing before the first TCPListen, since clients and bwListener are created
            // together there.
            if (clients != null)
            {
                lock (this)
                {
                    foreach (TCPServerClientManager csm in clients)
                        while (!csm.Disconnect())
                        {
                        };
                }
                
                bwListener.CancelAsync();
                bwListener.Dispose();

                // Closing the socket releases a blocked Accept in StartToListen, or ends an
                // outgoing mirror link.
                listenerSocket.Close();
                GC.Collect();
            }
        }
        /// <summary>
        /// Parse client information send from CCC.
        /// </summary>
        public void ReceiveBCDFromCCC(string ClientData)
        {
            if (ClientData != '\u2400'.ToString())
            {
                string[] ClientInfo = ClientData.Split('\u241f');
                Logger.Write("Connection Request From Client" + ClientInfo[1] + " (" + ClientInfo[2] + "), Status: " + ClientInfo[3] + ", Client IP: " + ClientInfo[4]);

                String permission = null;
                // Accepted and AlwaysAccept map to ACCEPTED, Rejected and AlwaysReject to
                // REJECTED. Any other status sends nothing.
                if (ClientInfo[3] == "Accepted" || ClientInfo[3] == "AlwaysAccept")
                    permission = "ACCEPTED";
                else if (ClientInfo[3] == "Rejected" || ClientInfo[3] == "AlwaysReject")
                    permission = "REJECTED";

                if (permission != null)
                {
                    String returnIP = ClientInfo[4];
                    CommandMSG response = new CommandMSG("DISCOVERY", IPAddress.Parse(returnIP));
                    response.UDP = true;
                    response.SenderIP = serverIP;
                    response.Port = SamSurfaceDm.UDPportNo;
                    // The reply states this side's channel and bus counts and version. The
                    // requester compares these in UDPListenClient before acting on the permission.
                    response.MetaData = @"<CMD value=""DISCOVERY""><MODULE type=""CDC8""><DATA type=""CONFIG""><DESC type=""CHANNELS"" index=""" + BaseObject.MaxInputChannels.ToString() +
                                        @"""></DESC><DESC type=""BUSSES"" index=""" + BaseObject.MaxOutputChannels.ToString() +
                                        @"""></DESC><DESC type=""VERSION"">" + SamSurfaceDm.DM.Version +
                                        @"</DESC><DESC type=""PERMISSION"">" + permission + @"</DESC></DATA></MODULE></CMD>";
                    response.Delay = 5000;
                    response.RepeatMsg = "2";
                    response.TimeToLive = "1";

                    sendMsgToClient(response);
                    Logger.Write("DISCOVERY MESSAGE SENT: " + MainWindow.FormatXml(response.MetaData));

                    // A rejection also drops any TCP connection already open from that address.
                    if (permission == "REJECTED")
                    {
                        lock (this)
                        {
                            int idx = IndexOfClient(IPAddress.Parse(returnIP));
                            if (clients.Count > idx && idx != -1)
                            {
                                clients[idx].Disconnect();
                                Logger.Write("CLIENT DISCONNECTED: IP Address " + returnIP);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Parse Mirroring information from MW.
        /// </summary>
        public void ReceiveBCDFromMW(string ClientData)
        {
            // Same field layout as ReceiveBCDFromCCC. Index 3 picks the action and index 4 is the
            // target IP.
            if (ClientData != '\u2400'.ToString())
            {
                string[] ClientInfo = ClientData.Split('\u241f');
                if (ClientInfo[3] == "REQUEST")
                {
                    // Setting mirror mode first stops discovery on the next tick and ends the
                    // accept loop once Accept returns.
                    mirrorconnection = true;
                    CommandMSG broadcastCmd = new CommandMSG("DISCOVERY", IPAddress.Parse(ClientInfo[4]));
                    broadcastCmd.cmdType = "DISCOVERY";
                    broadcastCmd.Target = IPAddress.Parse(ClientInfo[4]);
                    broadcastCmd.UDP = true;
                    broadcastCmd.SenderIP = serverIP;
                    broadcastCmd.Port = SamSurfaceDm.UDPportNo;
                    // The UUID descriptor carries this server's MAC. The peer's UDPListenClient
                    // publishes such a request as Pending.
                    broadcastCmd.MetaData = @"<CMD value=""DISCOVERY""><MODULE type=""CDC8-MIRROR""><DATA type=""REQUEST""><DESC type=""NAME"">" + GetLocalMachineName() +
                                            @"</DESC><DESC type=""IP"">" + serverIP?.ToString() + @"</DESC><DESC type=""UUID"">" + getServerMAC() + @"</DESC></DATA></MODULE></CMD>";
                    broadcastCmd.Delay = 5000;
                    broadcastCmd.RepeatMsg = "2";
                    broadcastCmd.TimeToLive = "1";

                    sendMsgToClient(broadcastCmd);
                }
                else if (ClientInfo[3] == "DISCONNECT-CDC8")
                {
                    // Only clears the flag. Listening is not restarted here.
                    mirrorconnection = false;
                }
            }
        }
        public int sendMsgToClient(CommandMSG newMsg)
        {
            try
            {
                // UDP messages are encoded with Encoding.Default and sent once to Target on the
                // given port. Everything else is relayed to the TCP clients.
                if (newMsg.UDP)
                {
                    IPEndPoint ep = new IPEndPoint(newMsg.Target, Int32.Parse(newMsg.Port));

                    byte[] senddata = System.Text.Encoding.Default.GetBytes(newMsg.MetaData);
                    sock.SendTo(senddata, ep);
                }
                else
                {
                    // Only the non-UDP path is throttled.
                    MessageLimiter(newMsg);

                    // The UTF-8 round trip replaces any unpaired surrogate characters with U+FFFD
                    // before the text is broadcast.
                    newMsg.MetaData = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(newMsg.MetaData));
                    CommandReceived(newMsg.MetaData);
                }
            }
            catch (Exception e)
            {
                // Failures are only logged, and the method returns 0 in every case.
                Logger.Write(e.Message);
            }
            return 0;
        }

        public void getServerInfo()
        {
            Microsoft.Win32.RegistryKey CDCinfo;
            string preferredBridgeName = "";
            try
            {
                if ((CDCinfo = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CDC_Strings.STR_CDC_InfoKey, true)) != null)
                {
                    // The registry value names the network interface to serve on. It is compared
                    // case-insensitively below.
                    preferredBridgeName = (string)CDCinfo.GetValue(BaseObject.STR_CDC_BridgeAddress);
                }

                // If the key was not found, this throws and the catch logs it. The interface scan
                // below still runs with an empty name.
                CDCinfo.Close();
            }
            catch (Exception e)
            {
                Logger.Write("Unexpected Exception in getServerInfo: " + e.Message + ".");
            }

            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (!ni.Supports(NetworkInterfaceComponent.IPv4))
                {
                    continue;
                }
                IPInterfaceProperties interfaceProperty = ni.GetIPProperties();
                IPv4InterfaceProperties ipv4Property;
                if ((ipv4Property = interfaceProperty.GetIPv4Properties()) == null)
                {
                    Logger.Write("No IPv4 information is available for this interface.\n");
                }
                else if ((ipv4Property.IsDhcpEnabled && !ipv4Property.IsAutomaticPrivateAddressingActive &&
                         (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                          ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)))
                {
                    foreach (var unicastAddress in ni.GetIPProperties().UnicastAddresses)
                    {
                        // Only IPv4 addresses on the interface named in the registry are taken. If
                        // several qualify, the last one wins, and if none do, serverIP stays null.
                        if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && ni.Name.ToLower() == preferredBridgeName?.ToLower())
                        {
                            Logger.Write(unicastAddress.Address.ToString());
                            serverIP = unicastAddress.Address;
                            serverIPStr = unicastAddress.Address.ToString();
                            serverMAC = String.Join(":", ni.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")).ToArray());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Falls back to the limited broadcast address, with a logged error, when no server address
        /// was found.
        /// </summary>
        public String getServerIP()
        {
            if (serverIP != null)
            {
                return serverIP.ToString();
            }
            else
            {
                Logger.Write("Error: Could not get server IP.");
                return "255.255.255.255";
            }
        }
        public String getServerMAC()
        {
            if (serverMAC != null)
            {
                return serverMAC;
            }
            else
            {
                Logger.Write("Error: Could not get server MAC.");
                return "01-01-01-01-0A-AB";
            }
        }
        /// <summary>
        /// Wraps raw metadata as a Message command from the first local address that is not IPv6
        /// link-local, and sends it to every TCP client except one whose IP equals that sender
        /// address.
        /// </summary>
        public void CommandReceived(string msg)
        {
            Command cmd = new Command(CommandType.Message, IPAddress.Broadcast);
            cmd.SenderName = "SamSurface";
            foreach (IPAddress ip in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                if (!ip.IsIPv6LinkLocal)
                {
                    cmd.SenderIP = ip;
                    break;
                }
            }
            cmd.MetaData = msg;
            BroadCastCommand(cmd);
        }

        #region MessageLimiter
        /// <summary>
        /// At most this many SETPAR messages are allowed within _timeSpanMs before a pause of
        /// _sleeptimeMs.
        /// </summary>
        private const int _numberOfMessages = 4000;
        private const int _timeSpanMs = 500;
        private const int _sleeptimeMs = 10;
        private DateTime? _LastPause = null;
        private int _MsgCount = 0;
        // Limiter to prevent PI-8 from being overloaded with messages and subsequently hanging.

        private void MessageLimiter(CommandMSG newMsg)
        {
            // The window starts at the first message that passes through.
            if (_LastPause == null) _LastPause = DateTime.Now;
            if (newMsg.cmdType == "SETPAR")
            {
                _MsgCount += 1;
                // Counting starts again after every 4000 SETPAR messages. If those 4000 arrived
                // within 500 ms of the last reset, for example in 300 ms, the sender sleeps 10 ms.
                // If they took 800 ms there is no pause, only a reset.
                if (_MsgCount > _numberOfMessages)
                {
                    if ((DateTime.Now - _LastPause.Value).TotalMilliseconds < _timeSpanMs)
                    {
                        Logger.Write(string.Format("#### Message Limiter: {0} messages within {1} ms. Sleeping for {2} ms.", _numberOfMessages, _timeSpanMs, _sleeptimeMs));
                        Thread.Sleep(_sleeptimeMs);
                    }
                    _LastPause = DateTime.Now;
                    _MsgCount = 0;
                }
            }
        }
        #endregion
    }
}
