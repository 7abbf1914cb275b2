/*
 * Runs the surface's singleton device manager: it keeps its state variables under surface SV IDs,
 * decodes incoming messages into them and runs the matching handler on the dispatcher thread, and
 * sends messages either to a local object by handle or out through the client link. The
 * constructor registers the variables, creates the automation, channels and buses objects and
 * starts a 20 ms meter timer. AudioRackRunning then starts a thread that activates assignment
 * sets, waits for rack status ReadyNow and wires the rest. MeterFunction keeps per-client meter
 * banks, which timer ticks turn into UDP SETMETER commands through SendMeters.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Net;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using GalritraDataLib;
using Galritra;
using Galritra.Messages;
using GalritraClassLib;
using Galritra.Objects;
using SharedResources;
using StateVariablesIds = Galritra.Objects.StateVariablesIds;
using System.Threading.Tasks;
using System.Timers;
using LanlaRen.EventArg;

namespace LanlaRen
{
    public partial class SamSurfaceDm : SurfaceDevice
    {
        #region Constants
        private const int INT_DefaultBrightness = 50;
        private const int INT_defaultgain = 50;
        private const string STR_Drums = "Drums";
        private const string STR_AudioRackInitialising = "Virtual Audio initialising";
        private const int INT_MuteSetupLeftMargin = 40;
        /// <summary>
        /// Marks a surface event SV ID as "no subscription". AssignControlToAudio and
        /// UnAssignControlToAudio send their second, surface-side message only when the event ID
        /// differs from 65535. GoStartupThread passes this value for the engine-to-device meter
        /// block.
        /// </summary>
        private const int INT_NotSubscribed = 65535;
        /// <summary>
        /// Resting value that InitMeterBuffers writes into every slot it fills in the raw meter
        /// byte arrays. The int array RawMeterBlockIA gets -127 instead.
        /// </summary>
        private const int INT_RawMeterBlockDefault = 129;
        private const int INT_VCASetupLeftMargin = 40;
        private const string STR_AllFiles = "*.*";
        private const string STR_Asterisk = "*";
        /// <summary>
        /// STR_BusesSetup, STR_ChannelsSetup and STR_AutomationCtrl become the names of the child
        /// objects that CreateSurfaceObjects registers in ObjectNameMap. Name-based lookups such as
        /// HardwareEventFunction and AssignControlToAudio find objects by these strings, so
        /// changing one changes what those lookups resolve.
        /// </summary>
        private const string STR_BusesSetup = "BusesSetup";
        private const string STR_BridgeClientSetup = "BridgeClientSetup";
        private const string STR_ChannelsSetup = "ChannelsSetup";
        private const string STR_AssignVCA = "AssignVCA";
        private const string STR_AutomationAssignments = "Automation Assignments";
        private const string STR_AutomationCtrl = "AutomationCtrl";
        /// <summary>
        /// Name of the assignment set that AssignChannelMode builds for the channel-mode SVs.
        /// </summary>
        private const string STR_BusAssignments = "Bus Assignments";
        private const string STR_BusA_LMode = "BusA_LMode";
        private const string STR_BusA_RMode = "BusA_RMode";
        private const string STR_BusA_Stereo = "BusA_Stereo";
        private const string STR_BusB_LMode = "BusB_LMode";
        private const string STR_BusB_RMode = "BusB_RMode";
        private const string STR_BusB_Stereo = "BusB_Stereo";
        private const string STR_BusC_LMode = "BusC_LMode";
        private const string STR_BusC_RMode = "BusC_RMode";
        private const string STR_BusC_Stereo = "BusC_Stereo";
        private const string STR_CannotImportShowFile = "Cannot Import Show File!";
        /// <summary>
        /// Becomes this object's own Name in CreateSurfaceObjects. Every AddAssignment call in this
        /// class passes Name as the surface-side object, so this string identifies the surface in
        /// all of its assignments.
        /// </summary>
        private const string STR_CentreSurface = "SamSurface";
        private const string STR_Comma = ",";
        private const string STR_CouldNotCreateProject = "Could not create project!";
        private const string STR_CreateProject = "Create Project";
        private const string STR_CueCtrl = "CueCtrl";
        private const string STR_CurrentProjectName = "CurrentProjectName";
        private const string STR_DeleteProject = "Delete Project";
        private const string STR_DELETING = "D e l e t i n g . . .";
        private const string STR_DUPLICATING = "D u p l i c a t i n g . . .";
        private const string STR_ExportingProject = "E x p o r t i n g   P r o j e c t . . .";
        private const string STR_ExportingShow = "E x p o r t i n g   S h o w . . .";
        private const string STR_File = "File";
        private const string STR_Folder = "Folder";
        private const string STR_Format = "{0}{1}/";
        private const string STR_GPIOCtrl = "GPIOCtrl";
        private const string STR_ImportingShow = "I m p o r t i n g   S h o w . . .";
        private const string STR_ImportingProject = "I m p o r t i n g   P r o j e c t . . .";
        private const string STR_Key = "Key";
        private const string STR_KeyBoardEntryxml = "KeyBoardEntry.xml";
        private const string STR_BusesKeyBoardEntryxml = "BusesKeyBoardEntry.xml";
        private const string STR_ChannelsKeyBoardEntryxml = "ChannelsKeyBoardEntry.xml";
        private const string STR_KeyboardSource = "KeyboardSource";
        private const string STR_KeyEntry = "KeyEntry";
        private const string STR_KeyNameList = "KeyNameList";
        private const string STR_MonitorCtrl = "MonitorCtrl";
        private const string STR_MuteAssignments = "Mute Assignments";
        private const string STR_MuteGrpCtrl = "MuteGrpCtrl";
        private const string STR_Name = "Name";
        private const string STR_NewProjectName = "NewProjectName";
        private const string STR_NewShow = "New Show";
        private const string STR_NewTmp = "NewTmp";
        private const string STR_OldTmp = "OldTmp";
        private const string STR_Path = "Path";
        private const string STR_Percussion = "Percussion";
        private const string STR_ProjectAlreadyExists = "Project already exists!";
        private const string STR_ProjectName = "ProjectName";
        private const string STR_Sample = "Sample";
        private const string STR_Settings = "Settings_*";
        private const string STR_ShowActivate = "ShowActivate";
        private const string STR_ShowFileComment = "V{0} GalritraCDCEight: Timestamp {1}";
        private const string STR_ShowName = "ShowName";
        private const string STR_SorryButTheProjectCouldNotBeDeleted = "Sorry, but the project could not be deleted!";
        private const string STR_SorryCannotDeleteAProjectThatContainsShows = "Sorry, cannot delete a project with shows!";
        /// <summary>
        /// Given to the startup thread's Name property, so that thread can be told apart in a
        /// debugger's thread list.
        /// </summary>
        private const string STR_SurfaceStartupThread = "Surface Startup Thread";
        /// <summary>
        /// Shared by the assignment sets created in GoStartupThread,
        /// CreateAssignmentSetForRemoteCalls and CreateAssignmentSetForBridgeClientData. Each call
        /// builds its own AssignmentSet object under this one name.
        /// </summary>
        private const string STR_SystemAssignments = "System Assignments";
        private const string STR_SystemCtrl = "SystemCtrl";
        private const string STR_Text = "Text";
        private const string STR_TmpNew = "TmpNew";
        private const string STR_TmpOld = "TmpOld";
        private const string STR_Type = "Type";
        private const string STR_USBKey = "USBKey";
        private const string STR_VCAAssignments = "VCA Assignments";
        private const string STR_VcaGrpCtrl = "VcaGrpCtrl";
        private const string STR_VCASetup = "V C A   S E T U P";
        private const string STR_Xml = ".xml";
        #endregion

        #region Message Port
        /// <summary>
        /// Returned as a string because SendMeters assigns it straight to CommandMSG.Port for every
        /// SETMETER command.
        /// </summary>
        public static string MessagePortNo
        {
            get
            {
                return "5002";

            }
        }
        #endregion
        #region UDP Port
        public static string UDPportNo
        {
            get
            {
                return "5001";

            }
        }
        #endregion

        /// <summary>
        /// The constructor calls this before it sizes any array from BaseObject.MaxInputChannels or
        /// MaxOutputChannels, so GetConsoleSize runs before those counts are read.
        /// </summary>
        void InitAudioArrays()
        {
            BaseObject.GetConsoleSize();

        }
        #region Definitions
        /// <summary>
        /// Lookup from surface SV ID to its state variable. Incoming updates, subscriptions and the
        /// getters and setters all go through it, and SvMap exposes this same object.
        /// </summary>
        private readonly SvMapCentre svMap;
        /// <summary>
        /// InitializingChannelArrays fills this from DisplayedInputChannelMainNames. InitChannels
        /// then registers each element under consecutive IDs starting at Input_001_Name_VID.
        /// </summary>
        private readonly StateVarsString[] channels;    //* index == Host channel number
        /// <summary>
        /// Raw per-input meter bytes. The constructor sizes each array to MaxInputChannels and
        /// InitMeterBuffers fills it with 129.
        /// </summary>
        private readonly byte[] RawMeterBlockInputA;
        private readonly byte[] RawMeterBlockInputB;
        private readonly byte[] RawMeterBlockInputC;
        private readonly byte[] RawMeterBlockInputD;
        private readonly byte[] RawMeterBlockInputComp;
        /// <summary>
        /// Sized to twice MaxInputChannels, but InitMeterBuffers writes only the first
        /// MaxInputChannels slots. The remaining slots keep the array default of 0.
        /// </summary>
        private readonly byte[] RawMeterBlockInputGateState;

        /// <summary>
        /// The three output arrays hold twice MaxOutputChannels bytes. InitMeterBuffers sets only
        /// the first MaxOutputChannels entries of each to 129.
        /// </summary>
        private readonly byte[] RawMeterBlockOutputComp;
        private readonly byte[] RawMeterBlockOutput;
        private readonly byte[] RawMeterBlockLCR;

        /// <summary>
        /// Int counterpart of the input meter arrays, with one entry per input channel;
        /// InitMeterBuffers starts every entry at -127.
        /// </summary>
        private readonly int[] RawMeterBlockIA;
        /// <summary>
        /// Handler table that EntryPointMessage consults after it has decoded an update or dump; an
        /// ID with no entry changes its SV without running any code. AttachSv combines handlers
        /// with +=, while InitChannels and InitMisc assign through the indexer and so replace any
        /// earlier handler for that key.
        /// </summary>
        private readonly Dictionary<StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs, EventHandler<Event>> svFunctionMap;
        /// <summary>
        /// Receives the rack's left-surface running status through the 605 assignment in
        /// GoStartupThread. processLeftSurfaceRunning sets loaded when this reads 1.
        /// </summary>
        private StateVarsSwitch LeftSurfaceRunningSv = new StateVarsSwitch(0);
        private readonly StringBuilder xPath;

        /// <summary>
        /// Backing field for DM. The constructor stores this before any Init call runs, so a call
        /// to DM made during construction gets the object being built and does not start a second
        /// one.
        /// </summary>
        private static SamSurfaceDm instance;
        /// <summary>
        /// Both are assigned by CreateSurfaceObjects and stay null until then. GoStartupThread uses
        /// them to create the buses and channels assignment sets.
        /// </summary>
        public BusesCtrlObj BusesSetup;
        public ChannelCtlObj ChannelsSetup;
        public System.Windows.Controls.Menu mainMenu;
        /// <summary>
        /// Static flag read by AudioRackStatus_Function, whose status read only happens while the
        /// flag is false.
        /// </summary>
        private static bool AudioInitFlag;

        #region StateVars
        private readonly StateVarsSwitch Start_Of_AutoMationRecallSV = new StateVarsSwitch(0);
        private readonly StateVarsSwitch End_Of_AutoMationRecallSV = new StateVarsSwitch(0);

        /// <summary>
        /// Eight mute and sixteen VCA assignment-status switches, each starting at 255. InitVCAs
        /// registers the sixteen VCA ones under AssignVCAStatus_1 to _16.
        /// </summary>
        private readonly StateVarsSwitch AssignedMuteSetupSv1 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedMuteSetupSv2 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedMuteSetupSv3 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedMuteSetupSv4 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedMuteSetupSv5 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedMuteSetupSv6 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedMuteSetupSv7 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedMuteSetupSv8 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv1 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv10 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv11 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv12 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv13 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv14 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv15 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv16 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv2 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv3 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv4 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv5 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv6 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv7 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv8 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch AssignedVcaSetupSv9 = new StateVarsSwitch(255);

        /// <summary>
        /// Registered by InitLocals and filled through the 392 assignment. GoStartupThread polls it
        /// once a second until it reads ReadyNow.
        /// </summary>
        private readonly StateVarsSwitch AudioRackStatus = new StateVarsSwitch(0);
        private StateVarsSwitch RenameChannelWndCall = new StateVarsSwitch(0xF4);
        private StateVarsSwitch RenameBusWndCall = new StateVarsSwitch(0xF4);
        private StateVarsSwitch VCAWndCall = new StateVarsSwitch(0xF4);
        /// <summary>
        /// Each bus letter takes two consecutive entries of DisplayedOutputBusNames, left then
        /// right: bus A uses 0 and 1, bus B uses 2 and 3, and so on up to bus AB at 54 and 55.
        /// These are field initializers, so they run before the constructor body and before
        /// InitAudioArrays. The array must therefore already hold 56 names when the object is
        /// built.
        /// </summary>
        private readonly StateVarsString BusA_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[0]);
        /// <summary>
        /// Each bus also gets a left and a right control-mode switch and a width switch, all
        /// starting at 0.
        /// </summary>
        private readonly StateVarsSwitch BusA_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusA_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[1]);
        private readonly StateVarsSwitch BusA_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusA_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusB_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[2]);
        private readonly StateVarsSwitch BusB_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusB_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[3]);
        private readonly StateVarsSwitch BusB_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusB_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusC_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[4]);
        private readonly StateVarsSwitch BusC_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusC_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[5]);
        private readonly StateVarsSwitch BusC_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusC_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusD_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[6]);
        private readonly StateVarsSwitch BusD_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusD_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[7]);
        private readonly StateVarsSwitch BusD_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusD_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusE_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[8]);
        private readonly StateVarsSwitch BusE_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusE_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[9]);
        private readonly StateVarsSwitch BusE_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusE_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusF_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[10]);
        private readonly StateVarsSwitch BusF_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusF_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[11]);
        private readonly StateVarsSwitch BusF_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusF_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusG_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[12]);
        private readonly StateVarsSwitch BusG_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusG_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[13]);
        private readonly StateVarsSwitch BusG_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusG_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusH_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[14]);
        private readonly StateVarsSwitch BusH_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusH_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[15]);
        private readonly StateVarsSwitch BusH_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusH_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusI_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[16]);
        private readonly StateVarsSwitch BusI_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusI_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[17]);
        private readonly StateVarsSwitch BusI_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusI_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusJ_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[18]);
        private readonly StateVarsSwitch BusJ_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusJ_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[19]);
        private readonly StateVarsSwitch BusJ_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusJ_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusK_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[20]);
        private readonly StateVarsSwitch BusK_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusK_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[21]);
        private readonly StateVarsSwitch BusK_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusK_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusL_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[22]);
        private readonly StateVarsSwitch BusL_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusL_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[23]);
        private readonly StateVarsSwitch BusL_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusL_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusM_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[24]);
        private readonly StateVarsSwitch BusM_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusM_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[25]);
        private readonly StateVarsSwitch BusM_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusM_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusN_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[26]);
        private readonly StateVarsSwitch BusN_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusN_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[27]);
        private readonly StateVarsSwitch BusN_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusN_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusO_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[28]);
        private readonly StateVarsSwitch BusO_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusO_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[29]);
        private readonly StateVarsSwitch BusO_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusO_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusP_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[30]);
        private readonly StateVarsSwitch BusP_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusP_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[31]);
        private readonly StateVarsSwitch BusP_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusP_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusQ_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[32]);
        private readonly StateVarsSwitch BusQ_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusQ_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[33]);
        private readonly StateVarsSwitch BusQ_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusQ_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusR_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[34]);
        private readonly StateVarsSwitch BusR_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusR_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[35]);
        private readonly StateVarsSwitch BusR_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusR_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusS_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[36]);
        private readonly StateVarsSwitch BusS_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusS_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[37]);
        private readonly StateVarsSwitch BusS_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusS_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusT_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[38]);
        private readonly StateVarsSwitch BusT_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusT_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[39]);
        private readonly StateVarsSwitch BusT_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusT_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusU_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[40]);
        private readonly StateVarsSwitch BusU_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusU_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[41]);
        private readonly StateVarsSwitch BusU_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusU_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusV_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[42]);
        private readonly StateVarsSwitch BusV_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusV_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[43]);
        private readonly StateVarsSwitch BusV_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusV_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusW_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[44]);
        private readonly StateVarsSwitch BusW_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusW_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[45]);
        private readonly StateVarsSwitch BusW_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusW_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusX_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[46]);
        private readonly StateVarsSwitch BusX_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusX_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[47]);
        private readonly StateVarsSwitch BusX_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusX_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusY_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[48]);
        private readonly StateVarsSwitch BusY_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusY_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[49]);
        private readonly StateVarsSwitch BusY_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusY_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusZ_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[50]);
        private readonly StateVarsSwitch BusZ_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusZ_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[51]);
        private readonly StateVarsSwitch BusZ_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusZ_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusAA_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[52]);
        private readonly StateVarsSwitch BusAA_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusAA_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[53]);
        private readonly StateVarsSwitch BusAA_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusAA_WidthControl = new StateVarsSwitch(0);
        private readonly StateVarsString BusAB_LeftBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[54]);
        private readonly StateVarsSwitch BusAB_LeftControlMode = new StateVarsSwitch(0);
        private readonly StateVarsString BusAB_RightBusName = new StateVarsString(BaseObject.DisplayedOutputBusNames[55]);
        private readonly StateVarsSwitch BusAB_RightControlMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch BusAB_WidthControl = new StateVarsSwitch(0);
        /// <summary>
        /// One channel-mode switch per pair of inputs, 65 pairs covering inputs 1 to 130.
        /// InitChannels registers them under ChannelModeSV_001_002 onward, and AssignChannelMode
        /// links each one to rack SV 413 plus its pair index.
        /// </summary>
        private readonly StateVarsSwitch IpChannelMode_001_002 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_003_004 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_005_006 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_007_008 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_009_010 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_011_012 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_013_014 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_015_016 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_017_018 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_019_020 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_021_022 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_023_024 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_025_026 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_027_028 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_029_030 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_031_032 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_033_034 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_035_036 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_037_038 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_039_040 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_041_042 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_043_044 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_045_046 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_047_048 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_049_050 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_051_052 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_053_054 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_055_056 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_057_058 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_059_060 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_061_062 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_063_064 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_065_066 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_067_068 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_069_070 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_071_072 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_073_074 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_075_076 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_077_078 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_079_080 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_081_082 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_083_084 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_085_086 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_087_088 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_089_090 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_091_092 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_093_094 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_095_096 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_097_098 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_099_100 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_101_102 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_103_104 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_105_106 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_107_108 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_109_110 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_111_112 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_113_114 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_115_116 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_117_118 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_119_120 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_121_122 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_123_124 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_125_126 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_127_128 = new StateVarsSwitch(0);
        private readonly StateVarsSwitch IpChannelMode_129_130 = new StateVarsSwitch(0);

        #region Core Status

        /// <summary>
        /// Holds the core's meter block, which SendMeters reads. InitLocals registers it under
        /// GroupSampleRateCommit, so updates to that ID are what replace it. Its first value is a
        /// one-byte array, shorter than even the 16-byte header SendMeters checks for, so no meters
        /// go out until the core has sent a full block.
        /// </summary>
        private readonly StateVarsBlock Meterdata = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        /// <summary>
        /// Registered under GroupMeterModeCommit. MeterModes_Function logs its value.
        /// </summary>
        private readonly StateVarsByte MeterModes = new StateVarsByte(0);
        #endregion
        #region Mute Setup
        /// <summary>
        /// Eight mute-group blocks, each seeded with a single byte of 80.
        /// </summary>
        private readonly StateVarsBlock MuteBlockSv1 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock MuteBlockSv2 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock MuteBlockSv3 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock MuteBlockSv4 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock MuteBlockSv5 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock MuteBlockSv6 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock MuteBlockSv7 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock MuteBlockSv8 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        /// <summary>
        /// Registered by InitVCAs alongside VcaCLEAR_AllSv1, not by InitMutes.
        /// </summary>
        private readonly StateVarsSwitch MuteCLEAR_AllSv1 = new StateVarsSwitch(255);
        /// <summary>
        /// InitChannels registers this switch and VcaSetupMode under MutegrpSetupModeSV and
        /// VcaSetupModeSV.
        /// </summary>
        private readonly StateVarsSwitch MutegrpSetupMode = new StateVarsSwitch(0);
        private readonly StateVarsSwitch MuteResetSv1 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteResetSv2 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteResetSv3 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteResetSv4 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteResetSv5 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteResetSv6 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteResetSv7 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteResetSv8 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv1 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv2 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv3 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv4 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv5 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv6 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv7 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch MuteSetAllSv8 = new StateVarsSwitch(255);
        private readonly StateVarsString MuteSetupNameSv1 = new StateVarsString("");
        private readonly StateVarsString MuteSetupNameSv2 = new StateVarsString("");
        private readonly StateVarsString MuteSetupNameSv3 = new StateVarsString("");
        private readonly StateVarsString MuteSetupNameSv4 = new StateVarsString("");
        private readonly StateVarsString MuteSetupNameSv5 = new StateVarsString("");
        private readonly StateVarsString MuteSetupNameSv6 = new StateVarsString("");
        private readonly StateVarsString MuteSetupNameSv7 = new StateVarsString("");
        private readonly StateVarsString MuteSetupNameSv8 = new StateVarsString("");
        #endregion
        #region Vca Setup
        /// <summary>
        /// Sixteen VCA blocks, each seeded with a single byte of 80. InitVCAs registers them under
        /// VcaBlockSv1 to 16.
        /// </summary>
        private readonly StateVarsBlock VcaBlockSv1 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv10 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv11 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv12 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv13 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv14 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv15 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv16 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv2 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv3 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv4 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv5 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv6 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv7 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv8 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        private readonly StateVarsBlock VcaBlockSv9 = new StateVarsBlock(new byte[] {Convert.ToByte(80)});
        /// <summary>
        /// InitVCAs registers the reset, set-all and name SVs below under matching IDs 1 to 16, so
        /// each VCA number maps to one SV of each kind.
        /// </summary>
        private readonly StateVarsSwitch VcaCLEAR_AllSv1 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv1 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv10 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv11 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv12 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv13 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv14 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv15 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv16 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv2 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv3 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv4 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv5 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv6 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv7 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv8 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaResetSv9 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv1 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv10 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv11 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv12 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv13 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv14 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv15 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv16 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv2 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv3 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv4 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv5 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv6 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv7 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv8 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetAllSv9 = new StateVarsSwitch(255);
        private readonly StateVarsSwitch VcaSetupMode = new StateVarsSwitch(0);
        private readonly StateVarsString VcaSetupNameSv1 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv10 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv11 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv12 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv13 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv14 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv15 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv16 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv2 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv3 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv4 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv5 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv6 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv7 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv8 = new StateVarsString("");
        private readonly StateVarsString VcaSetupNameSv9 = new StateVarsString("");
        #endregion
        #endregion	//* State Vars
        #region Public variables
        public int LayerNo = 0;
        public int MeterEnd = 0;
        public bool SurfaceObjectsCreated = false;
        /// <summary>
        /// Set true by processLeftSurfaceRunning once the left surface reports 1; that handler only
        /// ever sets it to true.
        /// </summary>
        public bool loaded = false;
        /// <summary>
        /// Major and minor parts of the executing assembly's version, so for version a.b.c.d this
        /// holds "a.b". SystemVersion gives all four parts.
        /// </summary>
        public string Version = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() + "." + Assembly.GetExecutingAssembly().GetName().Version.Minor.ToString();
        public bool sendmeters = false;
        #endregion

        private readonly FileSystemWatcher watcher = new FileSystemWatcher();

        /// <summary>
        /// Cue and project SVs that InitMisc registers and CreateAssignmentSetForRemoteCalls links
        /// to rack SVs 393 to 411, 516 and 522. Only CueListStringRemoteCall and
        /// IsCurrentRemoteCall have handlers, and both are bound in InitMisc.
        /// </summary>
        private StateVarsSwitch LoadCueRemoteCall = new StateVarsSwitch(0);
        private StateVarsString CueListStringRemoteCall = new StateVarsString("");
        private StateVarsSwitch TotalNumberOfCues = new StateVarsSwitch(0);
        private StateVarsSwitch CurrentCueIndexGetCall = new StateVarsSwitch(0);

        private StateVarsString ProjectActiveName = new StateVarsString("");
        private StateVarsString ShowActiveName = new StateVarsString("");
        private StateVarsSwitch CueSelectionChangedCall = new StateVarsSwitch(0);
        private StateVarsSwitch IsCurrentRemoteCall = new StateVarsSwitch(0);
        private StateVarsSwitch NextCueRemoteCall = new StateVarsSwitch(0);
        private StateVarsString CueRenameRemoteCall = new StateVarsString("");
        private StateVarsSwitch CueDeleteRemoteCall = new StateVarsSwitch(0);
        private StateVarsSwitch CueAddRemoteCall = new StateVarsSwitch(0);
        private StateVarsSwitch CueUpdateRemoteCall = new StateVarsSwitch(0);
        private StateVarsSwitch CueInsertRemoteCall = new StateVarsSwitch(0);
        /// <summary>
        /// Linked to rack SV 412 by CreateAssignmentSetForBridgeClientData. Each update is handed
        /// to MyMainWindows.SendBCDToSocketThreads.
        /// </summary>
        private StateVarsString BridgeClientData = new StateVarsString("");
        /// <summary>
        /// Hundred-byte block registered under SafeIndication in InitMisc. Its handler passes the
        /// data to MyMainWindows.SendSafeIndication.
        /// </summary>
        private StateVarsBlock SafeIndication = new StateVarsBlock(new byte[100]);
        #endregion
        #region CTor
        /// <summary>
        /// Private, so instances come only through DM, which passes null. The steps run in a fixed
        /// order: array sizes come after InitAudioArrays, channel name SVs are built before
        /// InitChannels registers them, the SV maps are filled before CreateSurfaceObjects, and the
        /// parent loop runs last. MyDeviceManager is set to this early but ends as dm, which is
        /// null when built through DM; GoStartupThread sets it back to this before any assignment
        /// set uses it.
        /// </summary>
        private SamSurfaceDm(SamSurfaceDm dm) : base(dm)
        {
            // Stored first so that any call to DM made during the Init steps below returns this
            // object instead of constructing another.
            instance = this;

            InitAudioArrays();


            MyDeviceManager = this;
            Parent = this;
            // One name SV slot per input channel. The slots stay null until
            // InitializingChannelArrays fills them.
            channels = new StateVarsString[BaseObject.MaxInputChannels];
            RawMeterBlockInputC = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockInputB = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockInputA = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockIA = new int[BaseObject.MaxInputChannels];
            RawMeterBlockInputD = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockInputComp = new byte[BaseObject.MaxInputChannels];
            RawMeterBlockOutputComp = new byte[BaseObject.MaxOutputChannels * 2];
            RawMeterBlockOutput = new byte[BaseObject.MaxOutputChannels * 2];
            RawMeterBlockLCR = new byte[BaseObject.MaxOutputChannels * 2];
            RawMeterBlockInputGateState = new byte[BaseObject.MaxInputChannels * 2];
            // Starts unlocked, so EntryPointMessage and the ID-based HardwareEventFunction process
            // events right away.
            SurfaceLocked = false;

            // These are readonly fields, so they must be created here. The Init calls below write
            // SVs and handlers into svMap and svFunctionMap.
            svFunctionMap = new Dictionary<StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs, EventHandler<Event>>();
            svMap = SvMapCentre.Create();
            xPath = new StringBuilder();

            // Overwrites the this assigned above. When the object is built through DM, this sets
            // MyDeviceManager to null until GoStartupThread sets it back.
            MyDeviceManager = dm;

            // Registers the friendly assembly version as a string SV under ID 0, with no handler.
            // GoStartupThread writes the same text into it again through SetStringValue.
            AttachSv(0, new StateVarsString(Utils.GetFriendlyVersion(Assembly.GetExecutingAssembly())), null);

            // InitializingChannelArrays must come before InitChannels, which registers the
            // channels elements. With the order swapped, InitChannels would register slots that
            // are still null.
            InitMeterBuffers();
            InitializingChannelArrays();
            // The Init calls from here on register SVs and handlers, so EntryPointMessage can
            // route incoming updates as soon as construction ends.
            InitVCAs();
            InitMutes();
            InitBusses();
            InitChannels();
            InitLocals();
            InitAutomation();
            // Starts the 20 ms meter timer and builds the meter index maps. Ticks that fire before
            // any client asks for meters find BanksToSend empty and send nothing.
            InitMeters();
            InitMisc();
            // Runs after the SV maps are filled. It creates the child objects and sets Name, which
            // every later assignment uses as the surface object name.
            CreateSurfaceObjects();

            // Set the parent
            foreach (KeyValuePair<StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs, StateVars> variable in SvMap)
            {
                // Only SVs already in SvMap at this point get their Parent set here; this loop
                // does not cover SVs added later.
                variable.Value.Parent = this;
            }
        }
        /// <summary>
        /// 
        /// Set the Remote Calls SV in the list of SVs to send
        /// 
        /// </summary>
        

        public void CreateAssignmentSetForRemoteCalls()
        {
            // Builds one set of fourteen assignments. Each links a rack SV number to a cue or
            // project SV, passing the same surface ID in both surface positions, with no metering
            // and event mode None. Every surface ID used here was registered by InitMisc, so
            // incoming values land in existing SVs. GoStartupThread calls this after the ReadyNow
            // wait, once MyDeviceManager is this again.
            AssignmentSet setAsg = new AssignmentSet(STR_SystemAssignments, MyDeviceManager);
            string objname = Name;
            // Rack SV 404 feeds LoadCueRemoteCall. The calls below follow the same pattern, for
            // example 403 feeds the cue list string and 406 feeds the cue total.
            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 404, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.LoadCueRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.LoadCueRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // Cue Load Remote Call SV

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 403, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueListStringRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueListStringRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // Cue Remote Call SV

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 406, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.TotalNumberOfCuesSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.TotalNumberOfCuesSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // Cue Index SV

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 400, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CurrentCueIndexGetCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CurrentCueIndexGetCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // CurrentCueIndexGet

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 516, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ProjectActiveNameSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ProjectActiveNameSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);     // ProjectActiveNameSV

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 522, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ShowActiveNameSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ShowActiveNameSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // ShowActiveNameSv

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 405, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueSelectionChangedCall, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueSelectionChangedCall,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // CueSelectionChanged

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 393, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.NextCueRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.NextCueRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // NextCueRemoteCall

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 399, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.IsCurrentRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.IsCurrentRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // IsCurrentRemoteCall

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 407, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueRenameRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueRenameRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // CueRename 

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 411, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueDeleteRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueDeleteRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // CueDeleteRemoteCall

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 408, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueAddRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueAddRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // CueAddRemoteCall

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 409, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueUpdateRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueUpdateRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      //CueUpdateRemoteCall

            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 410, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueInsertRemoteCallSv, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueInsertRemoteCallSv,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      //CueInsertRemoteCall

            // All fourteen assignments are added before this point, so the set is activated as a
            // whole.
            setAsg.ActivateSet();
        }
        /// <summary>
        /// 
        /// Creates the Assignment Set for the Bridge Client Socket Callback
        /// 
        /// </summary>
        ///

        public void CreateAssignmentSetForBridgeClientData()
        {
            // Same pattern as CreateAssignmentSetForRemoteCalls, but with two assignments: rack SV
            // 412 to BridgeClientData, and rack SV 509 to surface ID 1.
            AssignmentSet setAsg = new AssignmentSet(STR_SystemAssignments, MyDeviceManager);
            string objname = Name;
            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 412, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.BridgeClientData, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.BridgeClientData,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // Bridge Client Data

            // Uses the plain number 1 in both surface positions rather than an enum member, so
            // whatever SV is registered under ID 1 receives rack SV 509.
            setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 509, 1, 1,
                Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);      // Event Raiser Object and Raise Indication

            setAsg.ActivateSet();
        }
        #endregion
        #region DTor
        /// <summary>
        /// The finalizer passes false to Dispose, following the standard dispose pattern for a call
        /// that does not come from Dispose().
        /// </summary>
        ~SamSurfaceDm()
        {
            Dispose(false);
        }
        #endregion

        #region Startup

        /// <summary>
        /// This function starts a second thread, separate from Galritra.exe
        /// </summary>
        private Thread startupThread;

        /// <summary>
        /// Override called when the audio rack is running. It only starts the named startup thread
        /// and returns, so the waiting loop in GoStartupThread never blocks the caller. A failure
        /// to create or start the thread is logged with a stack dump. Each call starts a new thread
        /// and replaces startupThread.
        /// </summary>
        public override void AudioRackRunning()
        {
            try
            {
                startupThread = new Thread(GoStartupThread);
                startupThread.Name = STR_SurfaceStartupThread;
                startupThread.Start();
            }
            catch (Exception ex)
            {
                Logger.Write("Startup Thread Error", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }
        }

        DispatcherTimer timerStartupStatus = new DispatcherTimer();

        #endregion

        #region Handle properties
        /// <summary>
        /// Seed for new handler entries in AttachSv. Delegates are immutable, so each entry copies
        /// SvEvent's handler list as it stands at attach time. Later subscriptions to SvEvent do
        /// not reach entries already made.
        /// </summary>
        private static event EventHandler<Event> SvEvent;

        /// <summary>
        /// Lazy singleton access: the first get builds the instance with a null device-manager
        /// argument. The setter ignores the value it is given and only clears the field, so the
        /// next get constructs a fresh instance.
        /// </summary>
        public static SamSurfaceDm DM
        {
            get
            {
                return instance ?? (instance = new SamSurfaceDm(null));
            }
            set
            {
                instance = null;
            }
        }

        /// <summary>
        /// Handle counter. It starts at 0 and CreateSurfaceObjects post-increments it for each
        /// object, so on a first run the surface gets 0, AutomationCtrl 1, ChannelsSetup 2 and
        /// BusesSetup 3.
        /// </summary>
        public ushort CurrentHandle { get; set; }

        /// <summary>
        /// Window that receives the SafeIndication, BridgeClientData and cue remote-call data.
        /// Those handlers dereference it, so it must be set before the matching SVs update.
        /// </summary>
        public MainWindow MyMainWindows { get; set; }

        public Task RecallLastCueTask { get; set; }

        public Task RecallNextCueTask { get; set; }

        /// <summary>
        /// Passes straight through to AutomationController, so it can only be used after
        /// CreateSurfaceObjects has created that object.
        /// </summary>
        public bool SingleAssignments
        {
            get
            {
                return AutomationController.SingleAssignments;
            }
            set
            {
                AutomationController.SingleAssignments = value;
            }
        }

        /// <summary>
        /// Static, so the lock state is shared by whatever instance DM holds. While it is true,
        /// EntryPointMessage still decodes updates into SVs but runs no handler, and the ID-based
        /// HardwareEventFunction drops events.
        /// </summary>
        private static bool SurfaceLocked { get; set; }

        /// <summary>
        /// Full four-part version: for assembly version a.b.c.d this returns "a.b.c.d", unlike the
        /// two-part Version field.
        /// </summary>
        public static string SystemVersion
        {
            get
            {
                System.Version version = Assembly.GetExecutingAssembly().GetName().Version;
                return string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);
            }
        }

        /// <summary>
        /// Created by CreateSurfaceObjects. GoStartupThread calls AddHardwareEventsIn and
        /// AudioRackRunning on it.
        /// </summary>
        public AutomationCtrlObj AutomationController { get; set; }

        /// <summary>
        /// Device manager reference passed to every AssignmentSet built here. The constructor and
        /// GoStartupThread decide when it holds this and when it holds null.
        /// </summary>
        private SamSurfaceDm MyDeviceManager { get; set; }

        public SvMapCentre SvMap
        {
            get
            {
                return svMap;
            }
        }

        #endregion

        #region GPIO Variables
        #endregion
        #region Startup
        /// <summary>
        /// Body of the startup thread. In order, it marks audio as running and points
        /// MyDeviceManager and Parent at this, activates the system assignments, hooks hardware
        /// events and channel modes, and tells the automation controller the rack is running. It
        /// then polls AudioRackStatus every second until ReadyNow, and finally creates the buses,
        /// channels, remote-call and bridge-client assignment sets. If the rack never reports
        /// ReadyNow, the thread stays in the loop and those last sets are never created. Any
        /// exception ends the thread with a critical log entry and a stack dump.
        /// </summary>
        private void GoStartupThread()
        {
            try
            {
                Logger.Write("Running Startup Thread", GalritraClassLib.Properties.ClassSettings.Default.ProcessName,
                            0, 0, TraceEventType.Information);
                AudioRunningFlag = true;
                MyDeviceManager = this;
                Parent = this;
                #region Additional Assignment
                // The rack status assignment (392) must be part of this set, because the wait loop
                // below ends only when that value arrives through it.
                var setAsg = new AssignmentSet(STR_SystemAssignments, MyDeviceManager);
                string objname = Name;
                setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 376, 6, 6,
                                                         Message.eConnectionControlCodes.NoMetering);    // System Online
                setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 392, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus,
                                                               Message.eConnectionControlCodes.NoMetering);    // AudioRack DeviceStatus LCD
                setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 605, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.LeftSurfaceRunning_SV, (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.LeftSurfaceRunning_SV,
                                                                        Message.eConnectionControlCodes.NoMetering);    // Left end Power Control Status
                setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 595, 0, 0,
                                                                        Message.eConnectionControlCodes.NoMetering);    // Remote Ethernet Shutdown
                // Passes INT_NotSubscribed where the other assignments pass a surface ID, and uses
                // the Connect control code instead of NoMetering. Surface ID 94 receives the
                // block.
                setAsg.AddAssignment(objname, Globals.STR_AudioRackName, 700, INT_NotSubscribed, 94,
                                                                        Message.eConnectionControlCodes.Connect);    // Meter block, engine to device only

                // The version text is written once before activation and once more after
                // AssignChannelMode.
                SetStringValue(0, Utils.GetFriendlyVersion(Assembly.GetExecutingAssembly()));

                setAsg.ActivateSet();
                // Hardware event hookup and channel-mode assignments are set up only after the
                // system set has been activated.
                AutomationController.AddHardwareEventsIn();
                // AssignChannelMode activates its own set under the bus-assignments name, linking
                // rack SV 413 onward to the channel-mode SVs.
                AssignChannelMode();
                SetStringValue(0, Utils.GetFriendlyVersion(Assembly.GetExecutingAssembly()));
                AutomationController.AudioRackRunning();
                // Casts the byte switch value to AudioDeviceStatus. The loop re-reads it every
                // second and logs each wait.
                Globals.AudioDeviceStatus AudioRackSV = (Globals.AudioDeviceStatus)GetSwitchValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus);
                while (AudioRackSV != Globals.AudioDeviceStatus.ReadyNow)
                {
                    Logger.Write("Waiting Globals.AudioDeviceStatus.Ready");
                    Thread.Sleep(1000);
                    AudioRackSV = (Globals.AudioDeviceStatus)GetSwitchValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus);
                }

                // Re-reads the status after the loop. Because the loop only exits on ReadyNow,
                // this check logs the ready message.
                Globals.AudioDeviceStatus AudioRackStatus =
                    (Globals.AudioDeviceStatus)GetSwitchValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus);
                if (AudioRackStatus == Globals.AudioDeviceStatus.ReadyNow)
                {
                    Logger.Write(" AudioRackStatus is ReadyNow");
                }

                #endregion

                // Created the Assesment Sets for the Central Layout
                // This needs to be done here after the System has been started
                // and established connections to the core
                BusesSetup.CreateAssignmentSetForBusesSetup(MyDeviceManager.BusesSetup.Name);
                ChannelsSetup.CreateAssignmentSetForChannelsSetup(MyDeviceManager.ChannelsSetup.Name);
                // The cue remote calls and the bridge's client data need the device manager set above.
                CreateAssignmentSetForRemoteCalls();
                CreateAssignmentSetForBridgeClientData();
            }
            catch (Exception ex)
            {
                // Logs at Critical level under EcoProp.ProcessName, unlike the ClassSettings
                // process name the other catch blocks in this class use.
                Logger.Write($"Exception {ex}", EcoProp.ProcessName,
                 0, 0, TraceEventType.Critical);
                dumpStack();
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Registers this object and its three children in both ObjectHandleMap and ObjectNameMap,
        /// taking handles from CurrentHandle. Each child is constructed with this as its argument,
        /// then the object initializer sets its Handle and Name, and AddObject records it. On any
        /// exception the error is logged, the stack dumped and SurfaceObjectsCreated set to false;
        /// children already added stay in the maps.
        /// </summary>
        public void CreateSurfaceObjects()
        {
            // Post-increment: the surface takes the current counter value (0 on first use) and the
            // counter moves on to the next value.
            Handle = CurrentHandle++;
            Name = STR_CentreSurface;
            ObjectHandleMap.Add(Handle, this);
            ObjectNameMap.Add(Name, this);
            try
            {
                AutomationController = (AutomationCtrlObj)AddObject(new AutomationCtrlObj(this)
                {
                    Handle = CurrentHandle++,
                    Name = STR_AutomationCtrl
                });
                ChannelsSetup = (ChannelCtlObj)AddObject(new ChannelCtlObj(this)
                {
                    Handle = CurrentHandle++,
                    Name = STR_ChannelsSetup
                });
                BusesSetup = (BusesCtrlObj)AddObject(new BusesCtrlObj(this)
                {
                    Handle = CurrentHandle++,
                    Name = STR_BusesSetup
                });
                Console.WriteLine("continued...");
                SurfaceObjectsCreated = true;
            }
            catch (Exception ex)
            {
                Logger.Write("CenterSurface Error in CreateSurfaceObjects");
                Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
                SurfaceObjectsCreated = false;
            }
        }

        /// <summary>
        /// Records the object under its handle and its name, then returns the same reference so the
        /// caller can cast it to its concrete type in one expression. Handle and Name must be set
        /// before the call.
        /// </summary>
        private BaseObject AddObject(BaseObject obj)
        {
            ObjectHandleMap.Add(obj.Handle, obj);
            ObjectNameMap.Add(obj.Name, obj);
            return obj;
        }

        #region Max Values
        private const int INT_MaxMetersBrightness = 697;
        private const int INT_MaxSurfaceBrightness = 697;
        #endregion

        public void DisplayActiveShow()
        {
        }

        public void DisplayActiveShowCueWindow()
        {
        }

        /// <summary>
        /// Builds a one-byte zero state-variable update under CoreState_SamSurfaceHW_SWSv. It is
        /// addressed to the automation controller's centre touch-screen handle on the bridge server
        /// and sent with DM.SendMessage. AutomationController must already exist.
        /// </summary>
        public void UpdateHWSwitches()
        {
            DataMsg message = new DataMsg();
            message.DataBlock = new byte[] {0x00};
            message.MessageType = Message.eMsgType.StateVariableUpdate;
            message.DestServerID = Message.eServerIDs.ServerBridge;
            message.SourceServerID = Message.eServerIDs.ServerBridge;
            message.DestHandle = DM.AutomationController.CentreTouchScreenHandle;
            message.SvParamID = (UInt16)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CoreState_SamSurfaceHW_SWSv;
            DM.SendMessage(message);

        }
        #endregion

        #region Overrides
        public override void CallUsbWriteFunction(int device, byte[] data)
        {
        }

        /// <summary>
        /// Routes outgoing messages. A message whose destination server is this device's own server
        /// ID goes straight to the local object with that handle, without using sockets. Every
        /// other message goes to ClientServer.SendClientMessage, and its return value is passed
        /// back. A local handle missing from ObjectHandleMap leaves destObj null, so the call
        /// throws; the catch logs it, dumps the stack and returns 0, the same value as a successful
        /// local delivery.
        /// </summary>
        public override int DmSendMessage(Message mess)
        {
            Int32 retVal;
            try
            {
                if (mess.DestServerID == DeviceServerID)
                {
                    // uses the DeviceManager object to send the message thru the Sockets
                    // to the backend server
                    // if the source server ID is equal to the DeviceServerID of the object
                    // it will use the internal ObjectHandleMap to route the message
                    // to the Local object based on the Handle of the Object. 
                    ObjectHandleMap.TryGetValue(mess.DestHandle, out var destObj);
                    destObj.EntryPointMessage(mess);
                    retVal = 0;
                }
                else
                {
                    retVal = ClientServer.SendClientMessage(mess);
                }
            }
            catch (Exception exError)
            {
                Logger.Write(exError.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
                retVal = 0;
            }
            return retVal;
        }
        /// <summary>
        /// Incoming message dispatcher. Messages for another handle go to the base class. For this
        /// handle, updates and dumps are decoded into the SV with that ID; then, unless the surface
        /// is locked, the handler from svFunctionMap runs on the dispatcher thread with a null
        /// sender. A subscribe request ties one of this object's SVs to an audio SV. SubscribeEvent
        /// is accepted and ignored, and any other type goes to the base. Errors are logged as a
        /// missing SV. Every path returns 0.
        /// </summary>
        public override UInt16 EntryPointMessage(Message message)
        {
            if (message.DestHandle != Handle)
            {
                base.EntryPointMessage(message);
                return 0;
            }
            else

                try
                {
                    switch (message.MessageType)
                    {
                        case Message.eMsgType.StateVariableUpdate:
                            // The SV parameter ID is cast to the surface enum. The value is
                            // decoded first, so the SV holds the new data even when the surface is
                            // locked or no handler exists.
                            var statevar = (StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs)message.SvParamID;
                            DecodeMessage(message, GetSV(statevar));
                            // The log shows SurfaceLocked as it stands after this message's data
                            // has been decoded.
                            if (statevar == StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CommandLockSurface)
                                Logger.Write($"CommandLockSurface = '{SurfaceLocked}'");
                            if (!SurfaceLocked)
                            {
                                if (svFunctionMap.TryGetValue(statevar, out EventHandler<Event> handler))
                                {
                                    // ExecuteOnDispatcherThread runs the handler on the
                                    // dispatcher, where the MyMainWindows calls run. statevar is a
                                    // fresh local for each message, so the lambda sees this
                                    // message's ID.
                                    ExecuteOnDispatcherThread(() => handler(null, new Event(statevar)));
                                }
                            }

                            break;
                        case Message.eMsgType.StateVariableDump:
                            // Dumps follow the same path as updates, without the lock-state log
                            // line.
                            var statevarDump = (StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs)message.SvParamID;
                            DecodeMessage(message, GetSV(statevarDump));
                            if (!SurfaceLocked)
                            {
                                if (svFunctionMap.TryGetValue(statevarDump, out EventHandler<Event> handler))
                                {
                                    ExecuteOnDispatcherThread(() => handler(null, new Event(statevarDump)));
                                }
                            }
                            break;
                        case Message.eMsgType.StateVariableSubscribe:
                            // The cast works only for subscribe messages of this type; any other
                            // type throws and is logged by the catch.
                            var surfaceSubscriptionMsg = (SurfaceSubscriptionMsg)message;
                            // Looks up this object's own SV named by SurfaceSubscriberSvID. When
                            // GetSV returns null, sv?. skips the subscription without an error.
                            StateVars sv = GetSV((StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs)surfaceSubscriptionMsg.SurfaceSubscriberSvID);
                            sv?.SubscribeTo(surfaceSubscriptionMsg.AudioSubscriberSvID,
                                surfaceSubscriptionMsg.AudioSubscriberHandle,
                                surfaceSubscriptionMsg.AudioServerID);
                            break;
                        case Message.eMsgType.SubscribeEvent:
                            // Indicates that this object is an ObjectEvent and someone is trying to
                            // Subscribe to the events
                            // Object Events will always have the SV class hooked to an object.

                            break;
                        default:
                            base.EntryPointMessage(message);
                            break;
                    }
                }
                catch (Exception exError)
                {
                    Logger.Write("Can't find SV in this SurfaceDm object", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                    Logger.Write(exError.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                    dumpStack();
                }

            return 0;
        }

        /// <summary>
        /// Name-based hardware event entry: finds the object by tag name and passes it the data.
        /// Unlike the ID-based overload, it does not check SurfaceLocked. An unknown name leaves
        /// hardwareObject null, and a name bound to a non-SurfaceObject fails the cast; in either
        /// case the catch logs the tag and dumps the stack.
        /// </summary>
        public override void HardwareEventFunction(string tagName, byte[] dataBlock, BaseObject.HardwareEventIds hardwareID)
        {
            try
            {
                ObjectNameMap.TryGetValue(tagName, out BaseObject hardwareObject);
                SurfaceObject surfaceObject = (SurfaceObject)hardwareObject;
                surfaceObject.HardwareEvent(dataBlock, hardwareID);
            }
            catch (Exception ex)
            {
                Logger.Write($"Can't Find Hardware Object [{tagName}]", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }
        }

        /// <summary>
        /// ID-based hardware event entry: maps the hardware ID to a tag through HardwareEventMap,
        /// then the tag to an object. IDs or tags that are not mapped are dropped silently, and all
        /// events are ignored while SurfaceLocked is true.
        /// </summary>
        public override void HardwareEventFunction(byte[] dataBlock, BaseObject.HardwareEventIds hardwareID)
        {
            if (!SurfaceLocked)
            {
                try
                {
                    if (HardwareEventMap.TryGetValue(hardwareID, out string tagName))
                    {
                        if (ObjectNameMap.TryGetValue(tagName, out BaseObject hardwareObject))
                        {
                            ((SurfaceObject)hardwareObject).HardwareEvent(dataBlock, hardwareID);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write($"Can't Find Hardware Object [{hardwareID}]", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                    Logger.Write(ex.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                    dumpStack();
                }
            }
        }
        #endregion

        #region Assignment

        /// <summary>
        /// Links a surface control to an audio SV. First it sends an AudioSubscriptionMsg to the
        /// audio object found by channel name, naming the control's handle and status SV as the
        /// subscriber for audioSubscriberSvID. Then, unless surfaceEventSvID is 65535, it sends a
        /// SurfaceSubscriptionMsg to the control, carrying the event SV, the audio SV and handle,
        /// and the event mode. An unknown control name sends nothing.
        /// </summary>
        public override void AssignControlToAudio(string surfaceCtrlName, string audioChannelName,
            UInt16 audioSubscriberSvID, UInt16 surfaceEventSvID, UInt16 surfaceStatusSvID, Message.eEventMode EventMode)
        {
            try
            {
                ObjectNameMap.TryGetValue(surfaceCtrlName, out BaseObject surfaceCtrl);
                if (surfaceCtrl != null)
                {
                    var assignSubscription = new AudioSubscriptionMsg
                    {
                        SrcHandle = Handle,
                        DestHandle = GetAudioHandle(audioChannelName),
                        SourceServerID = DeviceServerID,
                        AudioSubscriberSvID = audioSubscriberSvID,
                        SurfaceSubscriberSvID = surfaceStatusSvID,
                        SurfaceSubscriberHandle = surfaceCtrl.Handle
                    };
                    DmSendMessage(assignSubscription);

                    if (surfaceEventSvID != INT_NotSubscribed)
                    {

                        // DestServerID equals DeviceServerID, so DmSendMessage delivers this
                        // request to the control through ObjectHandleMap and not over the socket
                        // link.
                        var setupRequest = new SurfaceSubscriptionMsg
                        {
                            SrcHandle = Handle,
                            DestHandle = surfaceCtrl.Handle,
                            SourceServerID = DeviceServerID,
                            DestServerID = DeviceServerID,
                            SurfaceSubscriberSvID = surfaceEventSvID,
                            AudioSubscriberSvID = audioSubscriberSvID,
                            AudioSubscriberHandle = GetAudioHandle(audioChannelName),
                            EventMode = EventMode
                        };
                        DmSendMessage(setupRequest);
                    }
                }
            }
            catch (Exception exError)
            {
                Logger.Write("Assignment Error", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                Logger.Write(exError.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }
        }
        #region Sv
        /// <summary>
        /// Registers sv under svID unless that ID is already taken; in that case the new SV is
        /// discarded, but a handler is still attached to the existing entry. On first use the
        /// handler entry is created from SvEvent's current list, and the handler is then combined
        /// with +=, so attaching the same handler twice makes it run twice. Errors are logged with
        /// the ID and a stack dump.
        /// </summary>
        private void AttachSv(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID, StateVars sv,
            EventHandler<Event> handler = null)
        {
            try
            {
                if (!svMap.ContainsKey(svID))
                {
                    svMap.Add(svID, sv);
                }

                if (handler != null)
                {
                    if (!svFunctionMap.ContainsKey(svID))
                    {
                        // Need to assign the default event....
                        svFunctionMap.Add(svID, SvEvent);
                    }

                    svFunctionMap[svID] += handler;
                }
            }
            catch (Exception any)
            {
                Logger.Write(string.Format("ex:{0}, svID:{1}", any, svID));
                dumpStack();
            }
        }

        /// <summary>
        /// The three Attach helpers each create a fresh SV of their kind (empty string, switch 0,
        /// or gain defaultgain) and pass it to AttachSv, so they register nothing new when the ID
        /// is already present.
        /// </summary>
        public void AttachStringSv(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID,
            EventHandler<Event> handler = null)
        {
            AttachSv(svID, new StateVarsString(string.Empty), handler);
        }

        public void AttachSwitchSv(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID,
            EventHandler<Event> handler = null)
        {
            AttachSv(svID, new StateVarsSwitch(0), handler);
        }

        /// <summary>
        /// The default gain is 0 unless the caller passes a value.
        /// </summary>
        public void AttachGainSv(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID,
            float defaultgain = 0, EventHandler<Event> handler = null)
        {
            AttachSv(svID, new StateVarsGain(defaultgain), handler);
        }

        /// <summary>
        /// Looks up the input fader reply object in AutomationController.IPFaderArray, using
        /// channel as the index unchanged.
        /// </summary>
        public AutoInputFaderRplyObj GetIPFaderArray(int channel)
        {
            return AutomationController.IPFaderArray[channel];
        }

        /// <summary>
        /// Virtual, so a derived device can resolve IDs differently; this version defers to
        /// SvMapCentre.GetSV.
        /// </summary>
        public virtual StateVars GetSV(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID)
        {
            return SvMap.GetSV(svID);
        }

        /// <summary>
        /// Reads a switch value through SvMapCentre. GoStartupThread uses it to poll
        /// AudioRackStatus.
        /// </summary>
        public byte GetSwitchValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID)
        {
            return svMap.GetSwitchValue(svID);
        }

        /// <summary>
        /// Sets and notifies only when the ID is registered; an unknown ID is ignored. The cast
        /// assumes a string SV, so an ID that holds another kind of SV throws InvalidCastException.
        /// </summary>
        public void SetStringValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID, string newDataValue)
        {
            if (SvMap.TryGetValue(svID, out StateVars sv))
            {
                ((StateVarsString)sv).SetAndNotify(newDataValue);
            }
        }

        public void SetGainValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID, float newDataValue)
        {
        }

        public void SetSwitchValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs svID, byte newDataValue)
        {
        }

        public void SetSystemControllerBusName(string str)
        {
        }

        public void SetSystemControllerChannelName(string str)
        {
        }
        #endregion

        /// <summary>
        /// Reverse of AssignControlToAudio: an AudioUnSubscribeMsg to the audio object, then,
        /// unless the event ID is 65535, a local SurfaceUnSubscribeMsg to the control. An unknown
        /// control name leaves surfaceCtrl null, so reading its Handle throws before anything is
        /// sent. Errors here are logged under "General" without a stack dump.
        /// </summary>
        public override void UnAssignControlToAudio(string SurfaceCtrlName, string AudioChannelName,
            UInt16 AudioSubscriberSvID, UInt16 SurfaceEventSvID, UInt16 SurfaceStatusSvID)
        {
            try
            {
                ObjectNameMap.TryGetValue(SurfaceCtrlName, out BaseObject surfaceCtrl);
                var unassignSubscription = new AudioUnSubscribeMsg
                {
                    SrcHandle = Handle,
                    DestHandle = GetAudioHandle(AudioChannelName),
                    SourceServerID = DeviceServerID,
                    AudioSubscriberSvID = AudioSubscriberSvID,
                    SurfaceSubscriberSvID = SurfaceStatusSvID,
                    SurfaceSubscriberHandle = surfaceCtrl.Handle
                };
                DmSendMessage(unassignSubscription);
                if (SurfaceEventSvID != INT_NotSubscribed)
                {
                    // need to unrequest the Event Subscription
                    var unsubscribeRequest = new SurfaceUnSubscribeMsg
                    {
                        SrcHandle = Handle,
                        DestHandle = surfaceCtrl.Handle,
                        SourceServerID = DeviceServerID,
                        DestServerID = DeviceServerID,
                        AudioSubscriberSvID = AudioSubscriberSvID,
                        SurfaceSubscriberSvID = SurfaceEventSvID,
                        AudioSubscriberHandle = GetAudioHandle(AudioChannelName)
                    };
                    DmSendMessage(unsubscribeRequest);
                }
            }
            catch (Exception exError)
            {
                Logger.Write($"UnAssignment Error", "General");
                Logger.Write($"{exError.ToString()}", "General");
            }
        }

        #endregion

        #region Function handlers

        #region Global Assignment

        /// <summary>
        /// Adds one assignment per input pair, MaxInputChannels / 2 in all, linking rack SV 413 + n
        /// to surface ID ChannelModeSV_001_002 + n. For n = 0 that is 413 to ChannelModeSV_001_002;
        /// for n = 4 it is 417 to the ID four places on. The arithmetic relies on the channel-mode
        /// IDs being consecutive in the enum. With an odd channel count, integer division leaves
        /// the last channel without a pair.
        /// </summary>
        private void AssignChannelMode()
        {
            AssignmentSet setAsg = new AssignmentSet(STR_BusAssignments, MyDeviceManager);
            for (UInt16 iCount = 0; iCount < (BaseObject.MaxInputChannels / 2); iCount++)
            {
                setAsg.AddAssignment(Name, Globals.STR_AudioRackName, (UInt16)(413 + iCount), (UInt16)(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_001_002 + iCount),
                    (UInt16)(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_001_002 + iCount),
                                     Message.eConnectionControlCodes.NoMetering, Message.eEventMode.None);
            }

            setAsg.ActivateSet();
        }

        /// <summary>
        /// Shorthand for an assignment whose surface SV serves as both the event and the status ID,
        /// with no metering.
        /// </summary>
        private void AddAssign(AssignmentSet setAsg, StateVariablesIds.StateVariableIDs.AudioDeviceIDs audioSubscriberSvID, StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs surfaceSvID)
        {
            setAsg.AddAssignment(Name, Globals.STR_AudioRackName, (UInt16)audioSubscriberSvID, (UInt16)surfaceSvID, (UInt16)surfaceSvID, Message.eConnectionControlCodes.NoMetering);
        }

        private void SetChannelMode(object sender, Event e)
        {
        }
        #endregion


        #region MISC Assignments
        /// <summary>
        /// Registers the meter block under GroupSampleRateCommit, the meter mode under
        /// GroupMeterModeCommit, and the rack status. These calls use SvMap.Add directly instead of
        /// AttachSv, so no duplicate check or handler is involved.
        /// </summary>
        private void InitLocals()
        {
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.GroupSampleRateCommit, Meterdata);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.GroupMeterModeCommit, MeterModes);

            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus, AudioRackStatus);
        }

        /// <summary>
        /// Registers the sixteen VCA assignment-status, reset, set-all, block and name SVs under
        /// their matching numbered IDs, plus the VCA and mute clear-all switches. None of them gets
        /// a handler here, so their updates only change the stored value.
        /// </summary>
        private void InitVCAs()
        {
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_1, AssignedVcaSetupSv1);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_2, AssignedVcaSetupSv2);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_3, AssignedVcaSetupSv3);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_4, AssignedVcaSetupSv4);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_5, AssignedVcaSetupSv5);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_6, AssignedVcaSetupSv6);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_7, AssignedVcaSetupSv7);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_8, AssignedVcaSetupSv8);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_9, AssignedVcaSetupSv9);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_10, AssignedVcaSetupSv10);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_11, AssignedVcaSetupSv11);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_12, AssignedVcaSetupSv12);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_13, AssignedVcaSetupSv13);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_14, AssignedVcaSetupSv14);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_15, AssignedVcaSetupSv15);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AssignVCAStatus_16, AssignedVcaSetupSv16);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv1, VcaResetSv1);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv2, VcaResetSv2);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv3, VcaResetSv3);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv4, VcaResetSv4);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv5, VcaResetSv5);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv6, VcaResetSv6);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv7, VcaResetSv7);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv8, VcaResetSv8);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv9, VcaResetSv9);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv10, VcaResetSv10);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv11, VcaResetSv11);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv12, VcaResetSv12);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv13, VcaResetSv13);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv14, VcaResetSv14);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv15, VcaResetSv15);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaResetSv16, VcaResetSv16);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv1, VcaSetAllSv1);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv2, VcaSetAllSv2);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv3, VcaSetAllSv3);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv4, VcaSetAllSv4);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv5, VcaSetAllSv5);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv6, VcaSetAllSv6);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv7, VcaSetAllSv7);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv8, VcaSetAllSv8);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv9, VcaSetAllSv9);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv10, VcaSetAllSv10);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv11, VcaSetAllSv11);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv12, VcaSetAllSv12);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv13, VcaSetAllSv13);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv14, VcaSetAllSv14);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv15, VcaSetAllSv15);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetAllSv16, VcaSetAllSv16);

            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaCLEAR_AllSv1, VcaCLEAR_AllSv1);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.MuteCLEAR_AllSv1, MuteCLEAR_AllSv1);

            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv1, VcaBlockSv1);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv2, VcaBlockSv2);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv3, VcaBlockSv3);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv4, VcaBlockSv4);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv5, VcaBlockSv5);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv6, VcaBlockSv6);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv7, VcaBlockSv7);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv8, VcaBlockSv8);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv9, VcaBlockSv9);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv10, VcaBlockSv10);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv11, VcaBlockSv11);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv12, VcaBlockSv12);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv13, VcaBlockSv13);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv14, VcaBlockSv14);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv15, VcaBlockSv15);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaBlockSv16, VcaBlockSv16);

            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv1, VcaSetupNameSv1);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv2, VcaSetupNameSv2);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv3, VcaSetupNameSv3);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv4, VcaSetupNameSv4);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv5, VcaSetupNameSv5);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv6, VcaSetupNameSv6);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv7, VcaSetupNameSv7);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv8, VcaSetupNameSv8);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv9, VcaSetupNameSv9);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv10, VcaSetupNameSv10);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv11, VcaSetupNameSv11);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv12, VcaSetupNameSv12);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv13, VcaSetupNameSv13);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv14, VcaSetupNameSv14);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv15, VcaSetupNameSv15);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupNameSv16, VcaSetupNameSv16);
        }

        private void InitMutes()
        {
        }
        #endregion
        #region Automation
        private void InitAutomation()
        {
        }
        #endregion
        #region Busses Setup

        private void InitBusses()
        {
        }

        #endregion
        #region Channels Setup

        /// <summary>
        /// Registers the 65 channel-mode switches and the VCA and mute-group setup-mode switches,
        /// binds SetChannelMode to each channel-mode ID, and registers one name SV per input
        /// channel. Name IDs are Input_001_Name_VID + i, so channel index 0 gets Input_001_Name_VID
        /// and index 9 gets the ID nine places on; this also relies on consecutive enum values.
        /// </summary>
        private void InitChannels()
        {
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_001_002, IpChannelMode_001_002);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_003_004, IpChannelMode_003_004);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_005_006, IpChannelMode_005_006);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_007_008, IpChannelMode_007_008);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_009_010, IpChannelMode_009_010);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_011_012, IpChannelMode_011_012);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_013_014, IpChannelMode_013_014);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_015_016, IpChannelMode_015_016);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_017_018, IpChannelMode_017_018);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_019_020, IpChannelMode_019_020);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_021_022, IpChannelMode_021_022);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_023_024, IpChannelMode_023_024);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_025_026, IpChannelMode_025_026);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_027_028, IpChannelMode_027_028);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_029_030, IpChannelMode_029_030);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_031_032, IpChannelMode_031_032);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_033_034, IpChannelMode_033_034);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_035_036, IpChannelMode_035_036);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_037_038, IpChannelMode_037_038);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_039_040, IpChannelMode_039_040);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_041_042, IpChannelMode_041_042);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_043_044, IpChannelMode_043_044);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_045_046, IpChannelMode_045_046);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_047_048, IpChannelMode_047_048);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_049_050, IpChannelMode_049_050);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_051_052, IpChannelMode_051_052);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_053_054, IpChannelMode_053_054);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_055_056, IpChannelMode_055_056);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_057_058, IpChannelMode_057_058);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_059_060, IpChannelMode_059_060);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_061_062, IpChannelMode_061_062);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_063_064, IpChannelMode_063_064);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_065_066, IpChannelMode_065_066);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_067_068, IpChannelMode_067_068);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_069_070, IpChannelMode_069_070);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_071_072, IpChannelMode_071_072);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_073_074, IpChannelMode_073_074);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_075_076, IpChannelMode_075_076);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_077_078, IpChannelMode_077_078);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_079_080, IpChannelMode_079_080);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_081_082, IpChannelMode_081_082);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_083_084, IpChannelMode_083_084);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_085_086, IpChannelMode_085_086);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_087_088, IpChannelMode_087_088);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_089_090, IpChannelMode_089_090);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_091_092, IpChannelMode_091_092);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_093_094, IpChannelMode_093_094);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_095_096, IpChannelMode_095_096);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_097_098, IpChannelMode_097_098);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_099_100, IpChannelMode_099_100);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_101_102, IpChannelMode_101_102);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_103_104, IpChannelMode_103_104);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_105_106, IpChannelMode_105_106);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_107_108, IpChannelMode_107_108);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_109_110, IpChannelMode_109_110);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_111_112, IpChannelMode_111_112);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_113_114, IpChannelMode_113_114);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_115_116, IpChannelMode_115_116);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_117_118, IpChannelMode_117_118);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_119_120, IpChannelMode_119_120);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_121_122, IpChannelMode_121_122);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_123_124, IpChannelMode_123_124);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_125_126, IpChannelMode_125_126);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_127_128, IpChannelMode_127_128);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_129_130, IpChannelMode_129_130);


            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.VcaSetupModeSV, VcaSetupMode);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.MutegrpSetupModeSV, MutegrpSetupMode);

            // Assigns through the indexer, so each channel-mode ID gets SetChannelMode alone,
            // replacing any handler attached earlier. The count comes from MaxInputChannels / 2,
            // not from the 65 fields above.
            for (int iCount = 0; iCount < BaseObject.MaxInputChannels / 2; iCount++)
            {
                int chanmodebase = (ushort)StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ChannelModeSV_001_002;
                svFunctionMap[(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs)((ushort)(chanmodebase + iCount))] = new EventHandler<Event>(SetChannelMode);
            }
            // A failure while registering names is logged, the remaining names are skipped, and
            // the constructor carries on.
            try
            {
                UInt16 i = 0;
                foreach (StateVarsString t in channels)
                {
                    svMap.Add((StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs)((ushort)(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.Input_001_Name_VID + i)), t);
                    i++;
                }
            }
            catch (Exception ee)
            {
                Logger.Write("Err: Central Surf after asgn:" + ee, GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }
        }

        /// <summary>
        /// Builds one string SV per input, seeded with that channel's displayed name.
        /// DisplayedInputChannelMainNames must have at least MaxInputChannels entries.
        /// </summary>
        private void InitializingChannelArrays()
        {
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = new StateVarsString(BaseObject.DisplayedInputChannelMainNames[i]);
            }
        }
        #endregion
        #region Front Panel Assignments
        
        #endregion
        #region Meters
        /// <summary>
        /// Sets the resting value in each input array for every channel, and in the first
        /// MaxOutputChannels entries of each output array.
        /// </summary>
        private void InitMeterBuffers()
        {
            for (int idx = 0; idx < BaseObject.MaxInputChannels; idx++)
            {
                RawMeterBlockInputA[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockInputB[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockInputC[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockInputD[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockInputComp[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockInputGateState[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockIA[idx] = -127;
            }

            for (int idx = 0; idx < BaseObject.MaxOutputChannels; idx++)
            {
                RawMeterBlockLCR[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockOutput[idx] = INT_RawMeterBlockDefault;
                RawMeterBlockOutputComp[idx] = INT_RawMeterBlockDefault;
            }
        }

        /// <summary>
        /// Meter index maps built by InitMeters. Each key is the channel, bus, mix or monitor
        /// number a client asks for. Each value is that meter's position in the core's block, where
        /// meter k takes 5 bytes starting at byte 16 + 5k.
        /// </summary>
        private Dictionary<int, int> ChannelMetersMap = new Dictionary<int, int>();
        private Dictionary<int, int> BusMetersMap = new Dictionary<int, int>();
        private Dictionary<int, int> MixMetersMap = new Dictionary<int, int>();
        private Dictionary<int, int> MonitorMetersMap = new Dictionary<int, int>();
        /// <summary>
        /// Interval of 20 ms. System.Timers.Timer raises Elapsed on a thread-pool thread, so
        /// SendMetersOnTimer runs off the UI thread.
        /// </summary>
        private System.Timers.Timer MeterTimer = new System.Timers.Timer(20);
        /// <summary>
        /// One entry per client address, each holding that client's bank strings in the form
        /// IP,Module.Type.Start.End.
        /// </summary>
        public List<ClientMeters> RequestedMeters = new List<ClientMeters>();
        public class ClientMeters
        {
            public string IP { get; set; }
            public List<string> MeterBanks { get; set; }

        }
        /// <summary>
        /// Starts the timer, then walks the meter mapping in steps of 12 entries, one group per
        /// step. Group g adds channel keys 8g to 8g+7 mapped to i to i+7, and bus keys 4g to 4g+3
        /// mapped from 32+i while the key is below 56. Mix and monitor keys are added only while
        /// below 3, which only the first group meets. Worked values: channels 0–7 map to 0–7 and
        /// 8–15 to 12–19, buses 0–3 to 32–35 and 4–7 to 44–47, and mixes 0, 1, 2 to 8, 9, 10.
        /// </summary>
        private void InitMeters()
        {

            MeterTimer.Elapsed += SendMetersOnTimer;
            MeterTimer.Enabled = true;
            int MappingIndex = 0;
            int MonTotalPreCount = 0;
            // Dictionary.Add throws on a repeated key, so this mapping can be built only once per
            // instance.
            for (int i = 0; i < Globals.meterMappingdataGetLength(); i = i + 12)
            {
                for (int iCount = 0; iCount < 8; iCount++)
                {
                    ChannelMetersMap.Add(MappingIndex * 8 + iCount, i + iCount);
                }
                for (int iCount = 0; iCount < 4; iCount++)
                {
                    if ((MappingIndex * 4 + iCount) < 56)
                    {
                        BusMetersMap.Add(MappingIndex * 4 + iCount, 32 + i + iCount);
                    }
                }
                for (int iCount = 0; iCount < 4; iCount++)
                {
                    if ((MappingIndex * 4 + iCount) < 3)
                    {
                        MixMetersMap.Add(MappingIndex * 4 + iCount, 8 + i + iCount);
                    }
                }
                // MonTotalPreCount grows by 8 each time iCount reaches 1. In the first group,
                // monitor 0 therefore maps to 11, and monitors 1 and 2 map to 20 and 21. Later
                // groups keep adding 8 to the count but add no monitor keys.
                for (int iCount = 0; iCount < 4; iCount++)
                {
                    if (iCount == 1)
                    { MonTotalPreCount = MonTotalPreCount + 8; }
                    if ((MappingIndex * 4 + iCount) < 3)
                    {

                        MonitorMetersMap.Add(MappingIndex * 4 + iCount, 11 + i + MonTotalPreCount + iCount);
                    }
                }
                MappingIndex++;
            }
        }
        List<string> BanksToSend = new List<string>();
        List<string> TempBanksToSend = new List<string>();

        /// <summary>
        /// Static timer callback that works through DM. For each bank string it splits off the IP
        /// at the comma, then the module, type, start and end at the dots, and calls SendMeters
        /// with InOut 1. Worked parse: "IP,CHAN.POSTLEVEL.8.15" gives module CHAN, type POSTLEVEL,
        /// start 8 and end 15.
        /// </summary>
        private static void SendMetersOnTimer(object source, ElapsedEventArgs e)
        {
            // BanksToSend is the copy the last tick took, which nothing changes, so MeterFunction
            // can rebuild the bank list while a tick is still sending.
            foreach (string meterBank in DM.BanksToSend)
            {
                string IP = meterBank.Remove(meterBank.IndexOf(","));
                string Meterdata = meterBank.Substring(meterBank.IndexOf(",") + 1);
                string Module = Meterdata.Remove(Meterdata.IndexOf("."));
                string Type = Meterdata.Substring(Meterdata.IndexOf(".") + 1);
                // Startpoint is read from the text after the type and cut at its own first dot
                // before Type is trimmed. The two reads must stay in this order, because the
                // trimmed Type has no dot left to find.
                string Startpoint = Type.Substring(Type.IndexOf(".") + 1);
                Type = Type.Remove(Type.IndexOf("."));
                Startpoint = Startpoint.Remove(Startpoint.IndexOf("."));
                int Start = Int32.Parse(Startpoint);
                // End is taken after the last dot of the meter spec, so it is correct only while
                // the end is the final field.
                string End = Meterdata.Substring(Meterdata.LastIndexOf(".") + 1);
                int Endpoint = Int32.Parse(End);
                int InOut = 1;
                SendMeters(Module, Type, Start, Endpoint, InOut, IP);
            }
            // The timer sends from its own copy of the banks, so MeterFunction never clears or
            // refills the list that a tick reads.
            lock (DM.TempBanksToSend)
            {
                DM.BanksToSend = DM.TempBanksToSend.ToList();
            }

        }
        /// <summary>
        /// Called when a client goes away. The disconnect branch of MeterFunction reads only the
        /// IP, not the module, type or numbers passed here.
        /// </summary>
        public static void ClientDisconnected(IPAddress ip)
        {
            DM.MeterFunction(ip.ToString(), "CHAN", "PRE", 0, 0, 0, true);

        }
        /// <summary>
        /// Adds or removes one meter bank for a client, or drops the client, then rebuilds
        /// TempBanksToSend, with the timer stopped during the rebuild and restarted at the end. A
        /// change reaches clients on the second tick at the earliest: the next tick still sends its
        /// old copy and only afterwards copies TempBanksToSend into BanksToSend.
        /// </summary>
        public void MeterFunction(string ClientIP, string Module, string Type, int Startpoint, int EndPoint, int InOut, bool Disconnect)
        {
            // Stopping does not cancel a tick that is already running, which is why both sides of
            // the bank-list swap take the TempBanksToSend lock.
            DM.MeterTimer.Stop();
            if (!Disconnect)
            {
                // Stays true only when no entry in RequestedMeters has ClientIP; the loop sets it
                // to false on a match.
                bool ExistingClient = true;
                // Key for the bank: a client asking for CHAN PRELEVEL 0 to 7 gives
                // "IP,CHAN.PRELEVEL.0.7". SendMetersOnTimer parses this exact layout back.
                string MeterBank = ClientIP + "," + Module + "." + Type + "." + Startpoint.ToString() + "." + EndPoint.ToString();
                for (int i = 0; i < RequestedMeters.Count; i++)
                {
                    if (RequestedMeters[i].IP == ClientIP)
                    {
                        ExistingClient = false;

                        // InOut 0 removes the bank if it is present. Any other value adds it only
                        // if absent, so a repeated request is not duplicated.
                        if (InOut == 0)
                        {
                            if (RequestedMeters[i].MeterBanks.Contains(MeterBank))
                            {
                                RequestedMeters[i].MeterBanks.Remove(MeterBank);
                            }
                        }
                        else
                        {
                            if (!RequestedMeters[i].MeterBanks.Contains(MeterBank))
                            {
                                RequestedMeters[i].MeterBanks.Add(MeterBank);
                            }
                        }
                    }
                }
                // A new client entry is made only for an add. Removing a bank for an unknown
                // client changes nothing.
                if (ExistingClient)
                {
                    if (InOut != 0)
                    {
                        List<string> MeterBanks = new List<string>();
                        MeterBanks.Add(MeterBank);
                        RequestedMeters.Add(new ClientMeters() { IP = ClientIP, MeterBanks = MeterBanks });
                    }
                }
            }
            else
            {
                // Each IP has at most one entry, because entries are added only when none matches,
                // so this removes that one entry.
                for (int i = 0; i < RequestedMeters.Count; i++)
                {
                    if (RequestedMeters[i].IP == ClientIP)
                    {
                        RequestedMeters.RemoveAt(i);
                    }
                }

            }

            // Rebuilt under the same lock SendMetersOnTimer takes to copy it, so a tick never
            // copies a half-built list. Banks are deduplicated across clients.
            lock (TempBanksToSend)
            {
                TempBanksToSend.Clear();
                for (int j = 0; j < RequestedMeters.Count; j++)
                {

                    foreach (string tempmeterbank in RequestedMeters[j].MeterBanks)
                    {
                        if (!TempBanksToSend.Contains(tempmeterbank))
                        {
                            TempBanksToSend.Add(tempmeterbank);
                        }
                    }

                }
            }
            // Restarting resets the 20 ms interval, so the next tick comes a full interval after
            // the change.
            DM.MeterTimer.Start();
        }
        /// <summary>
        /// Reads meter bytes for one bank and sends them to the client. Each value is read from
        /// Meterdata.Data at map[index] * 5 + 16 + offset, where the offset is 0 for PRELEVEL, 1
        /// for INSERTLEVEL and INSERTMETER, 2 for POSTLEVEL, 3 for GATELEVEL and 4 for COMPLEVEL.
        /// Example: CHAN POSTLEVEL for channel 9 reads byte 13 * 5 + 16 + 2 = 83. Indices run from
        /// Startpoint to EndPoint inclusive, so an end below the start yields no values. A key
        /// missing from a map throws KeyNotFoundException, which the catch logs.
        /// </summary>
        public static void SendMeters(string Module, string Type, int Startpoint, int EndPoint, int InOut, string IP)
        {
            // PrevLevels is local and starts empty on each call, so the comparison below passes
            // whenever any level text was built.
            string PrevLevels = "";
            // i keeps Startpoint both for the count EndPoint - i + 1 and for the MODULE index in
            // the outgoing XML.
            int i = Startpoint;
            try
            {

                // Nothing is sent until the core has supplied a whole meter block: the 16-byte
                // header and 5 bytes for every mapped meter.
                if (DM.Meterdata.Data != null && DM.Meterdata.Data.Length >= 16 + 5 * Globals.meterMappingdataGetLength())
                {
                    string Levels = "";
                    int LevelsOffset = 0;
                    // An unknown Type inside a known module builds no text and so sends nothing.
                    // An unknown module is logged.
                    switch (Module)
                    {
                        case "CHAN":
                            #region CHAN Metering

                            switch (Type)
                            {
                                // PRELEVEL leaves LevelsOffset at its starting value of 0.
                                case "PRELEVEL":
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            // Each value is one block byte converted by
                                            // getmeterBridgeLookup. The first value starts the
                                            // text and each later one is appended after ", ".
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }

                                    }

                                    break;
                                case "INSERTLEVEL":
                                    LevelsOffset = 1;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }

                                    break;
                                // INSERTMETER reads the same byte as INSERTLEVEL, offset 1.
                                case "INSERTMETER":
                                    LevelsOffset = 1;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;
                                case "POSTLEVEL":
                                    LevelsOffset = 2;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;
                                case "GATELEVEL":
                                    LevelsOffset = 3;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }

                                    break;
                                case "COMPLEVEL":
                                    LevelsOffset = 4;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.ChannelMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;

                            }

                            break;
                        #endregion

                        // Bus keys run from 0 to 55, as built in InitMeters.
                        case "BUS":
                            #region BUS Metering
                            switch (Type)
                            {
                                case "PRELEVEL":
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }

                                    }

                                    break;
                                case "INSERTLEVEL":
                                    LevelsOffset = 1;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }

                                    break;
                                case "INSERTMETER":
                                    LevelsOffset = 1;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;
                                case "POSTLEVEL":
                                    LevelsOffset = 2;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;
                                case "GATELEVEL":
                                    LevelsOffset = 3;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }

                                    break;
                                case "COMPLEVEL":
                                    LevelsOffset = 4;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.BusMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;

                            }
                            break;
                        #endregion
                        // The mix map holds only keys 0 to 2, so a request beyond 2 throws and is
                        // logged.
                        case "MIX":
                            #region MIX Metering
                            switch (Type)
                            {
                                case "PRELEVEL":
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }
                                    }

                                    break;
                                case "INSERTLEVEL":
                                    LevelsOffset = 1;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }

                                    break;
                                case "INSERTMETER":
                                    LevelsOffset = 1;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;
                                case "POSTLEVEL":
                                    LevelsOffset = 2;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;
                                case "GATELEVEL":
                                    LevelsOffset = 3;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }

                                    break;
                                case "COMPLEVEL":
                                    LevelsOffset = 4;
                                    for (int iCount = 0; iCount <= EndPoint - i; iCount++)
                                    {
                                        if (Levels.Length == 0)
                                        {
                                            Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString();
                                        }
                                        else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + iCount] * 5 + 16 + LevelsOffset]).ToString(); }



                                    }
                                    break;

                            }
                            break;
                        #endregion
                        // In MON-OUT requests, indices 0..2 come from the monitor map. Indices from
                        // 3 onward continue into the mix map at index minus 3. Worked example:
                        // start 0, end 4 reads monitors 0, 1 and 2, then mixes 0 and 1.
                        case "MON-OUT":
                            #region MON-OUT Metering
                            // LevelsOffset is reassigned on every pass but keeps the same value
                            // for a given Type throughout the loop.
                            int j = 0;
                            while (j <= EndPoint - i)
                            {
                                if (Startpoint + j < 3)
                                {
                                    switch (Type)
                                    {

                                        case "PRELEVEL":
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString(); }
                                            break;
                                        case "INSERTLEVEL":
                                            LevelsOffset = 1;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "INSERTMETER":
                                            LevelsOffset = 1;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "POSTLEVEL":
                                            LevelsOffset = 2;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "GATELEVEL":
                                            LevelsOffset = 3;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "COMPLEVEL":
                                            LevelsOffset = 4;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MonitorMetersMap[Startpoint + j] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;

                                    }
                                }
                                else
                                {
                                    // Index 3 maps to mix 0, so Startpoint + j - 3 stays within
                                    // the mix map's keys 0 to 2 only up to index 5.
                                    switch (Type)
                                    {
                                        case "PRELEVEL":
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString(); }
                                            break;
                                        case "INSERTLEVEL":
                                            LevelsOffset = 1;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "INSERTMETER":
                                            LevelsOffset = 1;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "POSTLEVEL":
                                            LevelsOffset = 2;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "GATELEVEL":
                                            LevelsOffset = 3;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;
                                        case "COMPLEVEL":
                                            LevelsOffset = 4;
                                            if (Levels.Length == 0)
                                            {
                                                Levels = Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString();
                                            }
                                            else { Levels = Levels + ", " + Galritra.Meters.getmeterBridgeLookup(DM.Meterdata.Data[DM.MixMetersMap[Startpoint + j - 3] * 5 + 16 + LevelsOffset]).ToString(); }

                                            break;

                                    }
                                }
                                j++;
                            }
                            break;
                        #endregion

                        default:
                            Logger.Write("Incorrect Level Module");
                            break;

                    }
                    if (PrevLevels != Levels)
                    {
                        PrevLevels = Levels;
                        // Sends only when at least one socket client is connected or client
                        // simulation is switched on.
                        if (MainWindow.SocketClientThread.GetClientCount() != 0 || MainWindow.SimulateClient)
                        {
                            // IPAddress.Parse throws on a malformed address, and the catch logs
                            // it.
                            CommandMSG sendCmd = new CommandMSG("SETMETER", IPAddress.Parse(IP));
                            sendCmd.UDP = true; sendCmd.Port = MessagePortNo;
                            // In the XML payload, MODULE index is Startpoint and DATA index is the
                            // number of values. For CHAN POSTLEVEL 8 to 15, both index attributes
                            // are 8 and the DESC text holds eight comma-separated levels.
                            sendCmd.MetaData = "<CMD value=\"LEVELDATA\"><MODULE type=\"" + Module + "\" index=\"" + i.ToString() + "\"><DATA type=\"METER\" index=\"" + (EndPoint - i + 1).ToString() + "\"><DESC type=\"" + Type + "\">" + Levels + "</DESC></DATA></MODULE></CMD>";
                            // Sent once over UDP to MessagePortNo, with no delay.
                            sendCmd.Delay = 0;
                            sendCmd.RepeatMsg = "1";
                            sendCmd.TimeToLive = "1";
                            MainWindow.SocketClientThread.sendMsgToClient(sendCmd);
                        }

                    }



                }


            }
            catch (Exception ex1)
            {
                Logger.Write(ex1.ToString(), GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
                dumpStack();
            }
        }
        /// <summary>
        /// Writes the new meter mode value to the log.
        /// </summary>
        private void MeterModes_Function(object sender, Event e)
        {
            Logger.Write($"Meter Modes Change to {MeterModes.Data}", GalritraClassLib.Properties.ClassSettings.Default.ProcessName);
        }
        #endregion
        #region Misc
        /// <summary>
        /// Binds handlers for rack status, safe indication, bridge data and the two cue remote
        /// calls, registers the automation-recall, cue and project SVs, and wires the left-surface
        /// running switch. The other cue SVs get no handler, so their incoming values stay in their
        /// SVs for other code to read.
        /// </summary>
        private void InitMisc()
        {
            // Indexer assignment replaces anything AttachSv may have combined for these IDs.
            svFunctionMap[StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus] = AudioRackStatus_Function;
            svFunctionMap[StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.SafeIndication] = SafeIndication_Function;
            svFunctionMap[StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.BridgeClientData] = BridgeClientData_Function;
            svFunctionMap[StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueListStringRemoteCallSv] = CueListStringRemoteCall_Function;
            svFunctionMap[StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.IsCurrentRemoteCallSv] = IsCurrentRemoteCall_Function;


            // The automation recall start and end switches are registered without handlers.
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.Start_Of_AutoMationRecallSv, Start_Of_AutoMationRecallSV);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.End_Of_AutoMationRecallSv, End_Of_AutoMationRecallSV);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.LoadCueRemoteCallSv, LoadCueRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueListStringRemoteCallSv, CueListStringRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.TotalNumberOfCuesSv, TotalNumberOfCues);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CurrentCueIndexGetCallSv, CurrentCueIndexGetCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ProjectActiveNameSv, ProjectActiveName);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.ShowActiveNameSv, ShowActiveName);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueSelectionChangedCall, CueSelectionChangedCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueRenameRemoteCallSv, CueRenameRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueDeleteRemoteCallSv, CueDeleteRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueAddRemoteCallSv, CueAddRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueUpdateRemoteCallSv, CueUpdateRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.CueInsertRemoteCallSv, CueInsertRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.NextCueRemoteCallSv, NextCueRemoteCall);
            SvMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.IsCurrentRemoteCallSv, IsCurrentRemoteCall);

            svMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.BridgeClientData, BridgeClientData);
            svMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.SafeIndication, SafeIndication);

            // Registered here and filled through the 605 assignment in GoStartupThread.
            svMap.Add(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.LeftSurfaceRunning_SV, LeftSurfaceRunningSv);
            svFunctionMap[StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.LeftSurfaceRunning_SV] = processLeftSurfaceRunning;

        }

        /// <summary>
        /// Runs on each LeftSurfaceRunning update or dump. It logs every time and sets loaded once
        /// the value is 1.
        /// </summary>
        private void processLeftSurfaceRunning(object sender, Event e)
        {
            Logger.Write("Loading...");

            if (LeftSurfaceRunningSv.Data == 1)
            {
                loaded = true;
            }
        }

        private void AudioRackStatus_Function(object sender, Event e)
        {
            if (!AudioInitFlag)
            {
                Globals.AudioDeviceStatus status = (Globals.AudioDeviceStatus)GetSwitchValue(StateVariablesIds.StateVariableIDs.SamSurfaceDeviceIDs.AudioRackStatus);
                double statusCount = Enum.GetValues(typeof(Globals.AudioDeviceStatus)).Length;
            }
        }

        private void MuteSetup_Function(object sender, Event e)
        {
        }

        private void CueIndexHandling_Function(object sender, Event e)
        {
        }

        private static string GetFirstCueLocation(string showFolderPath)
        {
            return string.Empty;
        }

        private void UpdateProjectSelectedShowsList(string projectName)
        {
        }

        /// <summary>
        /// This handler and the three that follow forward their SV's new data to MyMainWindows, so
        /// that property must be assigned before any of these SVs update.
        /// </summary>
        private void SafeIndication_Function(object sender, Event e)
        {
            MyMainWindows.SendSafeIndication(SafeIndication.Data);
        }
        private void BridgeClientData_Function(object sender, Event e)
        {
            MyMainWindows.SendBCDToSocketThreads(BridgeClientData.Data);

        }
        /// <summary>
        /// The cue list string goes in the second argument with the first one null.
        /// IsCurrentRemoteCall_Function does the reverse and passes its switch value as text in the
        /// first argument, so each call fills exactly one argument.
        /// </summary>
        private void CueListStringRemoteCall_Function(object sender, Event e)
        {
            MyMainWindows.SendCueToCommandParser(null, CueListStringRemoteCall.Data);
        }
        private void IsCurrentRemoteCall_Function(object sender, Event e)
        {
            MyMainWindows.SendCueToCommandParser(IsCurrentRemoteCall.Data.ToString(), null);
        }
        #endregion
        #endregion

        #region Logging
        #endregion
    }
}
