/*
 * Dialog that shows a server name and lets the user end mirroring or allow cue mirroring. Callers
 * read the public flags once the window hides.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;


namespace LanlaRen
{
    /// <summary>
    /// Interaction logic for MirroringDialogue.xaml
    /// </summary>
    public partial class MirroringDialogue : Window
    {
        public bool ReturnDisconnect = false;
        
        public bool AllowCueMirroring = false;





        public MirroringDialogue()
        {
            InitializeComponent();
        }
       
        public void SetName(string str)
        {
            // Invoke runs on the UI thread and waits until the label is set, so worker threads can
            // call SetName.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                            new ThreadStart(() =>
                            {
                                ServerNameLbl.Content = str;
                            }));
        }
        private void Disconnect_Click(object sender, RoutedEventArgs e)
        {
            
            ReturnDisconnect = true;
            // Hides instead of closing, so the window instance and its ReturnDisconnect flag stay
            // readable afterward.
            this.Hide();
            
        }

        public void ServerDisconnected()
        {
            // when the server disconnects during a connection things just freeze up
            // with nobody listening for the last response from the device
            ReturnDisconnect = true;
            this.Hide();
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            // The flag follows the checkbox both ways, so it holds its last state when the dialog
            // hides.
            AllowCueMirroring = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            AllowCueMirroring = false;
        }


    }


}
