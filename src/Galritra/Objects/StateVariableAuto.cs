namespace Galritra.Objects
{
    /// <summary>
    /// The ids of the automation objects' state variables: each object's SvMap is keyed by its own
    /// enum, and a state variable's id is also the SvParamID of the messages that carry it.
    /// </summary>
    public class StateVariableAuto
    {
        /// <summary>
        /// One enum per automation object. Ids left out of a layout are state variables the
        /// program does not use. A member's name is the state variable's XmlTag, the name the
        /// cue files and the bridge's replies (CommandParser.BuildudpReply) give it.
        /// </summary>
        public class StateVariableAutoIDs
        {
            /// <summary>The automation control switches.</summary>
            public enum AutomationCtrIds : ushort
            {
                SSCtrlID_MenuSwitch, SSCtrlID_BackSwitch, SSCtrlID_CueListSwitch, SSCtrlID_StoreSwitch, SSCtrlID_LastSwitch,
                SSCtrlID_NextSwitch, SSCtrlID_UpSwitch, SSCtrlID_DownSwitch, SSCtrlID_TouchButton,
            }

            /// <summary>An input channel's fader.</summary>
            public enum AutoInpFaderIDs : ushort
            {
                Fader = 0, Mute = 1, HardMute = 2, ChannelMutePressandHold = 3,
            }

            /// <summary>An output or mix channel's fader: the same layout as the input fader.</summary>
            public enum AutoOpFaderIDs : ushort
            {
                Fader = 0, Mute = 1, HardMute = 2, ChannelMutePressandHold = 3,
            }

            /// <summary>An input channel's EQ.</summary>
            public enum AutoIpEqIds : ushort
            {
                EQ_Bypass, HPF_Bypass, HPF_Freq, LF_Bypass, LF_Freq, LF_Gain, LF_Q, LF_Shelf, LMF_Bypass, LMF_Freq, LMF_Gain, LMF_Q,
                HMF_Bypass, HMF_Freq, HMF_Gain, HMF_Q, HF_Bypass, HF_Freq, HF_Gain, HF_Q, HF_Shelf, LPF_Bypass, LPF_Freq, EQ_FreqRange,
            }

            /// <summary>An output or mix channel's EQ: the same layout as the input EQ.</summary>
            public enum AutoOpEqIds : ushort
            {
                EQ_Bypass, HPF_Bypass, HPF_Freq, LF_Bypass, LF_Freq, LF_Gain, LF_Q, LF_Shelf, LMF_Bypass, LMF_Freq, LMF_Gain, LMF_Q,
                HMF_Bypass, HMF_Freq, HMF_Gain, HMF_Q, HF_Bypass, HF_Freq, HF_Gain, HF_Q, HF_Shelf, LPF_Bypass, LPF_Freq, EQ_FreqRange,
            }

            /// <summary>An input channel's head amp, delay, insert and patches; A and B inputs side by side.</summary>
            public enum AutoIpGainIds : ushort
            {
                InputAB_Mode = 1, A_PhantomSw, B_PhantomSw, A_PhaseSW, B_PhaseSW, A_MicGain, B_MicGain, A_Trim, B_Trim,
                A_Pad, B_Pad, A_DelaySw, B_DelaySw, A_DelayVal, B_DelayVal, DirectOut = 23, ReturnTrim = 24, Insert = 26,
                InputMainA_AudioPatch = 28, InputMainB_AudioPatch, InputReturn_AudioPatch, InsertSendOutput_AudioPatch,
            }

            /// <summary>An input channel's dynamics: side chain, gate and compressor.</summary>
            public enum AutoIpDynIds : ushort
            {
                Chain_Freq, Chain_CutBoost, Chain_Q, Chain_InOut, Chain_Shelf, Chain_HIGH_Shelf,
                Gate_InOut = 7, Gate_Threshold, Gate_AttackTime, Gate_ReleaseTime, Gate_HoldTime, Gate_Depth,
                Compressor_InOut = 14, Compressor_ThresholdLevel, Compressor_AttackTime, Compressor_Ratio, Compressor_Vintage,
                Compressor_Knee, Compressor_CompHoldTime, Compressor_ReleaseTime, Compressor_MakeUpGain,
            }

            /// <summary>An output or mix channel's dynamics: side chain and compressor.</summary>
            public enum AutoOpDynIds : ushort
            {
                Chain_Freq, Chain_CutBoost, Chain_Q, Chain_InOut, Chain_Shelf, Chain_HIGH_Shelf,
                Compressor_InOut = 7, Compressor_ThresholdLevel, Compressor_AttackTime, Compressor_Ratio,
                Compressor_Knee, Compressor_CompHoldTime, Compressor_ReleaseTime, Compressor_MakeUpGain, Compressor_Vintage,
            }

            /// <summary>An input channel's pan.</summary>
            public enum AutoIpPanIDs : ushort
            {
                PanLeftRight = 0, PanWidth = 2, PanBalance = 3, PanState = 9,
            }

            /// <summary>An output or mix channel's pan and output delay.</summary>
            public enum AutoOpPanIDs : ushort
            {
                PanLeftRight = 0, PanWidth = 1, PanState = 8, OutputDelaySV = 9, OutputDelaySwSV = 10,
            }

            /// <summary>An output or mix channel's trim, insert and patches.</summary>
            public enum AutoOpGainTrimIDs : ushort
            {
                GainTrimValue = 0, DirectOut = 1, ReturnTrim = 2, Insert = 3, OutputPatch_AudioPatch = 5, InsertSend_AudioPatch = 6,
                InsertReturn_AudioPatch = 7,
            }

            /// <summary>
            /// An input channel's sends to the buses, ten ids per stereo pair of buses from 10 * pair: the
            /// pair's pan, the left bus's on, source, VCA control and gain, the pair's PTG, then the right
            /// bus's on, source, VCA control and gain. Their tags start with the pair's letters (A_Pan).
            /// </summary>
            public enum AutoIpBusIDs : ushort
            {
            }

            /// <summary>
            /// An output or mix channel's sends to the buses, three ids per bus from 3 * bus: on at +1, gain
            /// at +2, tagged as the input's sends (A_LeftOn).
            /// </summary>
            public enum AutoOpBusIDs : ushort
            {
            }

            /// <summary>An output channel's graphic EQ: 31 band gains from 0 (GEQ_BAND_n), then its on switch.</summary>
            public enum AutoOpGEQIDs : ushort
            {
                GEQ_ON = 31,
            }

            /// <summary>A mute group: its channels (0xFF is none) and its name.</summary>
            public enum AutoMuteGroupCtrlGroupIDs : ushort
            {
                MuteAssignementBlock = 0, MuteName = 2,
            }

            /// <summary>The mute group control: group g is on at 2 + g (MuteGrp{g + 1}Sv).</summary>
            public enum AutoMuteCtrlGroupIDs : ushort
            {
            }

            /// <summary>A VCA group.</summary>
            public enum AutoVcaGroupCtrlGroupIDs : ushort
            {
                VcaGroupName = 0, VcaAssignmentBlock = 1, VcaGainSV = 2, VcaOnSwSV = 3,
            }

            /// <summary>
            /// The audio device's bus setup: bus n's name at 1 + n, its control mode at 71 + n, and the
            /// width of bus pair p at 197 + p (BusA_LeftName, BusA_LeftControlMode, BusA_Width).
            /// </summary>
            public enum AutoAudioDevice : ushort
            {
            }

            /// <summary>A reverb unit.</summary>
            public enum AutoFxReverbUnitIds : ushort
            {
                FxReverbName = 1, HS_FilterFreq, HS_FilterGain, HS_FilterIn, LS_FilterFreq, LS_FilterGain, LS_FilterIn,
                ReverbPreDelay, FxReverbPresetNumber, ReverbTime = 11,
            }

            /// <summary>A modulation unit.</summary>
            public enum FXModulationUnitIds : ushort
            {
                FxModulationName = 1, HS_FilterFreq, HS_FilterGain, HS_FilterIn, LS_FilterFreq, LS_FilterGain, LS_FilterIn,
                ModulationPreDelay, FxModulationPresetNumber, Speed = 11, Intensity,
            }

            /// <summary>A delay unit.</summary>
            public enum FXDelayUnitIds : ushort
            {
                HS_FilterFreq = 2, HS_FilterGain, HS_FilterIn, LS_FilterFreq, LS_FilterGain, LS_FilterIn, FxDelayPresetNumber,
                TempoBpm = 10, TempoFactor, MainDelayTime, FeedBackPercentage, GlobalDelay = 18,
            }

            /// <summary>An FX unit: its configuration, output and the mix of its three effects.</summary>
            public enum AutoSingleFxUnitIds : ushort
            {
                FX_UnitName = 0, FxUnitConfiguration = 1, FxOutputPan = 10, FxPercentageWet = 11, FxOutputLevel = 12,
                FxReverbMixLevel = 15, FxDelayMixLevel = 16, FxModulationMixLevel = 17,
            }
        }
    }

    /// <summary>The input fader's level and mute, as the bridge's operations name them.</summary>
    public enum StateVariables : ushort
    {
        FaderLevel = StateVariableAuto.StateVariableAutoIDs.AutoInpFaderIDs.Fader,
        FaderMute = StateVariableAuto.StateVariableAutoIDs.AutoInpFaderIDs.Mute,
    }
}
