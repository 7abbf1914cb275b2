using System;
using System.Windows;
using System.Xml;
using System.Xml.Linq;
using Galritra;
using Galritra.Objects;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace LanlaRen
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. The window starts the program: the device, the
    /// command parser, the bridge for clients and the link to the audio engine, and it passes the
    /// device's values for clients on to the parser and the bridge.
    /// </summary>
    public partial class MainWindow : Window
    {
        private MirroringDialogue mirroringDialogue;

        /// <summary>
        /// Order matters here. The device comes first, and it must know this window before the
        /// engine sends it anything for the clients. The parser and the bridge that those values
        /// go to come next. The link to the engine comes last. The device links its remote-call and
        /// bridge-client values itself once the link is up and start-up has run.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            // Opens at the top left of the working area of the monitor that /ScreenNumber chose.
            System.Drawing.Rectangle workingArea = System.Windows.Forms.Screen.AllScreens[App.ScreenIndex].WorkingArea;
            App.CentralLeft = workingArea.Left;
            App.CentralTop = workingArea.Top;
            Left = App.CentralLeft;
            Top = App.CentralTop;

            SamSurfaceDm dm = SamSurfaceDm.DM;
            dm.MyMainWindows = this;
            Parser = new CommandParser();

            // Made on this thread, because its timer runs on the thread that makes it.
            SocketClientThread = new AudioSocketThreads();
            SocketClientThread.SetMainRef(this);
            SocketClientThread.Go();

            ClientThread = new ClientThread(dm);
        }

        /// <summary>
        /// The link to the audio engine; its SurfaceDM is the device.
        /// </summary>
        public static ClientThread ClientThread { get; private set; }

        /// <summary>
        /// The bridge for clients.
        /// </summary>
        public static AudioSocketThreads SocketClientThread { get; private set; }

        /// <summary>
        /// When set, meters are sent even with no client connected.
        /// </summary>
        public static bool SimulateClient { get; set; }

        /// <summary>
        /// The parser that runs the clients' commands and builds the messages sent to them.
        /// </summary>
        internal CommandParser Parser { get; private set; }

        /// <summary>
        /// Whether the operator lets the mirrored console's cues be applied here.
        /// </summary>
        internal bool AllowCueMirroring
        {
            get { return mirroringDialogue?.AllowCueMirroring ?? false; }
        }

        /// <summary>
        /// Indents XML for the log. Text that is not XML is returned as it is.
        /// </summary>
        public static string FormatXml(string xml)
        {
            try
            {
                return XDocument.Parse(xml).ToString();
            }
            catch (XmlException)
            {
                return xml;
            }
        }

        /// <summary>
        /// Logs a parameter address that the parser does not know. Called from the clients'
        /// threads.
        /// </summary>
        public static void DisplayUnknown(string unknown)
        {
            Logger.Write("Unknown parameter: " + unknown, ClassSettings.Default.ProcessName);
        }

        /// <summary>
        /// The name this console gives itself in discovery and mirror requests.
        /// </summary>
        public string GetLocalMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Shows the mirroring dialogue until the operator ends mirroring or the mirrored console
        /// goes away, and returns whether to disconnect. Called from the bridge's discovery thread,
        /// which waits here.
        /// </summary>
        public bool ShowMirroringDialogue(string serverName)
        {
            return Dispatcher.Invoke(() =>
            {
                mirroringDialogue = new MirroringDialogue();
                mirroringDialogue.SetName(serverName);
                mirroringDialogue.ShowDialog();
                bool disconnect = mirroringDialogue.ReturnDisconnect;
                // Disconnect and a lost link only hide the dialogue; closed, it no longer keeps
                // the program running once the main window closes. Mirroring ends here, so the
                // bridge serves its own clients again when it restarts.
                if (disconnect)
                {
                    mirroringDialogue.Close();
                    SocketClientThread.MirrorConnection(false);
                }
                mirroringDialogue = null;
                return disconnect;
            });
        }

        /// <summary>
        /// The link to the mirrored console has closed: the open dialogue ends mirroring as its
        /// Disconnect button does.
        /// </summary>
        internal void MirrorLinkClosed()
        {
            Dispatcher.BeginInvoke(new Action(() => mirroringDialogue?.ServerDisconnected()));
        }

        public void SendSafeIndication(byte[] data)
        {
            Parser.SafeIndicationParser(data);
        }

        /// <summary>
        /// A client record from the core: the operator's answer to a client, or a mirror request or
        /// its end. Each of the bridge's two readers acts only on its own status words.
        /// </summary>
        public void SendBCDToSocketThreads(string data)
        {
            SocketClientThread.ReceiveBCDFromCCC(data);
            SocketClientThread.ReceiveBCDFromMW(data);
        }

        /// <summary>
        /// Sends the current cue index, or adds a cue name to the list that goes to the clients
        /// once every name has come.
        /// </summary>
        public void SendCueToCommandParser(string index, string cueName)
        {
            if (index != null)
            {
                SendDataToSocketThreads(Parser.BuildCueIndex(index));
            }
            if (cueName != null)
            {
                CommandMSG cueList = Parser.BuildCueList(cueName);
                if (cueList != null)
                {
                    SendDataToSocketThreads(cueList);
                }
            }
        }

        public void SendDataToSocketThreads(CommandMSG msg)
        {
            SocketClientThread.sendMsgToClient(msg);
        }

        /// <summary>
        /// Sends an engine value that a reply object has just decoded to every client. The reply
        /// objects call this from the link's thread, with null when the value is not theirs.
        /// </summary>
        public void LogMsg(AutoStateVars sv)
        {
            if (sv != null && SocketClientThread.GetClientCount() != 0)
            {
                CommandMSG msg = Parser.BuildudpReply(sv);
                if (msg != null)
                {
                    SendDataToSocketThreads(msg);
                }
            }
        }
    }
}
