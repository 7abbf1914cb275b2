/*
 * A WPF button that turns presses on the on-screen panel into hardware events for the surface data
 * manager. On mouse down or up, each handler calls ProcessGuiMessage. ProcessGuiMessage matches
 * the button's own Name against a fixed set of names to pick a HardwareEventIds value. It then
 * passes that value and a one-byte data block, 1 for down and 0 for up, to HardwareEventFunction
 * on the SamSurfaceDm held by MainWindow.ClientThread. OnColour and OffColour are dependency
 * properties, so markup, styles and bindings can set them per button.
 */
using System;
using Galritra.Data;
using Galritra.Objects;
using System.Windows.Media;
using Microsoft.Win32;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraClassLib.Properties;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using System.Windows;


namespace LanlaRen
{
    /// <summary>
    /// The Name given to each instance, usually in XAML, is the only input that decides which event
    /// a press sends. A button whose Name is not recognised still sends its data block, with event
    /// id zero.
    /// </summary>
    public class EcoWpfButton : Button
    {
        /// <summary>
        /// Names recognised by ProcessGuiMessage. A control's Name must equal one of these exactly,
        /// including case, because the test is plain string equality.
        /// </summary>
        private const string STR_Store_Button = "Store_Button";
        private const string STR_Menu_Button = "Menu_Button";
        private const string STR_Back_Button = "Back_Button";
        private const string STR_Cue_Button = "Cue_Button";
        private const string STR_Last_Button = "Last_Button";
        private const string STR_Next_Button = "Next_Button";
        private const string STR_Up_Button = "Up_Button";
        private const string STR_Down_Button = "Down_Button";
        private const string STR_MuteGrpSetup = "MuteGrpSetup";
        private const string STR_MuteGrp_01 = "MuteGrp_01";
        private const string STR_MuteGrp_02 = "MuteGrp_02";
        private const string STR_MuteGrp_03 = "MuteGrp_03";
        private const string STR_MuteGrp_04 = "MuteGrp_04";
        private const string STR_MuteGrp_05 = "MuteGrp_05";
        private const string STR_MuteGrp_06 = "MuteGrp_06";
        private const string STR_MuteGrp_07 = "MuteGrp_07";
        private const string STR_MuteGrp_08 = "MuteGrp_08";
        private const string STR_VcaSetup = "VcaSetup";
        /// <summary>
        /// Mon_Src_LR and Monitor_Source_LR are two distinct names that both send
        /// HEVT_AUTO_MON_SRC_LR, so a button with either Name behaves the same.
        /// </summary>
        private const string STR_Mon_Src_LR = "Mon_Src_LR";
        /// <summary>
        /// The constant's name and its value differ here. The value SelectC_Sw is what a button's
        /// Name must be to send HEVT_AUTO_MON_SRC_C.
        /// </summary>
        private const string STR_Mon_Src_C = "SelectC_Sw";
        private const string STR_Mono_Chk = "MonoChkSw";
        private const string STR_Phones_On = "PhonesOnSw";
        private const string STR_Monitor_On = "MonitorOnSw";
        private const string STR_Monitor_Dim = "MonitorDimSw";
        private const string STR_Solo_Clear = "SoloClearSwitch";
        private const string STR_TalkToBus = "Talk_To_Bus";
        private const string STR_TalkToBuses = "Talk_To_Buses";
        private const string STR_Talkback_On = "Talkback_On";
        private const string STR_Ext_TB_To_Monitor = "Ext_TB_To_Monitor";
        private const string STR_Ext_TB_To_Phones = "Ext_TB_To_Phones";
        private const string STR_Int_TB_To_Phones = "Int_TB_To_Phones";
        private const string STR_Mute_All = "Mute_All";
        private const string STR_MonitorSourceLR = "Monitor_Source_LR";
        private const string STR_OnSwLCR = "OnSwLCR";
        private const string STR_SelectSwLCR = "SelectSwLCR"; 
        private const string STR_OnColour = "OnColour";
        private const string STR_OffColour = "OffColour";
        private const string STR_SIP = "SIP";
        #region Wpf button settings for external hardware panel compatibility
        /// <summary>
        /// Registered with Gray as its default, so a button with no OffColour set in markup or a
        /// style reads Gray.
        /// </summary>
        public static readonly DependencyProperty OffColourProperty =
            DependencyProperty.Register("OffColour", typeof(System.Windows.Media.Color), typeof(EcoWpfButton), new PropertyMetadata(System.Windows.Media.Colors.Gray));

