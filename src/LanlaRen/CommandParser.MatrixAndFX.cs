/*
 * Reads and writes automation state variables kept in the device model's object map, for text
 * commands that arrive as an operation ID, a value string, a channel number and a get flag.
 * OutMatrix answers a matrices query by scanning one switch state variable per output channel and
 * returning the indexes whose reported value is 2, joined with a separator, after building a
 * SETPAR message whose metadata carries the same list. FXFunction sends an operation ID to one of
 * four effect objects chosen by channel number. It then either returns that state variable's
 * audio-side value or writes a converted value toward the audio side and notifies subscribers.
 * MuteGrp reads one mute group switch. The methods hold the state variable they touch in class
 * members such as svs, svg and svstr rather than locals, so each call overwrites what the previous
 * one left there.
 */
using System;
using System.Net;
using Galritra;
using Galritra.Data;
using Galritra.Objects;
using Syvotro_CentreSurface;
using LanlaRen.AutomationObjects;
using static Galritra.Objects.StateVariableAuto.StateVariableAutoIDs;

namespace LanlaRen
{
    public partial class CommandParser
    {
        /// <summary>
        /// Returns text for a matrix-related query; only the _MATRICES operation does any work, and
        /// ChannelNo and Get play no part in the result.
        /// </summary>
        public string OutMatrix(string value, int ChannelNo, opIDs Op, bool Get)
        {
            // An empty value leaves numericValue at 0 rather than being parsed, so an empty argument is
            // treated as zero.
            double numericValue = 0;
            if (value != "")
                numericValue = MultiCultureNumberConvert(value);

            string roundedValue = string.Format("{0:0.0}", numericValue);

            // Any operation other than _MATRICES skips the whole block and gets an empty reply
            // without touching the device model.
            if (Op == opIDs._MATRICES)
            {
                // The audio device object is fetched by its global name; if it is absent o stays
                // null, and the first getAutoSV call below throws a NullReferenceException instead
                // of producing an empty list.
                DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out var o);

                var EnabledMatricesList = ""; 
                // Visits every output channel index from 0 up to MaxOutputChannels minus one, so
                // the returned indexes are zero-based.
                for (var i = 0; i < Galritra.Objects.BaseObject.MaxOutputChannels; i++)
                {
                    // Each channel's switch is read at state variable ID 71 + i, so channel 0
                    // reads ID 71 and channel 5 reads ID 76. If that ID does not hold an
                    // AutoStateVarsSwitch the as-cast yields null and the next line throws.
                    svs = ((AutoAudioDeviceObj)o).getAutoSV((ushort)(71 + i)) as AutoStateVarsSwitch;
                    // Only a reported value of exactly 2 adds the channel; any other value,
                    // including 0 and 1, leaves it out.
                    if (svs.DataFromAudio == 2)
                    {
                        // The separator is written only before the second and later entries, so
                        // channels 0, 3 and 5 give "0␟3␟5" and a single channel 4 gives just "4".
                        if (EnabledMatricesList.Length!=0)
                        {
                            EnabledMatricesList += "␟";
                        }
                        // Appending the int uses its default text form, so indexes appear without
                        // padding.
                        EnabledMatricesList += i;                    
                    }
                }
               
                // A SETPAR command message is prepared with UDP off and its port taken from
                // SamSurfaceDm.MessagePortNo.
                var PSC = new CommandMSG("SETPAR", IPAddress.Parse("225.3.4.5"))
                {
                    UDP = false,
                    Port = SamSurfaceDm.MessagePortNo
                };
                // The module definition sets the module type to MATRIX, fills the data type and
                // sub-type fields with NONE and sets their indexes to "0", so only the description
                // entry below carries channel data.
                var GMD = new GMDef
                {
                    _ModuleType = "MATRIX",
                    _DataType = "NONE",
                    _DataIndex = "0",
                    _subType = "NONE",
                    _subDIndex = "0"
                };
                // One MATRICES description entry carries the same separated index list that the
                // method returns, so the message metadata and the reply text always agree.
                GMD._Desc.Add(new DESC("MATRICES", $"{EnabledMatricesList}", "10"));

                // The XML metadata is generated from the finished GMDef, so the description has to
                // be added before this call for the list to appear in it.
                PSC.MetaData = PSC.MakeXMLFromGMDef(GMD, false);
                PSC.UDP = false;
                // When no channel reports 2 the result is the empty string.
                return $"{EnabledMatricesList}";
            }

