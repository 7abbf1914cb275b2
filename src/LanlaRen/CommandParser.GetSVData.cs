/*
 * Turns a state variable into the text form of its current value from the audio side. A tag of
 * exactly "IsCurrentRemoteCall" gives null. Tags naming an audio patch and a Main, Send, Return or
 * Output role are handed to SocketConverter with the matching category name. Every other variable
 * is matched by its runtime type name, and its DataFromAudio is written as text. Block values are
 * joined into a list, and unknown types give an empty string.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Galritra;
using Galritra.Objects;

namespace LanlaRen
{
    public partial class CommandParser
    {
        /// <summary>
        /// The result can be null, empty or a value, so callers must tell these apart. Null comes
        /// from the remote-call tag or from a string variable holding no data.
        /// </summary>
        public string GetSVData(AutoStateVars SV)
        {
            if(SV.XmlTag == "IsCurrentRemoteCall")
            {
                return null;
            }
            else if (SV.XmlTag.Contains("AudioPatch") && SV.XmlTag.Contains("Main"))
            {
                // The direct cast throws if a tag holding "AudioPatch" and "Main" belongs to any
                // type other than AutoStateVarsSwitch16.
                int data = ((AutoStateVarsSwitch16)SV).DataFromAudio;
                
                // Main patches are reported under the "Input" category. Because of the test order,
                // a tag holding both "Main" and "Send" takes this branch.
                return SocketConverter(true, "Input", 0, data);

            }
            else if (SV.XmlTag.Contains("AudioPatch") && SV.XmlTag.Contains("Send"))
            {
                int data = ((AutoStateVarsSwitch16)SV).DataFromAudio;
                
                return SocketConverter(true, "Send", 0, data);

            }
            else if (SV.XmlTag.Contains("AudioPatch") && SV.XmlTag.Contains("Return"))
            {
                int data = ((AutoStateVarsSwitch16)SV).DataFromAudio;
                
                return SocketConverter(true, "Return", 0, data);

            }
            else if (SV.XmlTag.Contains("AudioPatch") && SV.XmlTag.Contains("Output"))
            {
                int data = ((AutoStateVarsSwitch16)SV).DataFromAudio;
                
                return SocketConverter(true, "Output", 0, data);

            }
            else
            {
                // GetType().Name compares the exact runtime class name. A subclass of any listed
                // type does not match its base's case and falls through to default.
                switch (SV.GetType().Name)
                {
                    case "AutoStateVarsSwitch":
                        AutoStateVarsSwitch SW1 = (AutoStateVarsSwitch)SV;
                        return SW1?.DataFromAudio.ToString();
                    case "AutoStateVarsByte":
                        AutoStateVarsByte BY1 = (AutoStateVarsByte)SV;
                        return BY1?.DataFromAudio.ToString();
                    case "AutoStateVarsGain":
                        AutoStateVarsGain GAIN1 = (AutoStateVarsGain)SV;
                        return GAIN1?.DataFromAudio.ToString();
                    case "AutoStateVarsFreq":
                        AutoStateVarsFreq FREQ1 = (AutoStateVarsFreq)SV;
                        return FREQ1?.DataFromAudio.ToString();
                    case "AutoStateVarsQ":
                        AutoStateVarsQ Q1 = (AutoStateVarsQ)SV;
                        return Q1?.DataFromAudio.ToString();
                    case "AutoStateVarsTime":
                        AutoStateVarsTime TIME1 = (AutoStateVarsTime)SV;
                        return TIME1?.DataFromAudio.ToString();
                    case "AutoStateVarsPercentage":
                        AutoStateVarsPercentage PERCENT1 = (AutoStateVarsPercentage)SV;
                        return PERCENT1?.DataFromAudio.ToString();
                    case "AutoStateVarsRatio":
                        AutoStateVarsRatio RATIO1 = (AutoStateVarsRatio)SV;
                        return RATIO1?.DataFromAudio.ToString();
                    case "AutoStateVarsDegree":
                        AutoStateVarsDegree DEG1 = (AutoStateVarsDegree)SV;
                        return DEG1?.DataFromAudio.ToString();
                    case "AutoStateVarsString":
                        AutoStateVarsString STR1 = (AutoStateVarsString)SV;
                        // The second ?. lets a null string payload return null instead of
                        // throwing.
                        return STR1?.DataFromAudio?.ToString();
                    case "AutoStateVarsBlock":
                        string blockText = string.Empty;
                        AutoStateVarsBlock BLK1 = (AutoStateVarsBlock)SV;

                        // An array of {1, 2, 3} gives "1, 2, 3". An empty array leaves blockText
                        // empty.
                        for (int i = 0; i < BLK1.DataFromAudio.Length; i++)
                        {
                            // The separator is added only after the first item, so the text never
                            // begins with ", ".
                            if (blockText.Length != 0)
                                blockText += ", " + BLK1.DataFromAudio[i].ToString();
                            else
                                blockText = BLK1.DataFromAudio[i].ToString();
                        }
                        return blockText;
                    // Types not listed give an empty string rather than null.
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
