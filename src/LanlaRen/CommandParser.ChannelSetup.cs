/*
 * Handles channel commands against the data model DM. Stored safe-recall data for a channel is
 * replayed by reading base64 entries from an XML file and passing each one, prefixed with a module
 * byte and a channel byte, to SafeIndicationParser. Name and mode requests go to DM.ChannelsSetup.
 * The three Assign methods look up the channel's gain-control object by name and keep the chosen
 * patch state variable in the shared svs16 field. Depending on Get, they then either return its
 * current value as text or write a new value and notify subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Galritra;
using Galritra.Data;
using Galritra.Objects;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using SharedResources;
using Syvotro_CentreSurface;
using System.Windows;
using static Galritra.Objects.StateVariableAuto.StateVariableAutoIDs;

namespace LanlaRen
{
    public partial class CommandParser
    {
        private void LoadSafeRecallData(int channelNo, Modules moduleType)
        {
            try
            {
                // The file is loaded again on every call, so changes made on disk show up the next
                // time data is recalled.
                XDocument safeRecallDataXml = XDocument.Load(SafeRecallFileName);

                List<XElement> dataList = null;
                // Buses come after the mixes in the output name list, so a bus number is shifted
                // by MaxMixChannels before its name is looked up.
                switch (moduleType)
                {
                    case Modules.CHAN:
                        // Root.Elements().Elements(name) searches the second level of the tree, so
                        // every group under the root that has a child with this name adds one
                        // entry.
                        dataList = safeRecallDataXml.Root.Elements()
                            .Elements(BaseObject.SystemInputChannelNames[channelNo].ToString()).ToList();
                        break;
                    case Modules.MIX:
                        dataList = safeRecallDataXml.Root.Elements()
                            .Elements(BaseObject.getSystemOutputChannelNames((ushort)channelNo)).ToList();
                        break;
                    case Modules.BUS:
                        dataList = safeRecallDataXml.Root.Elements().Elements(
                            BaseObject.getSystemOutputChannelNames((ushort)(channelNo + BaseObject.MaxMixChannels)))
                            .ToList();
                        break;
                }

                foreach (XElement data in dataList)
                {
                    byte[] byteArray = (Convert.FromBase64String(data.Value));
                    // The first two bytes are kept free for a header, and the decoded payload is
                    // copied in starting at index 2.
                    byte[] udpByteArray = new byte[byteArray.Length + 2];
                    byteArray.CopyTo(udpByteArray, 2);
                    // Byte 0 holds the module type and byte 1 the channel. A bus channel gets the
                    // same MaxMixChannels shift that was used for its name lookup.
                    udpByteArray[0] = (byte)Convert.ToSingle(moduleType);
                    if (moduleType != Modules.BUS) udpByteArray[1] = (byte)Convert.ToSingle(channelNo);
                    else udpByteArray[1] = (byte)Convert.ToSingle(channelNo + BaseObject.MaxMixChannels);

                    // Entries are parsed one at a time in document order.
                    SafeIndicationParser(udpByteArray);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file, bad base64 or an unknown channel name, is
                // logged here and not rethrown. Entries parsed before the failure remain applied.
                Logger.Write(String.Format("Unexpected exception in method: '{0}', Line: {1}, message: '{2}'.",MethodBase.GetCurrentMethod().Name, ExceptionHelper.GetExceptionLine(ex), ex.ToString()));
            }
        }
        public string SetChannelName(int channelindex, string channelname, bool Get)
        {
            if (DM.ChannelsSetup != null)
            {
                // The result comes from ChannelsSetup. When ChannelsSetup is absent, the input
                // name is returned unchanged.
                channelname = DM.ChannelsSetup.SetChannelName(channelindex, channelname, Get);
                return channelname;
            }
            else
                return channelname;
        }

        /// <summary>
        /// When ChannelsSetup is not yet available, nothing is read or written and null is returned.
        /// </summary>
        public String SetChannelMode(int channelindex, int mode, bool Get)
        {
            if (DM.ChannelsSetup == null)
                return null;
            return DM.ChannelsSetup.SetChannelMode(channelindex, mode, Get);
        }

        public String AssignReturn(int ChannelNo, int offset, string AssignType, bool Get)
        {
            int send = 0;
            // Only "IO" and "FX" are recognised here.
            if (AssignType == "IO") { send = 129; }
            if (AssignType == "FX") { send = 203; }
            BaseObject x;
            // If the name is not found, TryGetValue leaves x null.
            DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpGainCtrlNames[ChannelNo], out x);

            // svs16 is a shared field that each Assign call overwrites and then uses straight
            // away.
            svs16 = ((AutoIpGainObj)x).getAutoSV((ushort)AutoIpGainIds.InputReturn_AudioPatch) as AutoStateVarsSwitch16;
            if (Get)
                return String.Format("{0}", svs16.DataFromAudio);
            else
            {
                // The routing value is the block base plus a one-based offset, so "IO" with offset
                // 3 gives 129 + 3 - 1 = 131.
                svs16.DataToAudio = (ushort)(send + offset - 1);
                svs16.NotifySubscriber(true, 0, true);
                return "";
            }


        }

        public String AssignSend(int ChannelNo, int offset, string AssignType, bool Get)
        {
            int send = 0;
            // Each block base is one-based, so "RAC2" with offset 1 gives 65 + 1 - 1 = 65.
            switch (AssignType)
            {
                case "RAC1": send = 1; break;
                case "RAC2": send = 65; break;
                case "IO": send = 129; break;
                case "FX": send = 201; break;
            }

            BaseObject x;
            DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpGainCtrlNames[ChannelNo], out x);

            // This method writes the insert-send patch. The other two methods use the return patch
            // and the main A input patch.
            svs16 = ((AutoIpGainObj)x).getAutoSV((ushort)AutoIpGainIds.InsertSendOutput_AudioPatch) as AutoStateVarsSwitch16;
            if (Get)
                return String.Format("{0}", svs16.DataFromAudio);
            else
            {
                svs16.DataToAudio = (ushort)(send + offset - 1);
                svs16.NotifySubscriber(true, 0, true);
                return "";
            }


        }

        /// <summary>
        /// An unmatched AssignType leaves send at 0. The cast to ushort wraps, so offset 0 gives 65535.
        /// </summary>
        public String AssignInput(int ChannelNo, int offset, string AssignType, bool Get)
        {
            int send = 0;
            switch (AssignType)
            {
                case "RAC1": send = 1; break;
                case "RAC2": send = 65; break;
                case "IO": send = 129; break;
                // With this base, "FX" with offset 2 gives 203 + 2 - 1 = 204.
                case "FX": send = 203; break;
            }
            BaseObject x;
            DM.ObjectNameMap.TryGetValue(BaseObject.InputChannelIpGainCtrlNames[ChannelNo], out x);

            svs16 = ((AutoIpGainObj)x).getAutoSV((ushort)AutoIpGainIds.InputMainA_AudioPatch) as AutoStateVarsSwitch16;
            if (Get)
                return String.Format("{0}", svs16.DataFromAudio);
            else
            {
                svs16.DataToAudio = (ushort)(send + offset - 1);
                svs16.NotifySubscriber(true, 0, true);
                return "";
            }
        }
    }

}
