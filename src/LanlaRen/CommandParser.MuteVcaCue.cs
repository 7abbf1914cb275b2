/*
 * Turns client command arguments for mute groups, VCA groups, cues, meters and socket numbers into
 * reads and writes on state-variable objects. The state variables are fetched with TryGetValue
 * from DM.ObjectNameMap and DM.SvMap. A set writes DataToAudio or Data and then calls
 * NotifySubscriber; a get formats DataFromAudio or Data as a string. A handled request returns a
 * string (empty for most sets), and a failed guard returns null. The svb, svs, svstr and svg
 * holders are class members assigned on each call rather than locals, so every call on the same
 * parser instance reuses them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging;

using Galritra;
using Galritra.Data;
using Galritra.Objects;
using StateVariableIDs = Galritra.Objects.StateVariablesIds.StateVariableIDs;

using LanlaRen.AutomationObjects;


using Syvotro_CentreSurface;
using static Galritra.Objects.StateVariableAuto.StateVariableAutoIDs;
namespace LanlaRen
{
    public partial class CommandParser
    {
        /// <summary>
        /// Handles one mute-group request. value carries a channel number and s_iValue an on/off
        /// flag, a name or a comma-separated channel list, depending on Op. Returns the formatted
        /// value for a get, "" for a handled set, and null only on the channel-list path when the
        /// group number is -1.
        /// </summary>
        public string OutMute(string value, int MuteGNo, opIDs Op, Boolean Get, string s_iValue)
        {

            if (Op == opIDs.MUTEGROUP_NAME)
            {
                Console.WriteLine("HERE");
            }

            // Passed as the index argument to every NotifySubscriber call in this method, so it is
            // always 0 here.
            ushort Index = 0;

            //If CHList function
            if (Op == opIDs.MUTEGROUP_CH_List)
            {
                // A channel list such as "3,,7" splits into three entries. The empty middle entry
                // becomes 0xFF, giving the bytes 3, 255, 7, so the array length always equals the
                // number of commas plus one.
                string[] SArr = s_iValue.Split(',');
                byte[] Data = new byte[SArr.Length];
                int index = 0;
                // Makes Convert.ToByte parse with en-GB rules. The culture is set on the calling
                // thread and is not restored when the method returns.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");

                foreach (string s in SArr)
                {
                    if (s == "")
                    {
                        Data[index] = 0xFF;
                    }
                    else
                    {
                        // An entry that is not a whole number from 0 to 255 is logged and left as
                        // 0, the array's default, and the loop moves on to the next entry.
                        try
                        {
                            Data[index] = Convert.ToByte(s);
                        }
                        catch
                        {
                            Logger.Write("Value from client cannot be converted to byte array.");
                        }
                    }
                    index++;
                }
                if (Op == opIDs._UNKNOWN_)
                {
                    return (null);
                }
                // Checked only after the list is parsed. A group number of -1 makes this path
                // return null without writing anything.
                if (MuteGNo == -1)
                    return (null);
                BaseObject muteGroupObj;
                // The entry for this group is cast without checking whether TryGetValue found it,
                // so the map must already hold the object named in AutoMuteGroup.
                DM.ObjectNameMap.TryGetValue(BaseObject.AutoMuteGroup[MuteGNo], out muteGroupObj);

                // The parsed list replaces the whole assignment block in one write. This path does
                // no per-channel add or remove.
                svb = (AutoStateVarsBlock)((AutoMuteGroupRplyObj)muteGroupObj).getAutoSV((ushort)AutoMuteGroupCtrlGroupIDs.MuteAssignementBlock);
                svb.DataToAudio = Data;
                svb.NotifySubscriber(true, Index, false);
                return ("");
            }


            //No channel list
            double Value = 0.0;
            // Stays 0 when parsing fails, and 0 counts as a delete request below, so an
            // unparseable flag removes the channel.
            int iValue = 0;
            bool IsDelete = false;
            // A name request skips numeric parsing because s_iValue then holds the new name text.
            if (Op != opIDs.MUTEGROUP_NAME)
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
                    iValue = Convert.ToInt32(s_iValue);
                }
                catch
                {
                    Logger.Write("Value from client cannot be converted to type int.");
                }

                if (value != "")
                    Value = MultiCultureNumberConvert(value);

                // A flag of 0 removes the channel from the group, and any other integer adds it.
                IsDelete = iValue == 0;
            }
            string s_Value = String.Format("{0:0.0}", Value);

            BaseObject mg_Obj;
            // All cases except MUTEGROUP_ON use this group object. MUTEGROUP_ON replaces mg_Obj
            // with the shared control object.
            DM.ObjectNameMap.TryGetValue(BaseObject.AutoMuteGroup[MuteGNo], out mg_Obj);

            switch (Op)
            {
                // Nothing is read or written for this request, and the method returns "".
                case opIDs.MUTEGROUP_AVAILABLE:
                    break;
                case opIDs.MUTE_GROUP:
                    svb = (AutoStateVarsBlock)((AutoMuteGroupRplyObj)mg_Obj).getAutoSV((ushort)AutoMuteGroupCtrlGroupIDs.MuteAssignementBlock);
                    if (Get)
                    {
                        // The assignment bytes are joined with ", ", so 1, 5 and 255 give "1, 5,
                        // 255". An empty array gives "".
                        byte[] b = svb.DataFromAudio;
                        string str = "";
                        // format string
                        for (int x = 0; x < b.Length; x++)
                        {
                            if (str.Length == 0)
                            {
                                str = b[x].ToString();
                            }
                            else
                            {

                                str = str + ", " + b[x].ToString();
                            }
                        }

                        return (String.Format("{0}", str));
                    }
                    if (!IsDelete)
                    {
                        // A block that holds exactly two zero bytes is not extended. The new
                        // channel replaces it with a one-byte array instead.
                        if (svb.DataFromAudio.Length == 2)
                        {
                            if (svb.DataFromAudio[0] == 0 && svb.DataFromAudio[1] == 0)
                            {
                                Byte[] b = new Byte[1];
                                // The channel number comes from value, not from s_iValue. A value
                                // outside 0..255 or not numeric throws from Convert.ToByte.
                                b[0] = Convert.ToByte(value);
                                svb.DataToAudio = b;
                                svb.NotifySubscriber(true, Index, false);
                            }
                            else
                            {
                                // Any other two-byte block is copied into an array one byte
                                // longer, and the new channel is stored in the last slot.
                                byte[] data = new byte[svb.DataFromAudio.Length + 1];
                                for (int x = 0; x < svb.DataFromAudio.Length; x++)
                                {
                                    data[x] = svb.DataFromAudio[x];
                                }
                                data[svb.DataFromAudio.Length] = Convert.ToByte(value);
                                svb.DataToAudio = data;
                                svb.NotifySubscriber(true, Index, false);
                            }
                        }
                        else
                        {
                            // Blocks of any length other than two are also appended to: 3, 9 plus
                            // channel 12 gives 3, 9, 12. Duplicates are not checked, so adding 3
                            // again gives 3, 9, 3.
                            byte[] data = new byte[svb.DataFromAudio.Length + 1];
                            for (int x = 0; x < svb.DataFromAudio.Length; x++)
                            {
                                data[x] = svb.DataFromAudio[x];
                            }
                            data[svb.DataFromAudio.Length] = Convert.ToByte(value);
                            svb.DataToAudio = data;
                            svb.NotifySubscriber(true, Index, false);
                        }
                    }

                    //removes channel from mute group
                    if (IsDelete)
                    {
                        byte ChVal = Convert.ToByte(value);
                        // Every entry equal to the channel becomes 0xFF rather than being dropped,
                        // so the length never shrinks: 3, 9, 3 with channel 3 removed gives 255,
                        // 9, 255.
                        for (int x = 0; x < svb.DataFromAudio.Length; x++)
                        {
                            if (svb.DataFromAudio[x] == ChVal)
                            {
                                // This writes into the DataFromAudio array itself, and that same
                                // array is then assigned to DataToAudio, so no copy is made.
                                svb.DataFromAudio[x] = 0xFF;
                            }
                        }
                        svb.DataToAudio = svb.DataFromAudio;
                        svb.NotifySubscriber(true, Index, false);
                    }
                    break;
                case opIDs.MUTEGROUP_ON:
                    DM.ObjectNameMap.TryGetValue(BaseObject.AutoMuteGroupCtl, out mg_Obj);
                    // The on/off switches all live on one control object and are picked by offset:
                    // group 0 uses state variable 2, group 1 uses 3, and so on.
                    svs = (AutoStateVarsSwitch)((AutoMuteGroupCtlObj)mg_Obj).getAutoSV((ushort)(2 + MuteGNo));
                    if (Get)
                        return (String.Format("{0}", svs.DataFromAudio));
                    // Uses the parsed flag. A flag above 255 or below 0 throws OverflowException
                    // from Convert.ToByte.
                    svs.DataToAudio = Convert.ToByte(iValue);
                    svs.NotifySubscriber(true, Index, false);
                    break;
                case opIDs.MUTEGROUP_NAME:
                    svstr = (AutoStateVarsString)((AutoMuteGroupRplyObj)mg_Obj).getAutoSV((ushort)AutoMuteGroupCtrlGroupIDs.MuteName);
                    // An empty or null name is replaced in DataFromAudio by a one-based default,
                    // so group 0 reads as "MUTE 1". The default is stored even when the request is
                    // a set.
                    if (svstr.DataFromAudio == null || svstr.DataFromAudio == "")
                        svstr.DataFromAudio = "MUTE " + (MuteGNo + 1).ToString();
                    if (Get) return (String.Format("{0}", svstr.DataFromAudio));
                    // The new name is taken from s_iValue, which was left unparsed above for
                    // exactly this case.
                    svstr.DataToAudio = s_iValue.ToString();
                    svstr.NotifySubscriber(true, Index, false);
                    break;

            }

            return ("");
        }

        /// <summary>
        /// Handles one VCA-group request. index carries the channel number for assignment changes,
        /// and value carries the list, level, switch state or name. The body runs only when the VCA
        /// number is not -1 and either index is empty or Op is known; otherwise it returns null.
        /// </summary>
        public string OutVCA(string index, int VcaNumber, opIDs Op, Boolean Get, string value)
        {
            ushort Index = 0;
            if (((index == "") || (Op != opIDs._UNKNOWN_)) && (VcaNumber != -1))
            {
                double Value = 0.0;

                if (Op == opIDs.VCA_CH_List)
                {
                    // The converted list replaces the whole assignment block. The other cases
                    // below are skipped.
                    byte[] ChList = ConvertChannelListtoArray(value);
                    BaseObject vca_Obj;
                    DM.ObjectNameMap.TryGetValue(BaseObject.AutoVcaGroup[VcaNumber], out vca_Obj);

                    svb = (AutoStateVarsBlock)((AutoVcaGroupRplyObj)vca_Obj).getAutoSV((ushort)AutoVcaGroupCtrlGroupIDs.VcaAssignmentBlock);


                    svb.DataToAudio = ChList;
                    svb.NotifySubscriber(true, Index, false);
                    return (string.Empty);
                }

                // A number is parsed only for sets. A get leaves Value at 0.0, which every get
                // branch below ignores.
                if (!Get)
                {
                    if (value != "")
                        Value = MultiCultureNumberConvert(value);
                }

                string s_Value = String.Format("{0:0.0}", Value);
                BaseObject vcaGroupObj;
                DM.ObjectNameMap.TryGetValue(BaseObject.AutoVcaGroup[VcaNumber], out vcaGroupObj);

                switch (Op)
                {
                    case opIDs.VCA_GROUP:
                        svb = (AutoStateVarsBlock)((AutoVcaGroupRplyObj)vcaGroupObj).getAutoSV((ushort)AutoVcaGroupCtrlGroupIDs.VcaAssignmentBlock);
                        if (Get)
                        {
                            // Uses the same ", "-joined formatting as the mute-group read. For
                            // example, 4 and 7 give "4, 7".
                            byte[] b = svb.DataFromAudio;
                            string str = "";
                            // format string

                            for (int x = 0; x < b.Length; x++)
                            {
                                if (str.Length == 0)
                                {
                                    str = b[x].ToString();
                                }
                                else
                                {
                                    
                                    str = str + ", " + b[x].ToString();
                                }
                            }

                            return (String.Format("{0}", str));
                        }

                        // Value selects the change: 0 removes the channel, 1 appends it, and any
                        // other number changes nothing.
                        if (Value == 0)
                        {

                            // The removal builds a new array of the same length, so DataFromAudio
                            // itself is not modified. Matching entries become 0xFF: 4, 7 with
                            // channel 7 removed gives 4, 255.
                            byte[] data = new byte[svb.DataFromAudio.Length];
                            for (int x = 0; x < svb.DataFromAudio.Length; x++)
                            {
                                // Convert.ToByte(index) is evaluated on every pass. A non-numeric
                                // index therefore throws only when the block is non-empty.
                                if (svb.DataFromAudio[x] != Convert.ToByte(index))
                                {
                                    data[x] = svb.DataFromAudio[x];
                                }else
                                {
                                    data[x] = 0xFF;
                                }
                            }
                            svb.DataToAudio = data;
                            svb.NotifySubscriber(true, Index, false);

                        }
                        else if(Value == 1)
                        {
                            byte ChVal = Convert.ToByte(index);
                            // Appends to the end with no duplicate check. Unlike the mute-group
                            // path, a 0, 0 block is not treated specially, so adding 5 gives 0, 0,
                            // 5.
                            byte[] data = new byte[svb.DataFromAudio.Length + 1];
                            for (int x = 0; x < svb.DataFromAudio.Length; x++)
                            {
                                data[x] = svb.DataFromAudio[x];
                            }
                            data[svb.DataFromAudio.Length] = ChVal;
                            svb.DataToAudio = data;
                            svb.NotifySubscriber(true, Index, false);
                        }
                        break;

                    case opIDs.VCA_Fader:
                        svg = (AutoStateVarsGain)((AutoVcaGroupRplyObj)vcaGroupObj).getAutoSV((ushort)AutoVcaGroupCtrlGroupIDs.VcaGainSV);
                        if (Get) return (String.Format("{0}", svg.DataFromAudio));
                        // The parsed level is narrowed from double to float before it is written.
                        svg.DataToAudio = (float)Value;
                        svg.NotifySubscriber(true, Index, false);
                        break;
                    
                    case opIDs.VCA_Mute:
                        svs = (AutoStateVarsSwitch)((AutoVcaGroupRplyObj)vcaGroupObj).getAutoSV((ushort)AutoVcaGroupCtrlGroupIDs.VcaOnSwSV);
                        if (Get)
                            return (String.Format("{0}", svs.DataFromAudio));
                        // The switch state is converted straight from the value string rather than
                        // from the parsed Value. For example, "1" gives byte 1.
                        svs.DataToAudio = Convert.ToByte(value);
                        svs.NotifySubscriber(true, Index, false);
                        break;
                    case opIDs.VCA_Name:
                        svstr = (AutoStateVarsString)((AutoVcaGroupRplyObj)vcaGroupObj).getAutoSV((ushort)AutoVcaGroupCtrlGroupIDs.VcaGroupName);
                        // As with mute groups, an empty or null name is replaced by a one-based
                        // default such as "VCA 1", and this also happens on a set.
                        if (svstr.DataFromAudio == null || svstr.DataFromAudio == "")
                            svstr.DataFromAudio = "VCA " + (VcaNumber + 1).ToString();
                        if (Get) return (String.Format("{0}", svstr.DataFromAudio));
                        // The new name is taken from value, which on this path was also parsed as
                        // a number above. A non-numeric name therefore depends on how
                        // MultiCultureNumberConvert handles it.
                        svstr.DataToAudio = value.ToString();
                        svstr.NotifySubscriber(true, Index, false);
                        break;
                }
                return (string.Empty);
            }
            return (null);
        }
        //Snapshot control functions
        public string CueFunction(string value, int ChannelNo, opIDs Op, bool Get)
        {
            double Value = 0.0;
            // Value is parsed on every call, even for cue names, before the guard is checked.
            if (value != "")
                Value = MultiCultureNumberConvert(value);

            string s_Value = String.Format("{0:0.0}", Value);
            if (((value == "") || (Op != opIDs._UNKNOWN_)) && (ChannelNo != -1))
            {
                BaseObject SML_Obj;

                //cueIndex
                if (Op == opIDs._CueIndex)
                {
                    DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                    StateVars currentCueSV;
                    // Reads the current cue number from the _CueIndex switch. ChannelNo still has
                    // to pass the guard even though a get ignores it.
                    if (Get)
                    {
                        DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueIndex, out currentCueSV);
                        return (String.Format("{0}", ((StateVarsSwitch)currentCueSV).Data));
                    }
                    
                    StateVars CindexSV;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueIndex, out CindexSV);
                    // The index variables are written only when the requested cue differs from the
                    // current one, so selecting the cue already in place sends no notifications.
                    if (((StateVarsSwitch)CindexSV).Data != Convert.ToByte(ChannelNo))
                    {
                        // Both _CueghoIndex and _CueghoCurIndex receive the new number, each
                        // followed by its own notification, in that order. ChannelNo outside
                        // 0..255 throws OverflowException.
                        DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CindexSV);
                        ((StateVarsSwitch)CindexSV).Data = Convert.ToByte(ChannelNo);
                        CindexSV.NotifySubscriber();

                        DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoCurIndex, out CindexSV);
                        ((StateVarsSwitch)CindexSV).Data = Convert.ToByte(ChannelNo);
                        CindexSV.NotifySubscriber();
                    }
                }

                //List (flag to Download)
                if (Op == opIDs._CueList)
                {
                    // Setting _CueListDL to 1 is the request for the list. Get and value are
                    // ignored, and the method returns "".
                    StateVars CListDLSV;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueListDL, out CListDLSV);
                    ((StateVarsSwitch)CListDLSV).Data = 1;
                    CListDLSV.NotifySubscriber();
                }

                //Snapshot Name
                if (Op == opIDs._CueName)
                {
                    // A name get makes the same list request as _CueList and returns "". No name
                    // is read here.
                    if (Get)
                    {
                        StateVars CListDLSV;
                        DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueListDL, out CListDLSV);
                        ((StateVarsSwitch)CListDLSV).Data = 1;
                        CListDLSV.NotifySubscriber();
                    }
                    else
                    {
                        DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                        StateVars CnameSV;
                        DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueNameFt, out CnameSV);
                        ((StateVarsString)CnameSV).Data = ChannelNo.ToString() + "␟" + value;
                        CnameSV.NotifySubscriber();
                    }
                }

                //Mimic Snapshot Program Unit Functions (push/pull buttons) 
                if (Op == opIDs._CueAdd)
                {
                    //go to correct index 
                    DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                    StateVars CueIndex;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueIndex, out CueIndex);
                    // The current cue is saved first so that it can be restored after the action.
                    int Current = ((StateVarsSwitch)CueIndex).Data;

                    // The target cue goes into _CueghoIndex before the action switch is pulsed, so
                    // the action applies to the requested cue. With current cue 2 and ChannelNo 7,
                    // the sequence is _CueghoIndex 7, add switch 1, then _CueghoIndex 2.
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(ChannelNo);
                    CueIndex.NotifySubscriber();

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CuePluaddIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = 1;
                    CueIndex.NotifySubscriber();
                    

                    
                    // Puts _CueghoIndex back to the saved cue, so the selected cue appears
                    // unchanged after the add.
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(Current);
                    CueIndex.NotifySubscriber();
                }
                // Follows the same save, retarget, pulse and restore order as an add, but pulses
                // the update switch instead.
                if (Op == opIDs._CueUpdate)
                {
                    DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                    StateVars CueIndex;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueIndex, out CueIndex);
                    int Current = ((StateVarsSwitch)CueIndex).Data;

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(ChannelNo);
                    CueIndex.NotifySubscriber();

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CuePluupdateIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = 1;
                    CueIndex.NotifySubscriber();

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(Current);
                    CueIndex.NotifySubscriber();
                }
                // Follows the same four-step order, pulsing the insert switch.
                if (Op == opIDs._CueInsert)
                {
                    DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                    StateVars CueIndex;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueIndex, out CueIndex);
                    int Current = ((StateVarsSwitch)CueIndex).Data;

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(ChannelNo);
                    CueIndex.NotifySubscriber();

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CuePluinsertIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = 1;
                    CueIndex.NotifySubscriber();

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(Current);
                    CueIndex.NotifySubscriber();
                }
                // Follows the same four-step order, pulsing the delete switch. The restore writes
                // back the cue number read before the delete, whatever that cue now holds.
                if (Op == opIDs._CueDelete)
                {
                    DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                    StateVars CueIndex;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueIndex, out CueIndex);
                    int Current = ((StateVarsSwitch)CueIndex).Data;

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(ChannelNo);
                    CueIndex.NotifySubscriber();

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CuePludeleteIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = 1;
                    CueIndex.NotifySubscriber();

                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueghoIndex, out CueIndex);
                    ((StateVarsSwitch)CueIndex).Data = Convert.ToByte(Current);
                    CueIndex.NotifySubscriber();
                }
                
                //Project Id
                if (Op == opIDs._CueProject)
                {
                    DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                    StateVars PID;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueProjectString, out PID);
                    return (String.Format("{0}", ((StateVarsString)PID).Data));
                }

                //Show Id
                if (Op == opIDs._CueShow)
                {
                    DM.ObjectNameMap.TryGetValue(Galritra.Globals.STR_AudioDeviceName, out SML_Obj);
                    StateVars ShowID;
                    DM.SvMap.TryGetValue(StateVariableIDs.SamSurfaceDeviceIDs._CueShowString, out ShowID);
                    return (String.Format("{0}", ((StateVarsString)ShowID).Data));
                }
                

                return ("");
            }


            return (null);
        }
        
        //meter functions
        public void OutMeters (String ClientIP, String Module, String ModuleIndex, Int32 DataIndex, String Type, int value)
        {
            DM.MeterFunction(ClientIP, Module, Type, Int32.Parse(ModuleIndex), (Int32.Parse(ModuleIndex) + DataIndex -1), value, false);
        }

        //Socket Convertor
        public string SocketConverter(Boolean get, string assign, int page, int val)
        {
            string rValue = null;
            if (!get)
            {
                switch (assign)
                {
                    // Input and Return use offsets 203, 129, 1, 65 and 235 for pages 0 to 4. Input
                    // page 3 with val 2 gives "67␝3".
                    case "Input": switch (page)
                        {
                            case 0:
                                rValue = (val + 203).ToString() + "␝" + 0;
                                break;
                            case 1:
                                rValue = (val + 129).ToString() + "␝" + 1;
                                break;
                            case 2:
                                rValue = (val + 1).ToString() + "␝" + 2;
                                break;
                            case 3:
                                rValue = (val + 65).ToString() + "␝" + 3;
                                break;
                            case 4:
                                if (val < 22)
                                {
                                    rValue = (val + 235).ToString() + "␝" + 4;
                                }
                                else
                                {
                                    rValue = (val + 235).ToString() + "␝" + 4;
                                }
                                break;
                        }; break;
                    // Output and Send differ from Input only on pages 0 and 4, which use offsets
                    // 201 and 233.
                    case "Output": switch (page)
                        {
                            case 0:
                                rValue = (val + 201).ToString() + "␝" + 0;
                                break;
                            case 1:
                                rValue = (val + 129).ToString() + "␝" + 1;
                                break;
                            case 2:
                                rValue = (val + 1).ToString()+ "␝" + 2;
                                break;
                            case 3:
                                rValue = (val + 65).ToString() + "␝" + 3;
                                break;
                            case 4:
                                rValue = (val + 233).ToString() + "␝" + 4;
                                break;
                        }; break;
                    case "Send": switch (page)
                        {
                            case 0:
                                rValue = (val + 201).ToString() + "␝" + 0;
                                break;
                            case 1:
                                rValue = (val + 129).ToString() + "␝" + 1;
                                break;
                            case 2:
                                rValue = (val + 1).ToString() + "␝" + 2;
                                break;
                            case 3:
                                rValue = (val + 65).ToString() + "␝" + 3;
                                break;
                            case 4:
                                rValue = (val + 233).ToString() + "␝" + 4;
                                break;
                        }; break;
                    case "Return": switch (page)
                        {
                            case 0:
                                rValue = (val + 203).ToString() + "␝" + 0;
                                break;
                            case 1:
                                rValue = (val + 129).ToString() + "␝" + 1;
                                break;
                            case 2:
                                rValue = (val + 1).ToString() + "␝" + 2;
                                break;
                            case 3:
                                rValue = (val + 65).ToString() + "␝" + 3;
                                break;
                            case 4:
                                rValue = (val + 235).ToString() + "␝" + 4;
                                break;
                        }; break;
                }
            }
            else
            {
                switch (assign)
                {
                    case "Input":
                        // The range checks run in the order pages 2, 3, 1, 0, 4. Absolute 70 falls
                        // in 65..128 and gives "5␝3", and absolute 1 gives "0␝2".
                        if ((val>=0)&&(val<=64))
                        {
                            rValue = (val - 1).ToString() + "␝" + 2;
                        }
                        else if ((val>=65)&&(val<=128))
                        {
                            rValue = (val - 65).ToString() + "␝" + 3;
                        }
                        else if ((val>=129)&&(val<=196))
                        {
                            rValue = (val - 129).ToString() + "␝" + 1;
                        }
                        else if ((val>=197)&&(val<=234))            
                        {
                            rValue = (val - 203).ToString() + "␝" + 0;
                        }
                        else if ((val >= 235) && (val <= 298))
                        {
                            rValue = (val - 235).ToString() + "␝" + 4;
                        }
                        break;
                    case "Output":
                        // Output and Send use narrower page 1 and page 0 ranges (129..194 and
                        // 195..232) and the matching 201 and 233 offsets, mirroring the set
                        // direction.
                        if ((val>=0)&&(val<=64))
                        {
                            rValue = (val - 1).ToString() + "␝" + 2;
                        }
                        else if ((val>=65)&&(val<=128))
                        {
                            rValue = (val - 65).ToString() + "␝" + 3;
                        }
                        else if ((val>=129)&&(val<=194))
                        {
                            rValue = (val - 129).ToString() + "␝" + 1;
                        }
                        else if ((val>=195)&&(val<=232))            
                        {
                            rValue = (val - 201).ToString() + "␝" + 0;
                        }
                        else if ((val >= 233) && (val <= 296))
                        {
                            rValue = (val - 233).ToString() + "␝" + 4;
                        }
                        break;
                    case "Send":
                        if ((val >= 0) && (val <= 64))
                        {
                            rValue = (val - 1).ToString() + "␝" + 2;
                        }
                        else if ((val >= 65) && (val <= 128))
                        {
                            rValue = (val - 65).ToString() + "␝" + 3;
                        }
                        else if ((val >= 129) && (val <= 194))
                        {
                            rValue = (val - 129).ToString() + "␝" + 1;
                        }
                        else if ((val >= 195) && (val <= 232))
                        {
                            rValue = (val - 201).ToString() + "␝" + 0;
                        }
                        else if ((val >= 233) && (val <= 296))
                        {
                            rValue = (val - 233).ToString() + "␝" + 4;
                        }
                        break;
                    case "Return":
                        if ((val >= 0) && (val <= 64))
                        {
                            rValue = (val - 1).ToString() + "␝" + 2;
                        }
                        else if ((val >= 65) && (val <= 128))
                        {
                            rValue = (val - 65).ToString() + "␝" + 3;
                        }
                        // This if begins a new chain instead of continuing the else-if. None of
                        // its ranges overlap 0..128, so a result set by the first two checks is
                        // kept.
                        if ((val >= 129) && (val <= 196))
                        {
                            rValue = (val - 129).ToString() + "␝" + 1;
                        }
                        else if ((val >= 197) && (val <= 234))
                        {
                            rValue = (val - 203).ToString() + "␝" + 0;
                        }
                        else if ((val >= 235) && (val <= 298))
                        {
                            rValue = (val - 235).ToString() + "␝" + 4;
                        }
                        break;
                }
            }
            // Any assign or page that matches no case leaves rValue null, and the caller then
            // receives "-1".
            if (rValue == null || rValue == "255")
            {
                rValue = "-1";
            }
            return rValue;
        }
    }
}