            return "";
        }

        /// <summary>
        /// Reads or writes one effect parameter selected by Op for the effect block numbered
        /// ChannelNo + 1. With Get true it returns the parameter's DataFromAudio as text and
        /// changes nothing. With Get false it converts value to the parameter's type, stores it in
        /// DataToAudio, notifies subscribers and returns null. An Op outside the listed cases also
        /// returns null, so the return value alone does not tell an unknown operation from a
        /// completed write.
        /// </summary>
        public string FXFunction(string value, int ChannelNo, opIDs Op, bool Get)
        {
            // Set by whichever object group matches Op; each group casts it to its own
            // reply-object type, so an object of another type stored under the expected name
            // causes an InvalidCastException.
            BaseObject fxObject;
            double numericValue = 0;
            // An empty value leaves numericValue at 0, so a set with no value writes zero.
            if(value != "")
                numericValue = MultiCultureNumberConvert(value);

            // Switch parameters take this one-decimal string; names take the value text.
            string roundedValue = string.Format("{0:0.0}", numericValue);
            
            // Every NotifySubscriber call in this method passes this zero ID together with true.
            var RespID = (ushort)0;

            // The outer switch picks which effect object to load, and the inner switch in each
            // group picks the state variable; an Op has to appear in both the outer case list and
            // the inner switch of the same group to do anything.
            switch (Op)
            {
                // Parameters of the per-channel effect unit object: its name, configuration
                // switch, the three mix levels, wet percentage, output pan and output level.
                case opIDs._FX_UnitName:                          
                case opIDs._FxUnitConfiguration:
                case opIDs._FxReverbMixLevel:  
                case opIDs._FxDelayMixLevel:  
                case opIDs._FxModulationMixLevel:  
                case opIDs._FxPercentageWet:   
                case opIDs._FxOutputPan:    
                case opIDs._FxOutputLevel:
                    {
                        // Objects are looked up by base name plus the channel number as a
                        // two-digit, one-based suffix: ChannelNo 0 gives "01" and ChannelNo 11
                        // gives "12". A missing object leaves fxObject null and the cast throws.
                        var objectName = BaseObject.FxUnitName + string.Format("{0:D2}", ChannelNo + 1);
                        DM.ObjectNameMap.TryGetValue(objectName, out fxObject);
                        switch (Op)
                        {
                          
                            case opIDs._FX_UnitName:
                                // Each case follows the same order: fetch the state variable by
                                // its ID and type, return its audio-side value when Get is set,
                                // otherwise write and notify. If the ID holds a different state
                                // variable type, the as-cast gives null and the member access
                                // throws.
                                svstr = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FX_UnitName) as AutoStateVarsString;
                                // Get replies use string.Format without a format provider, so
                                // numeric values come back with the current culture's decimal
                                // separator.
                                if (Get)
                                    return string.Format("{0}", svstr.DataFromAudio);
                                // String parameters take the value text unchanged, so an empty
                                // value writes an empty name rather than zero.
                                svstr.DataToAudio = value;
                                // Notification comes after the assignment; swapping the two lines
                                // would notify before the new value is stored.
                                svstr.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._FxUnitConfiguration:
                                svs = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FxUnitConfiguration) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                // Switch values pass through the one-decimal string and back to a
                                // float, then the cast to byte drops the fraction: "2.7" formats
                                // as "2.7", parses to 2.7 and stores 2, while "2.96" rounds to
                                // "3.0" and stores 3. Formatting and parsing both use the current
                                // culture, so the round trip stays consistent.
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._FxReverbMixLevel:
                                svg = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FxReverbMixLevel) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                // Gain values are stored as the parsed double narrowed to float,
                                // keeping the fraction, so "-6.5" stores -6.5.
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._FxDelayMixLevel:
                                svg = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FxDelayMixLevel) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._FxModulationMixLevel:
                                svg = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FxModulationMixLevel) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._FxPercentageWet:

                                // Degree-type parameters hold an int, and the cast truncates
                                // toward zero instead of rounding.
                                svd = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FxPercentageWet) as AutoStateVarsDegree;
                                if (Get)
                                    return string.Format("{0}", svd.DataFromAudio);
                                // For example "45.9" stores 45 and "-30.7" stores -30.
                                svd.DataToAudio = (int)numericValue;
                                svd.NotifySubscriber(true, RespID);

                                break;
                            case opIDs._FxOutputPan:
                                svd = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FxOutputPan) as AutoStateVarsDegree;
                                if (Get)
                                    return string.Format("{0}", svd.DataFromAudio);
                                // Pan uses the same int truncation as the wet percentage, so
                                // "-12.5" stores -12.
                                svd.DataToAudio = (int)numericValue;
                                svd.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._FxOutputLevel:
                                svg = ((AutoSingleFxUnitRplyObj)fxObject).getAutoSV((ushort)AutoSingleFxUnitIds.FxOutputLevel) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                        }

                        // Leaves the outer switch after the inner one; Get cases have already
                        // returned, so reaching here means a write happened and the method returns
                        // null.
                        break;
                    }

                // Reverb block parameters: preset number, time, name, pre-delay and the HS and LS
                // filter frequency, gain and in switches.
                case opIDs._FxReverbPresetNumber:
                case opIDs._ReverbTime:                
                case opIDs._ReverbName:
                case opIDs._ReverbPreDelay:              
                case opIDs._Rev_HS_FilterFreq:               
                case opIDs._Rev_HS_FilterGain:                 
                case opIDs._Rev_HS_FilterIn:
                case opIDs._Rev_LS_FilterFreq:
                case opIDs._Rev_LS_FilterGain:       
                case opIDs._Rev_LS_FilterIn:
                    {
                        // Same two-digit, one-based suffix rule as the unit lookup, applied to the
                        // reverb base name, so ChannelNo 2 loads the reverb object ending in "03".
                        var objectName = BaseObject.FxReverbName + string.Format("{0:D2}", ChannelNo + 1);
                        DM.ObjectNameMap.TryGetValue(objectName, out fxObject);

                        switch (Op)
                        {
                           
                            case opIDs._FxReverbPresetNumber:
                                svs = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.FxReverbPresetNumber) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._ReverbTime:
                                // Time-type parameters keep the fraction as a float, so "1.25"
                                // stores 1.25.
                                svt = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.ReverbTime) as AutoStateVarsTime;
                                if (Get)
                                    return string.Format("{0}", svt.DataFromAudio);
                                svt.DataToAudio = (float)numericValue;
                                svt.NotifySubscriber(true, RespID);
                                break;                            
                            case opIDs._ReverbName:
                                svstr = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.FxReverbName) as AutoStateVarsString;
                                if (Get)
                                    return string.Format("{0}", svstr.DataFromAudio);
                                svstr.DataToAudio = value;
                                svstr.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._ReverbPreDelay:
                                svt = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.ReverbPreDelay) as AutoStateVarsTime;
                                if (Get)
                                    return string.Format("{0}", svt.DataFromAudio);
                                svt.DataToAudio = (float)numericValue;
                                svt.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Rev_HS_FilterFreq:
                                // Filter frequencies are written as a float like the gains, with
                                // no range check here, so the parsed value goes to the state
                                // variable as it is.
                                svf = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.HS_FilterFreq) as AutoStateVarsFreq;
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = (float)numericValue;
                                svf.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Rev_HS_FilterGain:
                                svg = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.HS_FilterGain) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Rev_HS_FilterIn:
                                // The filter in switches use the same byte conversion as the other
                                // switches, so "1" stores 1 and "0.4" stores 0.
                                svs = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.HS_FilterIn) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Rev_LS_FilterFreq:
                                svf = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.LS_FilterFreq) as AutoStateVarsFreq;
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = (float)numericValue;
                                svf.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Rev_LS_FilterGain:
                                svg = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.LS_FilterGain) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Rev_LS_FilterIn:
                                svs = ((AutoFxReverbUnitRplyObj)fxObject).getAutoSV((ushort)AutoFxReverbUnitIds.LS_FilterIn) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                        }

                        break;
                    }

                // Modulation block parameters, resolved against the object named FxModulationName
                // plus the channel suffix; their state variable IDs come from FXModulationUnitIds.
                case opIDs._FxModulationPresetNumber:
                case opIDs._ModulationName:
                case opIDs._Speed:
                case opIDs._Intensity:
                case opIDs._ModulationPreDelay:
                case opIDs._Mod_HS_FilterFreq:
                case opIDs._Mod_HS_FilterGain:
                case opIDs._Mod_HS_FilterIn:
                case opIDs._Mod_LS_FilterFreq:
                case opIDs._Mod_LS_FilterGain:
                case opIDs._Mod_LS_FilterIn:
                    {
                        var objectName = BaseObject.FxModulationName + string.Format("{0:D2}", ChannelNo + 1);
                        DM.ObjectNameMap.TryGetValue(objectName, out fxObject);

                        switch (Op)
                        {
                          
                            case opIDs._FxModulationPresetNumber:
                                svs = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.FxModulationPresetNumber) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Speed:
                                // Speed and intensity are ratio-type state variables that take the
                                // parsed value as a float.
                                svr = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.Speed) as AutoStateVarsRatio;
                                if (Get)
                                    return string.Format("{0}", svr.DataFromAudio);
                                svr.DataToAudio = (float)numericValue;
                                svr.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Intensity:
                                svr = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.Intensity) as AutoStateVarsRatio;
                                if (Get)
                                    return string.Format("{0}", svr.DataFromAudio);
                                svr.DataToAudio = (float)numericValue;
                                svr.NotifySubscriber(true, RespID);
                                break;                           
                            case opIDs._ModulationName:
                                svstr = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.FxModulationName) as AutoStateVarsString;
                                if (Get)
                                    return string.Format("{0}", svstr.DataFromAudio);
                                svstr.DataToAudio = value;
                                svstr.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._ModulationPreDelay:
                                svt = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.ModulationPreDelay) as AutoStateVarsTime;
                                if (Get)
                                    return string.Format("{0}", svt.DataFromAudio);
                                svt.DataToAudio = (float)numericValue;
                                svt.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Mod_HS_FilterFreq:
                                svf = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.HS_FilterFreq) as AutoStateVarsFreq;
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = (float)numericValue;
                                svf.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Mod_HS_FilterGain:
                                svg = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.HS_FilterGain) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Mod_HS_FilterIn:
                                svs = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.HS_FilterIn) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Mod_LS_FilterFreq:
                                svf = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.LS_FilterFreq) as AutoStateVarsFreq;
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = (float)numericValue;
                                svf.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Mod_LS_FilterGain:
                                svg = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.LS_FilterGain) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Mod_LS_FilterIn:
                                svs = ((AutoFxModulationUnitRplyObj)fxObject).getAutoSV((ushort)FXModulationUnitIds.LS_FilterIn) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                        }

                        break;
                    }

                // Delay block parameters, including the tempo settings, feedback and the
                // GlobalDelay switch.
                case opIDs._FxDelayPresetNumber:
                case opIDs._TempoFactor:
                case opIDs._TempoBpm:
                case opIDs._MainDelayTime:
                case opIDs._FeedBackPercentage:
                case opIDs._GlobalDelay:
                case opIDs._Del_HS_FilterFreq:
                case opIDs._Del_HS_FilterGain:
                case opIDs._Del_HS_FilterIn:
                case opIDs._Del_LS_FilterFreq:
                case opIDs._Del_LS_FilterGain:
                case opIDs._Del_LS_FilterIn:
                {
                        var objectName = BaseObject.FxDelayName + string.Format("{0:D2}", ChannelNo + 1);
                        // Delay objects follow the same one-based suffix, so ChannelNo 0 loads the
                        // one ending in "01".
                        DM.ObjectNameMap.TryGetValue(objectName, out fxObject);

                        switch (Op)
                        {
                        
                            case opIDs._FxDelayPresetNumber:
                                svs = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.FxDelayPresetNumber) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._TempoFactor:
                                svr = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.TempoFactor) as AutoStateVarsRatio;
                                if (Get)
                                    return string.Format("{0}", svr.DataFromAudio);
                                svr.DataToAudio = (float)numericValue;
                                svr.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._TempoBpm:
                                // TempoBpm is held in a time-type state variable and gets the same
                                // float write as the main delay time.
                                svt = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.TempoBpm) as AutoStateVarsTime;
                                if (Get)
                                    return string.Format("{0}", svt.DataFromAudio);
                                svt.DataToAudio = (float)numericValue;
                                svt.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._FeedBackPercentage:
                                // Feedback is the only percentage-type parameter in this method
                                // and is written as a float, so "35.5" stores 35.5.
                                svp = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.FeedBackPercentage) as AutoStateVarsPercentage;
                                if (Get)
                                    return string.Format("{0}", svp.DataFromAudio);
                                svp.DataToAudio = (float)numericValue;
                                svp.NotifySubscriber(true, RespID); 
                                break;
                            case opIDs._GlobalDelay:
                                // GlobalDelay is a switch, so it goes through the byte conversion:
                                // "1.0" stores 1.
                                svs = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.GlobalDelay) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._MainDelayTime:
                                svt = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.MainDelayTime) as AutoStateVarsTime;
                                if (Get)
                                    return string.Format("{0}", svt.DataFromAudio);
                                svt.DataToAudio = (float)numericValue;
                                svt.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Del_HS_FilterFreq:
                                svf = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.HS_FilterFreq) as AutoStateVarsFreq;
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = (float)numericValue;
                                svf.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Del_HS_FilterGain:
                                svg = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.HS_FilterGain) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Del_HS_FilterIn:
                                svs = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.HS_FilterIn) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Del_LS_FilterFreq:
                                svf = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.LS_FilterFreq) as AutoStateVarsFreq;
                                if (Get)
                                    return string.Format("{0}", svf.DataFromAudio);
                                svf.DataToAudio = (float)numericValue;
                                svf.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Del_LS_FilterGain:
                                svg = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.LS_FilterGain) as AutoStateVarsGain;
                                if (Get)
                                    return string.Format("{0}", svg.DataFromAudio);
                                svg.DataToAudio = (float)numericValue;
                                svg.NotifySubscriber(true, RespID);
                                break;
                            case opIDs._Del_LS_FilterIn:
                                svs = ((AutoFxDelayUnitRplyObj)fxObject).getAutoSV((ushort)FXDelayUnitIds.LS_FilterIn) as AutoStateVarsSwitch;
                                if (Get)
                                    return string.Format("{0}", svs.DataFromAudio);
                                svs.DataToAudio = (byte)Convert.ToSingle(roundedValue);
                                svs.NotifySubscriber(true, RespID);
                                break;
                        }

                        break;
                    }
            }

            // Reached after any write and for any Op not handled by the outer switch.
            return null;
        }
        /// <summary>
        /// Returns the audio-side state of one mute group switch as text, or the empty string when
        /// the mute group control object or that switch cannot be found.
        /// </summary>
        private string MuteGrp(int MuteGNo)
        {
            string result = string.Empty;

            DM.ObjectNameMap.TryGetValue(Galritra.Objects.BaseObject.AutoMuteGroupCtl, out Galritra.Objects.BaseObject o);
            // The null-conditional call makes a missing control object give null instead of
            // throwing, and the switch ID is 2 + MuteGNo, so group 0 reads ID 2 and group 3 reads
            // ID 5. An object of another type under that name still throws on the cast.
            svs = ((AutoMuteGroupCtlRplyObj)o)?.getAutoSV((ushort)(2 + MuteGNo)) as Galritra.Objects.AutoStateVarsSwitch;
            // Without a switch at that ID, result keeps its empty-string start value.
            if (svs != null)
                result = svs?.DataFromAudio.ToString();
            return result;
        }
    }
}