        /// <summary>
        /// CLR wrapper over OffColourProperty. Bindings and styles set the dependency property
        /// directly, so logic added to this setter would not run for them.
        /// </summary>
        public System.Windows.Media.Color OffColour
        {
            get { return (System.Windows.Media.Color)GetValue(OffColourProperty); }
            set { SetValue(OffColourProperty, value); }
        }
        /// <summary>
        /// Registered with White as its default, used when no OnColour is set.
        /// </summary>
        public static readonly DependencyProperty OnColourProperty =
            DependencyProperty.Register("OnColour", typeof(System.Windows.Media.Color), typeof(EcoWpfButton), new PropertyMetadata(System.Windows.Media.Colors.White));

        public System.Windows.Media.Color OnColour
        {
            get { return (System.Windows.Media.Color)GetValue(OnColourProperty); }
            set { SetValue(OnColourProperty, value); }
        }
        #endregion

        /// <summary>
        /// Mouse Down event handler
        /// </summary>
        /// <param name="e">Contains the mouse event opets</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // The caller supplies the starting id, and ProcessGuiMessage hands it back unchanged
            // when no Name matches.
            Galritra.Objects.BaseObject.HardwareEventIds iiEncoderHardwareID = 0;//zero is used so if its not identified then nothing will match
            try
            {
                // A surface manager of another type makes this cast throw. A null one makes the
                // send inside ProcessGuiMessage throw. Either way the exception is caught and
                // logged below.
                SamSurfaceDm sDm = (SamSurfaceDm)MainWindow.ClientThread.SurfaceDM;

                byte[] dataBlock = { 1 }; //value 1 for mouse down

                // ProcessGuiMessage both picks the event and sends it, so nothing further is
                // needed here.
                iiEncoderHardwareID = ProcessGuiMessage(iiEncoderHardwareID, sDm, dataBlock);
            }
            catch (Exception ex)
            {
                // Logged under the process name and not rethrown, so a failed send never stops the
                // mouse event from reaching the base class.
                Logger.Write(string.Format("Exception {0}", ex), ClassSettings.Default.ProcessName);
            }
            // Called outside the try, so base mouse handling runs whether or not the send failed.
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Mouse Up event handler
        /// </summary>
        /// <param name="e">Contains the mouse event opts</param>
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Same flow as OnMouseDown, differing only in the data block value.
            Galritra.Objects.BaseObject.HardwareEventIds iiEncoderHardwareID = 0;
            try
            {
                // Fails the same way as in OnMouseDown when the surface manager is missing or of
                // another type.
                SamSurfaceDm sDm = (SamSurfaceDm)MainWindow.ClientThread.SurfaceDM;

                byte[] dataBlock = { 0 }; //value 0 for mouse up

                iiEncoderHardwareID = ProcessGuiMessage(iiEncoderHardwareID, sDm, dataBlock);
            }
            catch (Exception ex)
            {
                // Logged and swallowed, as on mouse down.
                Logger.Write(string.Format("Exception {0}", ex), ClassSettings.Default.ProcessName);
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Process the GUI message so that the parser is notified of the menu interactions
        /// The menu interactions are sent to the AutoGui for processing a response, the menu 
        /// itself is local to the surface
        /// </summary>
        /// <param name="EncoderHardwareID"></param>
        /// <param name="sDm"></param>
        /// <param name="DataBlock"></param>
        /// <returns>The hardware event called</returns>
        private Galritra.Objects.BaseObject.HardwareEventIds ProcessGuiMessage(Galritra.Objects.BaseObject.HardwareEventIds EncoderHardwareID, SamSurfaceDm sDm, byte[] DataBlock)
        {
            //used as a case statement to call the right method when the Up_Button or Down_Button are pressed
            //if surface does not use message then no need to process it here - it is dealt with in AutoGui
            //cases required are for buttons that effect the packets sent to client and that are ona Menu Page
            //This guarantees that when the client responds to the packet menu items will be ticked/checked
            //and header text will be changed properly if the packet is ordered from another surface phsyical menu interaction
            //as well as the on screen menu interaction
            if (this.Name == STR_Store_Button)
            {
                // The chain is tested top to bottom and stops at the first matching Name. The
                // compared constants all hold distinct values, so at most one branch can match.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_STORE;
            }
            else if (this.Name == STR_Menu_Button)
            {
                // Store, Menu, Back, Cue, Last, Next, Up and Down each map to their own HEVT_AUTO_
                // event. Per the comment above, these affect packets the client answers for menu
                // pages.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MENU;
            }
            else if (this.Name == STR_Back_Button)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_BACK;
            }
            else if (this.Name == STR_Cue_Button)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_CUE;
            }
            else if (this.Name == STR_Last_Button)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_LAST;
            }
            else if (this.Name == STR_Next_Button)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_NEXT;
            }
            else if (this.Name == STR_Up_Button)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_UP;
            }
            else if (this.Name == STR_Down_Button)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_DOWN;
            }
            else if (this.Name == STR_MuteGrpSetup)
            {
                // Setup page for mute groups, separate from the eight per-group selection events
                // that follow.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SETUP;
            }
            else if (this.Name == STR_MuteGrp_01)
            {
                // Each of the eight mute group buttons has its own selection event. For example,
                // MuteGrp_01 sends HEVT_AUTO_MUTEGRP_SEL_1 and MuteGrp_08 sends
                // HEVT_AUTO_MUTEGRP_SEL_8.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_1;
            }
            else if (this.Name == STR_MuteGrp_02)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_2;
            }
            else if (this.Name == STR_MuteGrp_03)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_3;
            }
            else if (this.Name == STR_MuteGrp_04)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_4;
            }
            else if (this.Name == STR_MuteGrp_05)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_5;
            }
            else if (this.Name == STR_MuteGrp_06)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_6;
            }
            else if (this.Name == STR_MuteGrp_07)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_7;
            }
            else if (this.Name == STR_MuteGrp_08)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MUTEGRP_SEL_8;
            }
            else if (this.Name == STR_VcaSetup)
            {
                // VcaSetup sends the VCA setup event. No per-VCA buttons are matched here.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_VCA_SETUP;
            }
            else if (this.Name == STR_MonitorSourceLR)
            {
                // Reached for a Name of Monitor_Source_LR. The Mon_Src_LR branch further down
                // sends this same event.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_SRC_LR;
            }
            else if (this.Name == STR_OnSwLCR)
            {
                // OnSwLCR and SelectSwLCR send the monitor source on and select events.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_SRC_ON;
            }
            else if (this.Name == STR_SelectSwLCR)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_SRC_SEL;
            }
            else if (this.Name == STR_Mon_Src_LR)
            {
                // Same event as the Monitor_Source_LR branch above.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_SRC_LR;
            }
            else if (this.Name == STR_Mon_Src_C)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_SRC_C;
            }
            else if (this.Name == STR_Mono_Chk)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_SRC_MONO_CHK;
            }
            else if (this.Name == STR_Phones_On)
            {
                // Phones on, monitor on and monitor dim each send a separate monitor-section
                // event.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_PH_ON;
            }
            else if (this.Name == STR_Monitor_On)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_ON;
            }
            else if (this.Name == STR_Monitor_Dim)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_MON_DIM;
            }
            else if (this.Name == STR_Solo_Clear)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_SOLO_CLEAR;
            }
            else if (this.Name == STR_TalkToBus)
            {
                // Talk_To_Bus and Talk_To_Buses are separate events, HEVT_AUTO_TALK_TO_BUS_ON and
                // HEVT_AUTO_TALK_TO_BUSES.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_TALK_TO_BUS_ON;
            }
            else if (this.Name == STR_TalkToBuses)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_TALK_TO_BUSES;
            }
            else if (this.Name == STR_Talkback_On)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_TALKBACK_ON;
            }
            else if (this.Name == STR_Ext_TB_To_Monitor)
            {
                // The three talkback routing buttons send separate events for external talkback to
                // monitor, external talkback to phones and internal talkback to phones.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_EXT_TB2MON;
            }
            else if (this.Name == STR_Ext_TB_To_Phones)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_EXT_TB2PHONES;
            }
            else if (this.Name == STR_Int_TB_To_Phones)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_AUTO_INT_TB2PHONES;
            }
            else if (this.Name == STR_Mute_All)
            {
                // Mute_All and SIP send events without the AUTO prefix: HEVT_MUTE_ALL and
                // HEVT_SERVER_PING.
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_MUTE_ALL;
            }
            else if (this.Name == STR_SIP)
            {
                EncoderHardwareID = Galritra.Objects.BaseObject.HardwareEventIds.HEVT_SERVER_PING;
            }
            else
            {
                //fail safe catch for not being able to work out the control
                //do nothing - dont have a wpf surface panel control to process it
            }
            // Runs for every button, matched or not. An unmatched Name sends the caller's id,
            // which is zero from both mouse handlers, with the same data block.
            sDm.HardwareEventFunction(DataBlock, EncoderHardwareID);
            // The returned id is the one actually sent, equal to the input id when no Name
            // matched.
            return EncoderHardwareID;
        }
    }
}
