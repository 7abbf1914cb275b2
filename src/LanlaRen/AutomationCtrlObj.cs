/*
 * Builds and registers the automation reply objects for every input channel, output and mix
 * channel, mute group, VCA group, FX unit and audio device, and routes the surface's transport
 * switches to handler methods. The constructor registers each object in the device manager's
 * handle and name maps and pairs each switch state variable with a handler under the same ID.
 * AudioRackRunning then sends the bulk subscription messages that activate every object's
 * assignments, and only after that does it set RunningFlag. The Cue, Last and Next switches act on
 * cues only while that flag is set. RecallCue and StoreCue walk the same arrays to load or save
 * one cue, and StoreCue writes each group into the thread-local cue under a name passed to
 * SaveSyvotro.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Threading;
using System.Threading.Tasks;
using Galritra;
using Galritra.Data;
using Galritra.Messages;
using Galritra.Objects;
using GalritraClassLib.Properties;
using GalritraDataLib;
using Syvotro_CentreSurface;
using LanlaRen.AutomationObjects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using SharedResources;

using ClassSettings = GalritraClassLib.Properties.ClassSettings;

namespace LanlaRen
{
    /// <summary>
    /// Owns one automation object per control, group and FX unit, all built in the constructor and
    /// kept for the object's lifetime. Disposing an instance also disposes the device manager
    /// passed to the constructor, so that manager must not be used through any other reference
    /// afterwards.
    /// </summary>
    public class AutomationCtrlObj : AutomationSurfaceObject, IDisposable
    {
        /// <summary>
        /// Signature of the switch handlers stored in svFunctionMap. EntryPointMessage calls the
        /// handler with the same SvParamID it used to find it.
        /// </summary>
        public delegate void CommandHandler(ushort SvID);

        /// <summary>
        /// Sized MaxInputChannels but filled only from MinInputChannels upward. Any slot below
        /// MinInputChannels stays null, and every loop over it starts at MinInputChannels.
        /// </summary>
        public AutoInputFaderRplyObj[] IPFaderArray;
        private readonly AutoAudioDeviceRplyObj AutoAudioDeviceManager;
        readonly AutoMuteGroupRplyObj[] AutoMuteGroupManager;
        readonly AutoMuteGroupCtlRplyObj AutoMuteGrpRplyCtl;
        private readonly AutoMuteGroupCtlObj AutoMuteManager;
        readonly AutoVcaGroupRplyObj[] AutoVcaGroupManager;
        private readonly AutoVcaGroupCtlObj AutoVcaManager;
        private readonly AutoFxReverbUnitRplyObj[] AutoFxReverbUnitManager;
        private readonly AutoFxModulationUnitRplyObj[] AutoFxModulationUnitManager;
        private readonly AutoFxDelayUnitRplyObj[] AutoFxDelayUnitManager;
        private readonly AutoSingleFxUnitRplyObj[] AutoSingleFxUnitManager;
        /// <summary>
        /// The input arrays below share the fader array's layout: index i is input channel i,
        /// filled from MinInputChannels to MaxInputChannels - 1.
        /// </summary>
        private readonly AutoIpBusRplyObj[] IpBusAutoArray;
        private readonly AutoIpDynRplyObj[] IpDynAutoArray;
        private readonly AutoIpEqRplyObj[] IpEqAutoArray;
        private readonly AutoIpGainRplyObj[] IpGainAutoArray;
        private readonly AutoIpPanRplyObj[] IpPanAutoArray;
        /// <summary>
        /// Each switch state variable is created as StateVarsSwitch(0, false, false) in the
        /// constructor and is also held in svMap under its control ID.
        /// </summary>
        private readonly StateVarsSwitch BackSwitchSV;
        private readonly StateVarsSwitch CueListSwitchSV;
        private readonly StateVarsSwitch DownSwitchSV;
        private readonly StateVarsSwitch LastSwitchSV;
        private readonly StateVarsSwitch MenuSwitchSV;
        private readonly StateVarsSwitch NextSwitchSV;
        private readonly StateVarsSwitch StoreSwitchSV;
        private readonly StateVarsSwitch UpSwitchSV;
        private readonly StateVarsSwitch CentreTouchScreenSV;
        /// <summary>
        /// Output and mix channels share one index range. Each array has MaxOutputChannels +
        /// MaxMixChannels slots and is filled from MinOutputChannels upward.
        /// </summary>
        private readonly AutoOpBusRplyObj[] OpBusAutoArray;
        private readonly AutoOpDynRplyObj[] OpDynAutoArray;
        private readonly AutoOpEqRplyObj[] OpEqAutoArray;
        private readonly AutoOutputFaderRplyObj[] OpFaderAutoArray;
        private readonly AutoOpGainTrimRplyObj[] OpGainTrimAutoArray;
        private readonly AutoOpPanRplyObj[] OpPanAutoArray;
        private readonly AutoOpGEQRplyObj[] OpGEQAutoArray;
        /// <summary>
        /// Static, so one value is shared by every instance. LastSwitchTask and NextSwitchTask set
        /// it to true, and other code reads or resets it through SwitchDisabled.
        /// </summary>
        private static bool switchDisabled;
        private SamSurfaceDm _DM;
        /// <summary>
        /// Backs the SingleAssignments property only. AudioRackRunning sets DM.SingleAssignments,
        /// which is a separate value from this field.
        /// </summary>
        private bool singleAssignments = true;
        /// <summary>
        /// Keyed by the raw ushort of the control ID, because EntryPointMessage looks handlers up
        /// by message.SvParamID without casting.
        /// </summary>
        private Dictionary<ushort, CommandHandler> svFunctionMap = new Dictionary<ushort, CommandHandler>();
        /// <summary>
        /// Keyed by the enum. Every lookup casts the incoming ushort to the enum, and a number with
        /// no entry just misses.
        /// </summary>
        private Dictionary<StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds, StateVars> svMap = new Dictionary<StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds, StateVars>();
        private Dictionary<StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds, object> windObjMap = new Dictionary<StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds, object>();

        /// <summary>
        /// Handles come from DM.CurrentHandle++ in construction order. For example, if
        /// CurrentHandle is 100, CentreTouchScreenHandle gets 100 and
        /// IpGainAutoArray[MinInputChannels] gets 101. Reordering the blocks below changes every
        /// handle that follows.
        /// </summary>
        public AutomationCtrlObj(DeviceManager dm)
            : base(dm)
        {

            // Contract.EndContractBlock marks the assertion above as this constructor's contract
            // section.
            Contract.Assert(dm != null, "dm is null.");
            Contract.EndContractBlock();

            // Debug.Assert runs only in debug builds. In other builds a device manager of the
            // wrong type fails on the cast below with InvalidCastException instead.
            Debug.Assert(dm is SamSurfaceDm, "invalid dm!");

            // Assigned through the private DM property, whose setter asserts the value is
            // non-null.
            DM = (SamSurfaceDm)dm;


            // Each switch gets a state variable in svMap and a handler in svFunctionMap under the
            // same ID. EntryPointMessage needs both: the first to decode the message into, the
            // second to act on it. A switch with only an svMap entry would be decoded but would
            // run no handler.
            MenuSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_MenuSwitch, MenuSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_MenuSwitch, MenuSwitchFunction);

            BackSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_BackSwitch, BackSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_BackSwitch, BackSwitchFunction);


            CueListSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_CueListSwitch, CueListSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_CueListSwitch, CueSwitchFunction);


            StoreSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_StoreSwitch, StoreSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_StoreSwitch, StoreSwitchFunction);


            LastSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_LastSwitch, LastSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_LastSwitch, LastSwitchFunction);


            NextSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_NextSwitch, NextSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_NextSwitch, NextSwitchFunction);


            UpSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_UpSwitch, UpSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_UpSwitch, UpSwitchFunction);


            DownSwitchSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_DownSwitch, DownSwitchSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_DownSwitch, DownSwitchFunction);


            // The touch button's handler is CentreTouchScreenFunction. Its optional SvID parameter
            // lets the same method fit CommandHandler here and be called with no argument by the
            // other switch handlers.
            CentreTouchScreenSV = new StateVarsSwitch(0, false, false);
            svMap.Add(StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_TouchButton, CentreTouchScreenSV);
            svFunctionMap.Add((ushort)StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds.SSCtrlID_TouchButton, CentreTouchScreenFunction);

            // This object takes a handle and the name "CentreTouchScreen" itself, before any child
            // object, so the device manager can find it by either key.
            CentreTouchScreenHandle = DM.CurrentHandle++;
            DM.ObjectHandleMap.Add(CentreTouchScreenHandle, this);
            DM.ObjectNameMap.Add("CentreTouchScreen", this);

            // Runs once, after all nine switches are in svMap. A state variable added to svMap
            // after this loop gets no Parent.
            foreach (var m in svMap)
            {
                m.Value.Parent = this;
            }

            #region AutoIpChannel
            // Var
            IpGainAutoArray = new AutoIpGainRplyObj[MaxInputChannels];
            // Each input control group repeats these steps for channel i: build the object with DM
            // and i, take the next handle, name it from that group's name table at the same index,
            // then register it by handle and by name.
            for (int i = MinInputChannels; i < MaxInputChannels; i++)
            {
                IpGainAutoArray[i] = new AutoIpGainRplyObj(DM, i);
                IpGainAutoArray[i].Handle = DM.CurrentHandle++;
                IpGainAutoArray[i].Name = InputChannelIpGainCtrlNames[i];
                DM.ObjectHandleMap.Add(IpGainAutoArray[i].Handle, IpGainAutoArray[i]);
                DM.ObjectNameMap.Add(IpGainAutoArray[i].Name, IpGainAutoArray[i]);
            }

            IpEqAutoArray = new AutoIpEqRplyObj[MaxInputChannels];
            for (int i = MinInputChannels; i < MaxInputChannels; i++)
            {
                IpEqAutoArray[i] = new AutoIpEqRplyObj(DM, i);
                IpEqAutoArray[i].Handle = DM.CurrentHandle++;
                IpEqAutoArray[i].Name = InputChannelIpEqCtrlNames[i];
                DM.ObjectHandleMap.Add(IpEqAutoArray[i].Handle, IpEqAutoArray[i]);
                DM.ObjectNameMap.Add(IpEqAutoArray[i].Name, IpEqAutoArray[i]);
            }

            IpDynAutoArray = new AutoIpDynRplyObj[MaxInputChannels];
            for (int i = MinInputChannels; i < MaxInputChannels; i++)
            {
                IpDynAutoArray[i] = new AutoIpDynRplyObj(DM, i);
                IpDynAutoArray[i].Handle = DM.CurrentHandle++;
                IpDynAutoArray[i].Name = InputChannelIpDynCtrlNames[i];
                DM.ObjectHandleMap.Add(IpDynAutoArray[i].Handle, IpDynAutoArray[i]);
                DM.ObjectNameMap.Add(IpDynAutoArray[i].Name, IpDynAutoArray[i]);
            }

            IpPanAutoArray = new AutoIpPanRplyObj[MaxInputChannels];
            for (int i = MinInputChannels; i < MaxInputChannels; i++)
            {
                IpPanAutoArray[i] = new AutoIpPanRplyObj(DM, i);
                IpPanAutoArray[i].Handle = DM.CurrentHandle++;
                IpPanAutoArray[i].Name = InputChannelIpPanCtrlNames[i];
                DM.ObjectHandleMap.Add(IpPanAutoArray[i].Handle, IpPanAutoArray[i]);
                DM.ObjectNameMap.Add(IpPanAutoArray[i].Name, IpPanAutoArray[i]);
            }

            // The fader array is the one input array exposed publicly. It is built and registered
            // exactly like the other input groups.
            IPFaderArray = new AutoInputFaderRplyObj[MaxInputChannels];
            for (int i = MinInputChannels; i < MaxInputChannels; i++)
            {
                IPFaderArray[i] = new AutoInputFaderRplyObj(DM, i);
                IPFaderArray[i].Handle = DM.CurrentHandle++;
                IPFaderArray[i].Name = InputChannelIpFaderCtrlNames[i];
                DM.ObjectHandleMap.Add(IPFaderArray[i].Handle, IPFaderArray[i]);
                DM.ObjectNameMap.Add(IPFaderArray[i].Name, IPFaderArray[i]);
            }

            IpBusAutoArray = new AutoIpBusRplyObj[MaxInputChannels];
            for (int i = MinInputChannels; i < MaxInputChannels; i++)
            {
                IpBusAutoArray[i] = new AutoIpBusRplyObj(DM, i);
                IpBusAutoArray[i].Handle = DM.CurrentHandle++;
                IpBusAutoArray[i].Name = InputChannelIpBusCtrlNames[i];
                DM.ObjectHandleMap.Add(IpBusAutoArray[i].Handle, IpBusAutoArray[i]);
                DM.ObjectNameMap.Add(IpBusAutoArray[i].Name, IpBusAutoArray[i]);
            }
            #endregion

            #region AutoOpChannel

            // Var
            OpEqAutoArray = new AutoOpEqRplyObj[MaxOutputChannels + MaxMixChannels];
            // The EQ names come from getOutputChannelOpEqCtrlNames(i), while the other output
            // groups index name arrays directly.
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                OpEqAutoArray[i] = new AutoOpEqRplyObj(DM, i);
                OpEqAutoArray[i].Handle = DM.CurrentHandle++;
                OpEqAutoArray[i].Name = getOutputChannelOpEqCtrlNames((ushort)i);
                DM.ObjectHandleMap.Add(OpEqAutoArray[i].Handle, OpEqAutoArray[i]);
                DM.ObjectNameMap.Add(OpEqAutoArray[i].Name, OpEqAutoArray[i]);
            }

            OpBusAutoArray = new AutoOpBusRplyObj[MaxOutputChannels + MaxMixChannels];
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                OpBusAutoArray[i] = new AutoOpBusRplyObj(DM, i);
                OpBusAutoArray[i].Handle = DM.CurrentHandle++;
                OpBusAutoArray[i].Name = OutputChannelOpBusCtrlNames[i];
                DM.ObjectHandleMap.Add(OpBusAutoArray[i].Handle, OpBusAutoArray[i]);
                DM.ObjectNameMap.Add(OpBusAutoArray[i].Name, OpBusAutoArray[i]);
            }

            OpFaderAutoArray = new AutoOutputFaderRplyObj[MaxOutputChannels + MaxMixChannels];
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                OpFaderAutoArray[i] = new AutoOutputFaderRplyObj(DM, i);
                OpFaderAutoArray[i].Handle = DM.CurrentHandle++;
                OpFaderAutoArray[i].Name = OutputChannelOpFaderCtrlNames[i];
                DM.ObjectHandleMap.Add(OpFaderAutoArray[i].Handle, OpFaderAutoArray[i]);
                DM.ObjectNameMap.Add(OpFaderAutoArray[i].Name, OpFaderAutoArray[i]);
            }

            OpPanAutoArray = new AutoOpPanRplyObj[MaxOutputChannels + MaxMixChannels];
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                OpPanAutoArray[i] = new AutoOpPanRplyObj(DM, i);
                OpPanAutoArray[i].Handle = DM.CurrentHandle++;
                OpPanAutoArray[i].Name = OutputChannelOpPanCtrlNames[i];
                DM.ObjectHandleMap.Add(OpPanAutoArray[i].Handle, OpPanAutoArray[i]);
                DM.ObjectNameMap.Add(OpPanAutoArray[i].Name, OpPanAutoArray[i]);
            }

            OpGainTrimAutoArray = new AutoOpGainTrimRplyObj[MaxOutputChannels + MaxMixChannels];
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                OpGainTrimAutoArray[i] = new AutoOpGainTrimRplyObj(DM, i);
                OpGainTrimAutoArray[i].Handle = DM.CurrentHandle++;
                OpGainTrimAutoArray[i].Name = OutputChannelOpGainTrimCtrlNames[i];
                DM.ObjectHandleMap.Add(OpGainTrimAutoArray[i].Handle, OpGainTrimAutoArray[i]);
                DM.ObjectNameMap.Add(OpGainTrimAutoArray[i].Name, OpGainTrimAutoArray[i]);

            }

            OpDynAutoArray = new AutoOpDynRplyObj[MaxOutputChannels + MaxMixChannels];
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                OpDynAutoArray[i] = new AutoOpDynRplyObj(DM, i);
                OpDynAutoArray[i].Handle = DM.CurrentHandle++;
                OpDynAutoArray[i].Name = OutputChannelOpDynCtrlNames[i];
                DM.ObjectHandleMap.Add(OpDynAutoArray[i].Handle, OpDynAutoArray[i]);
                DM.ObjectNameMap.Add(OpDynAutoArray[i].Name, OpDynAutoArray[i]);
            }
            #endregion


            // AutoMuteGroup
            AutoMuteGroupManager = new AutoMuteGroupRplyObj[MaxMuteGrps];

            // Mute groups, VCA groups and FX units are indexed from 0, not from the channel
            // minimums. Their names come from tables indexed by the group number.
            for (int i = 0; i < MaxMuteGrps; i++)
            {
                AutoMuteGroupManager[i] = new AutoMuteGroupRplyObj(DM, i);

                AutoMuteGroupManager[i].Handle = DM.CurrentHandle++;
                AutoMuteGroupManager[i].Name = BaseObject.AutoMuteGroup[i];
                DM.ObjectHandleMap.Add(AutoMuteGroupManager[i].Handle, AutoMuteGroupManager[i]);
                DM.ObjectNameMap.Add(AutoMuteGroupManager[i].Name, AutoMuteGroupManager[i]);
            }

            // AutoMuteGroupControl
            AutoMuteGrpRplyCtl = new AutoMuteGroupCtlRplyObj(DM);

            AutoMuteGrpRplyCtl.Handle = DM.CurrentHandle++;
            AutoMuteGrpRplyCtl.Name = BaseObject.AutoMuteGroupCtl;
            DM.ObjectHandleMap.Add(AutoMuteGrpRplyCtl.Handle, AutoMuteGrpRplyCtl);
            DM.ObjectNameMap.Add(AutoMuteGrpRplyCtl.Name, AutoMuteGrpRplyCtl);


            // VcaGroup
            AutoVcaGroupManager = new AutoVcaGroupRplyObj[MaxVcas];

            // VCA names come from AutoVcaGroup[i], so that table needs at least MaxVcas entries.
            for (int i = 0; i < MaxVcas; i++)
            {
                AutoVcaGroupManager[i] = new AutoVcaGroupRplyObj(DM, i);

                AutoVcaGroupManager[i].Handle = DM.CurrentHandle++;
                AutoVcaGroupManager[i].Name = AutoVcaGroup[i];
                DM.ObjectHandleMap.Add(AutoVcaGroupManager[i].Handle, AutoVcaGroupManager[i]);
                DM.ObjectNameMap.Add(AutoVcaGroupManager[i].Name, AutoVcaGroupManager[i]);
            }


            //FxUnit

            #region AutoFxUnit
            // FX Reverb

            AutoFxReverbUnitManager = new AutoFxReverbUnitRplyObj[MaxNumberOfFx];


            for (int i = 0; i < MaxNumberOfFx; i++)
            {

                AutoFxReverbUnitManager[i] = new AutoFxReverbUnitRplyObj(DM, i);

                AutoFxReverbUnitManager[i].Handle = DM.CurrentHandle++;
                // Builds names such as prefix + "01" for i = 0 and prefix + "10" for i = 9.
                // StoreCue rebuilds the same string for SaveSyvotro, so both places must keep this
                // format.
                AutoFxReverbUnitManager[i].Name = string.Format("{0}{1:D2}", FxReverbName, i + 1);
                DM.ObjectHandleMap.Add(AutoFxReverbUnitManager[i].Handle, AutoFxReverbUnitManager[i]);
                DM.ObjectNameMap.Add(AutoFxReverbUnitManager[i].Name, AutoFxReverbUnitManager[i]);
            }


            // FXModulation

            AutoFxModulationUnitManager = new AutoFxModulationUnitRplyObj[MaxNumberOfFx];


            // Same naming format as the reverb units, with FxModulationName as the prefix.
            for (int i = 0; i < MaxNumberOfFx; i++)
            {

                AutoFxModulationUnitManager[i] = new AutoFxModulationUnitRplyObj(DM, i);

                AutoFxModulationUnitManager[i].Handle = DM.CurrentHandle++;
                AutoFxModulationUnitManager[i].Name = string.Format("{0}{1:D2}", FxModulationName, i + 1);
                DM.ObjectHandleMap.Add(AutoFxModulationUnitManager[i].Handle, AutoFxModulationUnitManager[i]);
                DM.ObjectNameMap.Add(AutoFxModulationUnitManager[i].Name, AutoFxModulationUnitManager[i]);
            }


            // FXDelay

            AutoFxDelayUnitManager = new AutoFxDelayUnitRplyObj[MaxNumberOfFx];


            // Same naming format as the reverb units, with FxDelayName as the prefix.
            for (int i = 0; i < MaxNumberOfFx; i++)
            {

                AutoFxDelayUnitManager[i] = new AutoFxDelayUnitRplyObj(DM, i);

                AutoFxDelayUnitManager[i].Handle = DM.CurrentHandle++;
                AutoFxDelayUnitManager[i].Name = string.Format("{0}{1:D2}", FxDelayName, i + 1);
                DM.ObjectHandleMap.Add(AutoFxDelayUnitManager[i].Handle, AutoFxDelayUnitManager[i]);
                DM.ObjectNameMap.Add(AutoFxDelayUnitManager[i].Name, AutoFxDelayUnitManager[i]);
            }


            // SingleFX

            AutoSingleFxUnitManager = new AutoSingleFxUnitRplyObj[MaxNumberOfFx];


            // Same naming format as the reverb units, with FxUnitName as the prefix.
            for (int i = 0; i < MaxNumberOfFx; i++)
            {

                AutoSingleFxUnitManager[i] = new AutoSingleFxUnitRplyObj(DM, i);

                AutoSingleFxUnitManager[i].Handle = DM.CurrentHandle++;
                AutoSingleFxUnitManager[i].Name = string.Format("{0}{1:D2}", FxUnitName, i + 1);
                DM.ObjectHandleMap.Add(AutoSingleFxUnitManager[i].Handle, AutoSingleFxUnitManager[i]);
                DM.ObjectNameMap.Add(AutoSingleFxUnitManager[i].Name, AutoSingleFxUnitManager[i]);
            }

            #endregion

            #region AutoAudioDevice

            // Registered under Globals.STR_AudioDeviceName, the same name StoreCue passes to
            // SaveSyvotro for this device.
            AutoAudioDeviceManager = new AutoAudioDeviceRplyObj(DM)
            {
                Handle = DM.CurrentHandle++,
                Name = Globals.STR_AudioDeviceName
            };

            DM.ObjectHandleMap.Add(AutoAudioDeviceManager.Handle, AutoAudioDeviceManager);
            DM.ObjectNameMap.Add(AutoAudioDeviceManager.Name, AutoAudioDeviceManager);

            #endregion

            #region AutoGEQ

            // Var
            OpGEQAutoArray = new AutoOpGEQRplyObj[MaxOutputChannels + MaxMixChannels];
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                OpGEQAutoArray[i] = new AutoOpGEQRplyObj(DM, i);
                OpGEQAutoArray[i].Handle = DM.CurrentHandle++;
                // The GEQ objects take their names from getOutputChannelCtrlNames, not from the EQ
                // name helper. These names must not collide with other entries in ObjectNameMap.
                OpGEQAutoArray[i].Name = getOutputChannelCtrlNames((ushort)i);

                DM.ObjectHandleMap.Add(OpGEQAutoArray[i].Handle, OpGEQAutoArray[i]);
                DM.ObjectNameMap.Add(OpGEQAutoArray[i].Name, OpGEQAutoArray[i]);
            }

            #endregion

            #region AutoMuteGroupControl

            // The object initializer sets Handle and Name before registration, so both map entries
            // use the final values.
            AutoMuteManager = new AutoMuteGroupCtlObj(DM)
            {
                Handle = DM.CurrentHandle++,
                Name = MuteGroupCtrlDevice
            };
            DM.ObjectHandleMap.Add(AutoMuteManager.Handle, AutoMuteManager);
            DM.ObjectNameMap.Add(AutoMuteManager.Name, AutoMuteManager);

            #endregion

            #region AutoVcaGroupControl

            // Registered last, so the VCA group control manager takes the highest handle assigned
            // in this constructor.
            AutoVcaManager = new AutoVcaGroupCtlObj(DM)
            {
                Handle = DM.CurrentHandle++,
                Name = VcaGroupCtrlDevice
            };
            DM.ObjectHandleMap.Add(AutoVcaManager.Handle, AutoVcaManager);
            DM.ObjectNameMap.Add(AutoVcaManager.Name, AutoVcaManager);

            #endregion
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// Dispose(false) skips the disposing branch, so finalization never touches _DM.
        /// </summary>
        ~AutomationCtrlObj()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        #region P: Properties

        /// <summary> 
        /// Gets or sets a bool that disables processing the switch when current recall task active 
        /// </summary>
        public static bool SwitchDisabled
        {
            get { return switchDisabled; }
            set { switchDisabled = value; }
        }

        /// <summary>
        /// Assigned once in the constructor from DM.CurrentHandle. The private setter keeps it
        /// fixed after that.
        /// </summary>
        public UInt16 CentreTouchScreenHandle { get; private set; }

        /// <summary>
        /// Returns null once Dispose(true) has run. Any member that uses DM after disposal then
        /// throws NullReferenceException.
        /// </summary>
        private SamSurfaceDm DM
        {
            get { return _DM; }

            set
            {
                Debug.Assert(value != null, "value is null.");

                _DM = value;
            }
        }

        /// <summary>
        /// False until AudioRackRunning finishes. While it is false, CueSwitchFunction opens no cue
        /// window, and the Last and Next switches start no cue task.
        /// </summary>
        private bool RunningFlag { get; set; }

        public bool SingleAssignments
        {
            get { return singleAssignments; }
            set { singleAssignments = value; }
        }

        /// <summary>
        /// The setter replaces the whole map. EntryPointMessage reads the backing field on every
        /// message, so the new map applies from the next message.
        /// </summary>
        public Dictionary<UInt16, CommandHandler> SvFunctionMap
        {
            get { return svFunctionMap; }

            set
            {
                Debug.Assert(value != null, "value is null.");

                svFunctionMap = value;
            }
        }

        /// <summary>
        /// Replacing the map drops the Parent links the constructor set. State variables in the new
        /// map keep whatever Parent they already had.
        /// </summary>
        public Dictionary<StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds, StateVars> SvMap
        {
            get { return svMap; }

            set
            {
                Debug.Assert(value != null, "value is null.");

                svMap = value;
            }
        }

        /// <summary>
        /// Exposes windObjMap. Nothing in this class adds entries to it.
        /// </summary>
        public Dictionary<StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds, object> WindObjMap
        {
            get { return windObjMap; }

            set
            {
                Debug.Assert(value != null, "value is null.");

                windObjMap = value;
            }
        }

        #endregion

        /// <summary>
        /// Pairs each of the eight discrete host events with an automation control name. The event
        /// numbers do not follow the order in which the constructor registers the switches; this
        /// table alone decides which name each event gets.
        /// </summary>
        public void AddHardwareEventsIn()
        {
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete0, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlActiveCueString]);
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete1, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlCueListString]);
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete2, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlStoreString]);
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete3, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlTouchScreenString]);
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete4, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlLastCueString]);
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete5, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlNextCueString]);
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete6, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlUpString]);
            DM.HardwareEventMap.Add(HardwareEventIds.AutoCntlHostDiscrete7, BaseObject.AutomationControlNames[SurfaceIds.AutomationControlDownString]);
        }

        /// <summary>
        /// Sends one bulk subscription message per input channel, per output channel, per mute
        /// group, per VCA group and per FX unit. It also activates the managers that take no
        /// message, and only then marks the rack as running.
        /// </summary>
        public void AudioRackRunning()
        {
            Logger.Write("Audio Rack is running.");

            // This sets the flag on the device manager, not this object's SingleAssignments field.
            DM.SingleAssignments = true;

            Logger.Write("Activating Assignment Sets...");

            #region IPFaderArray Activation
            // Input messages are addressed before any object adds to them: the source is DM's
            // handle, and the destination is the audio handle looked up by the channel's system
            // name.
            for (int i = MinInputChannels; i < MaxInputChannels; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();

                activateAssignments.SrcHandle = DM.Handle;
                activateAssignments.DestHandle = DM.GetAudioHandle(SystemInputChannelNames[i]);

                activateAssignments.SourceServerID = DM.DeviceServerID;

                // Each object receives the message and returns it, and the result is reassigned
                // every time. The message sent is whatever the last call in the chain returns.
                activateAssignments = IPFaderArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = IpGainAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = IpEqAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = IpPanAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = IpBusAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = IpDynAutoArray[i].ActivateAssignments(i, activateAssignments);

                DM.DmSendMessage(activateAssignments);
            }
            #endregion

            #region AutoOpChannel Activation

            // Only the objects' ActivateAssignments calls fill these output messages; this method
            // sets no handles or server ID on them.
            for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();

                // Var
                activateAssignments = OpEqAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = OpPanAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = OpGainTrimAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = OpBusAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = OpDynAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = OpFaderAutoArray[i].ActivateAssignments(i, activateAssignments);
                activateAssignments = OpGEQAutoArray[i].ActivateAssignments(i, activateAssignments);

                DM.DmSendMessage(activateAssignments);
            }

            #endregion

            #region AutoMuteGroup Activation

            // Mute groups send one message per group. Each group's ActivateAssignments fills the
            // message before it is sent.
            for (int i = 0; i < MaxMuteGrps; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();
                activateAssignments = AutoMuteGroupManager[i].ActivateAssignments(i, activateAssignments);
                DM.DmSendMessage(activateAssignments);
            }

            #endregion

            // The mute group control sends its bulk message first. The mute group manager then
            // activates itself as a separate step.
            var activateAssignments2 = new BulkAudioSubscriptionMsg();
            // This overload takes no index, because there is a single mute group control object.
            // Its message is sent before AutoMuteManager activates.
            activateAssignments2 = AutoMuteGrpRplyCtl.ActivateAssignments(activateAssignments2);
            DM.DmSendMessage(activateAssignments2);

            // Takes no message from this method. It runs after every mute group message has been
            // sent.
            AutoMuteManager.ActivateAssignments();

            #region AutoVcaGroup Activation

            for (int i = 0; i < MaxVcas; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();
                activateAssignments = AutoVcaGroupManager[i].ActivateAssignments(i, activateAssignments);
                DM.DmSendMessage(activateAssignments);
            }

            #endregion

            #region AutoFxUnit Activation

            // FX Reverb
            for (int i = 0; i < MaxNumberOfFx; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();
                activateAssignments = AutoFxReverbUnitManager[i].ActivateAssignments(i, activateAssignments);
                DM.DmSendMessage(activateAssignments);
            }

            // FX Modulation
            for (int i = 0; i < MaxNumberOfFx; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();
                activateAssignments = AutoFxModulationUnitManager[i].ActivateAssignments(i, activateAssignments);
                DM.DmSendMessage(activateAssignments);
            }

            // FX Delay
            for (int i = 0; i < MaxNumberOfFx; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();
                activateAssignments = AutoFxDelayUnitManager[i].ActivateAssignments(i, activateAssignments);
                DM.DmSendMessage(activateAssignments);
            }

            // FX Unit
            for (int i = 0; i < MaxNumberOfFx; i++)
            {
                var activateAssignments = new BulkAudioSubscriptionMsg();
                activateAssignments = AutoSingleFxUnitManager[i].ActivateAssignments(i, activateAssignments);
                DM.DmSendMessage(activateAssignments);
            }

            #endregion

            #region Audio Device Activate

            // The audio device and VCA manager activations, like the mute manager's, take no
            // message from this method.
            AutoAudioDeviceManager.ActivateAssignments();

            #endregion

            #region " Mute and Vca Manager Activation "

            AutoVcaManager.ActivateAssignments();

            #endregion // Mute and Vca Manager Activation

            // Set last, so the cue-related switch actions start only after every activation above
            // has returned. An exception partway through leaves the flag false.
            RunningFlag = true;
        }

        /// <summary>
        /// Dispose(true) disposes the device manager. SuppressFinalize then keeps the finalizer
        /// from calling Dispose(false) later.
        /// </summary>
        public void Dispose()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(true) is required.
            Dispose(true);

            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Switch messages are decoded into their state variable, and then the mapped handler runs.
        /// Event messages are only decoded. Every other message type goes to AutoEntryPointMessage.
        /// Any exception is passed to Globals.ReportMsgError rather than thrown.
        /// </summary>
        public override UInt16 EntryPointMessage(Message message)
        {
            Debug.Assert(message != null, "message is null.");
            try
            {
                switch (message.MessageType)
                {
                    case Message.eMsgType.MsgSwitchSubscription:
                        {
                            UInt16 svNum = message.SvParamID;
                            StateVars sv;
                            // An ID with no svMap entry leaves sv null, and DecodeMessage still
                            // receives it.
                            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)svNum, out sv);
                            DecodeMessage(message, sv);
                            CommandHandler svCommandHandle;
                            // Looks up by the raw ushort, matching how the constructor keyed
                            // svFunctionMap. No handler means the message is only decoded.
                            svFunctionMap.TryGetValue(svNum, out svCommandHandle);
                            if (svCommandHandle != null)
                                svCommandHandle(svNum);
                        }
                        break;

                    case Message.eMsgType.MsgEvSubscription:
                        {
                            {
                                // Event subscriptions share the decode step with switch messages
                                // but never run a handler.
                                UInt16 svNum = message.SvParamID;
                                StateVars sv;
                                svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)svNum, out sv);
                                DecodeMessage(message, sv);
                            }
                            break;
                        }

                    default:
                        AutoEntryPointMessage(message);
                        break;
                }
            }
            catch (Exception e)
            {
                Globals.ReportMsgError(e);
            }

            // Every path, including a reported exception, returns 0.
            return 0;
        }

        /// <summary>
        /// Returns null for any number that is not one of the nine switch IDs in svMap.
        /// </summary>
        public override StateVars getSV(UInt16 SvNumber)
        {
            StateVars sv;

            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvNumber, out sv);

            return sv;
        }

        /// <summary>
        /// Loads one cue into every automation object. The audio device goes first, then mute
        /// groups and their control, VCA groups, the four FX kinds, input groups and output groups.
        /// </summary>
        public void RecallCue(string cueLocation, UInt64 replayScopeMask)
        {
            Debug.Assert(!string.IsNullOrEmpty(cueLocation), "cueLocation is null or empty.");

            DateTime start = DateTime.Now;

            CancellationTokenSource tokenSource = new CancellationTokenSource();

            try
            {

                // When validation fails, nothing is recalled and reportOnDiff is left as it was,
                // but the read duration is still logged.
                if (CueMaster.XmlValidateAll())
                {
                    // Set once before any object recalls. Unlike StoreCue, the flag is not set
                    // again between groups.
                    EcoProp.SyvotroLoad = true;

                    #region AutoAudioDevice Recall

                    AutoAudioDeviceManager.RecallCue(cueLocation, replayScopeMask);

                    #endregion

                    #region AutoMuteGroup Recall

                    for (int i = 0; i < BaseObject.MaxMuteGrps; i++)
                        AutoMuteGroupManager[i].RecallCue(cueLocation, replayScopeMask);

                    // The mute group control is recalled after the individual groups here, whereas
                    // StoreCue saves it before them.
                    AutoMuteGrpRplyCtl.RecallCue(cueLocation, replayScopeMask);

                    #endregion

                    #region AutoVcaGroup Recall

                    for (int i = 0; i < MaxVcas; i++)
                        AutoVcaGroupManager[i].RecallCue(cueLocation, replayScopeMask);

                    #endregion

                    #region AutoFxUnit Recall

                    // FX Reverb
                    for (int i = 0; i < MaxNumberOfFx; i++)
                        AutoFxReverbUnitManager[i].RecallCue(cueLocation, replayScopeMask);

                    // FX Modulation
                    for (int i = 0; i < MaxNumberOfFx; i++)
                        AutoFxModulationUnitManager[i].RecallCue(cueLocation, replayScopeMask);

                    // FX Delay
                    for (int i = 0; i < MaxNumberOfFx; i++)
                        AutoFxDelayUnitManager[i].RecallCue(cueLocation, replayScopeMask);

                    // FX Unit
                    for (int i = 0; i < MaxNumberOfFx; i++)
                        AutoSingleFxUnitManager[i].RecallCue(cueLocation, replayScopeMask);

                    #endregion

                    #region AutoIpChannel Recall

                    // Recall runs group by group: all input faders, then all gains, and so on.
                    // StoreCue instead goes channel by channel.
                    for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        IPFaderArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        IpGainAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        IpEqAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        IpPanAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        IpBusAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinInputChannels; i < MaxInputChannels; i++)
                        IpDynAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    #endregion

                    #region AutoOpChannel Recall

                    // Output channels start with the faders here, and GEQ is recalled last. Every
                    // loop covers the combined output and mix range.
                    for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                        OpFaderAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                        OpEqAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                        OpBusAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                        OpDynAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                        OpGainTrimAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                        OpPanAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                        OpGEQAutoArray[i].RecallCue(cueLocation, replayScopeMask);

                    #endregion

                    //Reports to Designer
                    reportOnDiff = true;

                }

            }
            finally
            {
                tokenSource.Dispose();
            }
            // Measured with DateTime.Now. For example, a recall taking 1.25 s logs "Read Duration
            // 00:00:01.2500000".
            DateTime end = DateTime.Now;

            TimeSpan duration = end - start;

            Logger.Write(string.Format("Read Duration {0}", duration), ClassSettings.Default.ProcessName);
        }

        /// <summary>
        /// Each object stores its part, and then SaveSyvotro writes it under that object's registered
        /// name, so the names here must match those in the constructor. Exceptions are logged and
        /// not passed to the caller.
        /// </summary>
        public void StoreCue(StaticCueData.CueSaveType saveType, string projectName = null, string showName = null)
        {
            try
            {
                // The timer starts inside the try, so the write duration is logged only when every
                // store completes.
                DateTime startTime = DateTime.Now;

                // The thread-local cue of saveType, the one each object's StoreCue adds to.
                CueMaster cueForThread = GetThreadLocalCueMaster(saveType);

                // Copies the current cue location and save-entry flag into the thread-local cue
                // before any object stores, so every SaveSyvotro below sees the same values.
                cueForThread.SyvoTro.CurrentCueLocation = EcoProp.CurrentCueLocation;
                cueForThread.SyvoTro.SyvotroSaveCueEntryFlag = EcoProp.SaveCueEntry;

                #region AutoIpChannel Store

                // Var
                for (int i = MinInputChannels; i < MaxInputChannels; i++)
                {
                    // SyvotroLoad is set to true before every group. Each object's StoreCue runs
                    // with the flag set, even if an earlier call changed it.
                    EcoProp.SyvotroLoad = true;

                    // The six control objects of channel i store first. One SaveSyvotro call then
                    // writes them together under the channel's system name.
                    IPFaderArray[i].StoreCue(saveType);
                    IpGainAutoArray[i].StoreCue(saveType);
                    IpEqAutoArray[i].StoreCue(saveType);
                    IpPanAutoArray[i].StoreCue(saveType);
                    IpBusAutoArray[i].StoreCue(saveType);
                    IpDynAutoArray[i].StoreCue(saveType);

                    cueForThread.SyvoTro.SaveSyvotro(SystemInputChannelNames[i]);
                }
                #endregion

                #region Audio Device Store

                // Written under Globals.STR_AudioDeviceName, the same name the constructor
                // registered for the audio device.
                EcoProp.SyvotroLoad = true;
                AutoAudioDeviceManager.StoreCue(saveType);
                cueForThread.SyvoTro.SaveSyvotro(Globals.STR_AudioDeviceName);

                #endregion

                #region " Mute and Vca Manager Store "

                EcoProp.SyvotroLoad = true;
                // The control object is saved under BaseObject.AutoMuteGroupCtl, the name it was
                // registered with.
                AutoMuteGrpRplyCtl.StoreCue(saveType);
                cueForThread.SyvoTro.SaveSyvotro(BaseObject.AutoMuteGroupCtl);

                // Each mute group and each VCA group is saved separately, under its entry in the
                // same name table the constructor used.
                for (int i = 0; i < MaxMuteGrps; i++)
                {
                    EcoProp.SyvotroLoad = true;
                    AutoMuteGroupManager[i].StoreCue(saveType);
                    cueForThread.SyvoTro.SaveSyvotro(AutoMuteGroup[i]);
                }

                for (int i = 0; i < MaxVcas; i++)
                {
                    EcoProp.SyvotroLoad = true;
                    AutoVcaGroupManager[i].StoreCue(saveType);
                    cueForThread.SyvoTro.SaveSyvotro(AutoVcaGroup[i]);
                }

                #endregion // Mute and Vca Manager Store

                #region AutoFxUnit Store

                // FX Reverb
                for (int i = 0; i < MaxNumberOfFx; i++)
                {
                    EcoProp.SyvotroLoad = true;

                    AutoFxReverbUnitManager[i].StoreCue(saveType);

                    // Rebuilds the constructor's name, so unit i = 2 is saved under FxReverbName +
                    // "03".
                    cueForThread.SyvoTro.SaveSyvotro(string.Format("{0}{1:D2}", FxReverbName, i + 1));
                }

                // FX Modulation
                for (int i = 0; i < MaxNumberOfFx; i++)
                {
                    EcoProp.SyvotroLoad = true;

                    AutoFxModulationUnitManager[i].StoreCue(saveType);

                    cueForThread.SyvoTro.SaveSyvotro(string.Format("{0}{1:D2}", FxModulationName, i + 1));
                }

                // FX Delay
                for (int i = 0; i < MaxNumberOfFx; i++)
                {
                    EcoProp.SyvotroLoad = true;

                    AutoFxDelayUnitManager[i].StoreCue(saveType);

                    cueForThread.SyvoTro.SaveSyvotro(string.Format("{0}{1:D2}", FxDelayName, i + 1));
                }

                // FX Unit
                for (int i = 0; i < MaxNumberOfFx; i++)
                {
                    EcoProp.SyvotroLoad = true;

                    AutoSingleFxUnitManager[i].StoreCue(saveType);

                    cueForThread.SyvoTro.SaveSyvotro(string.Format("{0}{1:D2}", FxUnitName, i + 1));
                }
                #endregion

                #region AutoOpChannel Store

                // Var
                for (int i = MinOutputChannels; i < MaxOutputChannels + MaxMixChannels; i++)
                {
                    // Seven objects store for output or mix channel i. The channel is then written
                    // once under getSystemOutputChannelNames(i).
                    EcoProp.SyvotroLoad = true;
                    OpFaderAutoArray[i].StoreCue(saveType);
                    OpEqAutoArray[i].StoreCue(saveType);
                    OpBusAutoArray[i].StoreCue(saveType);
                    OpPanAutoArray[i].StoreCue(saveType);
                    OpGainTrimAutoArray[i].StoreCue(saveType);
                    OpDynAutoArray[i].StoreCue(saveType);
                    OpGEQAutoArray[i].StoreCue(saveType);

                    cueForThread.SyvoTro.SaveSyvotro(getSystemOutputChannelNames((ushort)i));
                }

                DateTime endTime = DateTime.Now;

                TimeSpan duration = endTime - startTime;

                Logger.Write(string.Format("Write Duration {0}", duration), ClassSettings.Default.ProcessName);

                #endregion

            }
            catch (Exception ee)
            {
                // Groups stored before the exception stay in the thread-local cue. Later groups
                // are not stored, and the caller is not told.
                Logger.Write("CenterSurface Error in StoreCue");
                Logger.Write(ee);
            }
        }
        /// <summary>
        /// Only the disposing branch does anything. Nulling _DM makes a second call skip the
        /// disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_DM != null)
                {
                    _DM.Dispose();
                    _DM = null;
                }

            }
        }

        #region M: Methods

        /// <summary>
        /// Returns without notifying when the dispatcher thread is modal, so a press during a modal
        /// dialog is dropped.
        /// </summary>
        private void BackSwitchFunction(UInt16 SvID)
        {
            if (IsDispatcherThreadModal()) return;

            StateVars sv;

            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);

            // Passes the decoded switch state on to the state variable's subscribers.
            sv.NotifySubscriber();

            CentreTouchScreenFunction();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the check synchronously on the dispatcher's thread, and the
        /// calling thread blocks until it returns.
        /// </summary>
        private bool IsDispatcherThreadModal()
        {
            return Dispatcher.Invoke(() => System.Windows.Interop.ComponentDispatcher.IsThreadModal);
        }

        /// <summary>
        /// Always notifies subscribers. The active show cue window opens only once AudioRackRunning
        /// has set RunningFlag.
        /// </summary>
        private void CueSwitchFunction(UInt16 SvID)
        {
            if (RunningFlag) { }

            StateVars sv;
            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);
            sv.NotifySubscriber();

            if (RunningFlag) DM.DisplayActiveShowCueWindow();
            else { }

            CentreTouchScreenFunction();
        }

        /// <summary>
        /// Public, unlike the other switch handlers. It only passes the decoded state to
        /// subscribers.
        /// </summary>
        public void UpSwitchFunction(UInt16 SvID)
        {
            if (RunningFlag) { }

            StateVars sv;
            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);
            sv.NotifySubscriber();
        }

        /// <summary>
        /// The default SvID of 0 lets the other handlers call it with no argument.
        /// </summary>
        public void CentreTouchScreenFunction(UInt16 SvID = 0)
        {
        }

        private void DownSwitchFunction(UInt16 SvID)
        {
            if (RunningFlag) { }

            StateVars sv;

            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);
            sv.NotifySubscriber();
        }

        /// <summary>
        /// LastSwitchTask runs only while the rack is running and neither DM.RecallLastCueTask nor
        /// DM.RecallNextCueTask is pending. Each task counts as done only if it is null or
        /// RanToCompletion. For example, a null last task with a running next task ignores the
        /// press. A Faulted or Canceled task also blocks it.
        /// </summary>
        private void LastSwitchFunction(UInt16 SvID)
        {
            StateVars sv;

            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);

            sv.NotifySubscriber();
            if (RunningFlag)
            {
                if (DM.RecallLastCueTask == null)
                {
                    if (DM.RecallNextCueTask != null)
                    {
                        if (DM.RecallNextCueTask.Status == TaskStatus.RanToCompletion)
                            LastSwitchTask();
                    }
                    else
                        LastSwitchTask();
                }
                else
                {
                    if (DM.RecallLastCueTask.Status == TaskStatus.RanToCompletion)
                    {
                        if (DM.RecallNextCueTask != null)
                        {
                            if (DM.RecallNextCueTask.Status == TaskStatus.RanToCompletion)
                                LastSwitchTask();
                        }
                        else
                            LastSwitchTask();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the shared static flag, which is seen by every instance and read through
        /// SwitchDisabled.
        /// </summary>
        private void LastSwitchTask()
        {
            switchDisabled = true;

            bool cueWindowOpen = false;   // Set if the cue select window is open...

            if (cueWindowOpen)
            {
            }
            else
            {
            }
        }

        /// <summary>
        /// Notifies subscribers, then calls the touch-screen handler. RunningFlag has no effect on
        /// this switch.
        /// </summary>
        private void MenuSwitchFunction(UInt16 SvID)
        {
            if (RunningFlag) { }

            StateVars sv;

            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);
            sv.NotifySubscriber();

            CentreTouchScreenFunction();

        }

        /// <summary>
        /// Mirrors LastSwitchFunction with the two tasks swapped. NextSwitchTask runs only if each
        /// recall task is null or RanToCompletion.
        /// </summary>
        private void NextSwitchFunction(UInt16 SvID)
        {
            StateVars sv;

            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);
            sv.NotifySubscriber();

            if (RunningFlag)
            {
                if (DM.RecallNextCueTask == null)
                {
                    if (DM.RecallLastCueTask != null)
                    {
                        if (DM.RecallLastCueTask.Status == TaskStatus.RanToCompletion)
                            NextSwitchTask();
                    }
                    else
                        NextSwitchTask();
                }
                else
                {
                    if (DM.RecallNextCueTask.Status == TaskStatus.RanToCompletion)
                    {
                        if (DM.RecallLastCueTask != null)
                        {
                            if (DM.RecallLastCueTask.Status == TaskStatus.RanToCompletion)
                                NextSwitchTask();
                        }
                        else
                            NextSwitchTask();
                    }
                }
            }
        }

        /// <summary>
        /// Like LastSwitchTask, sets the shared static switchDisabled flag to true.
        /// </summary>
        private void NextSwitchTask()
        {
            switchDisabled = true;

            bool cueWindowOpen = false;   // Set if the cue select window is open...

            if (cueWindowOpen)
            {
            }
            else
            {
            }
        }
        /// <summary>
        /// While the rack is running, the touch-screen handler is called twice before subscribers
        /// are notified. Notification happens whether or not the rack is running.
        /// </summary>
        private void StoreSwitchFunction(UInt16 SvID)
        {
            if (RunningFlag)
            {
                CentreTouchScreenFunction();

                CentreTouchScreenFunction();
            }

            StateVars sv;

            svMap.TryGetValue((StateVariableAuto.StateVariableAutoIDs.AutomationCtrIds)SvID, out sv);
            sv.NotifySubscriber();
        }
        #endregion

    }
}
