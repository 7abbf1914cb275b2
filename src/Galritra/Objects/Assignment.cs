/*
 * Holds one link between a named surface control and a named audio channel, with its subscriber,
 * event and status SV IDs, a connection control code and an event mode. Connect and ValueChanged
 * are the defaults when those two are omitted. Every property has a public setter, so any part of
 * the link can change after it is built.
 */
using Galritra.Messages;

namespace Galritra.Objects
{
    public class Assignment
    {
        public Assignment(string pSurfaceCtrlName,
            string pAudioChannelName,
            ushort pAudioSubscriberSvID,
            ushort pSurfaceEventSvID,
            ushort pSurfaceStatusSvID,
            Message.eConnectionControlCodes pContype = Message.eConnectionControlCodes.Connect,
            Message.eEventMode pEventMode = Message.eEventMode.ValueChanged)
        {
            ConnectMsgType = pContype;
            SurfaceCtrlName = pSurfaceCtrlName;
            AudioChannelName = pAudioChannelName;
            AudioSubscriberSvID = pAudioSubscriberSvID;
            SurfaceEventSvID = pSurfaceEventSvID;
            SurfaceStatusSvID = pSurfaceStatusSvID;
            EventMode = pEventMode;

            // Both asserts exist only in debug builds, so a release build accepts a null or empty
            // name; they also run after the properties are set.
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(SurfaceCtrlName), "SurfaceCtrlName is null or empty.");
            System.Diagnostics.Debug.Assert(!string.IsNullOrEmpty(AudioChannelName), "AudioChannelName is null or empty.");
        }

        public string AudioChannelName { get; set; }
        public ushort AudioSubscriberSvID { get; set; }
        public Message.eConnectionControlCodes ConnectMsgType { get; set; }
        public Message.eEventMode EventMode { get; set; }
        public string SurfaceCtrlName { get; set; }
        public ushort SurfaceEventSvID { get; set; }
        public ushort SurfaceStatusSvID { get; set; }
    }
}
