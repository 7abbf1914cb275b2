using System.Collections.Generic;

namespace Galritra.Messages
{
    /// <summary>
    /// Asks audio object DestHandle to send its state variable AudioSubscriberSvID to
    /// (SourceServerID, SurfaceSubscriberHandle, SurfaceSubscriberSvID): now, and on every change.
    /// </summary>
    public class AudioSubscriptionMsg : Message
    {
        public AudioSubscriptionMsg()
        {
            MessageType = eMsgType.AudioSubscribe;
        }

        public ushort AudioSubscriberSvID { get; set; }
        public ushort SurfaceSubscriberSvID { get; set; }
        public ushort SurfaceSubscriberHandle { get; set; }
    }

    /// <summary>
    /// Drops the link that an AudioSubscriptionMsg with the same fields made.
    /// </summary>
    public class AudioUnSubscribeMsg : Message
    {
        public AudioUnSubscribeMsg()
        {
            MessageType = eMsgType.AudioUnSubscribe;
        }

        public ushort AudioSubscriberSvID { get; set; }
        public ushort SurfaceSubscriberSvID { get; set; }
        public ushort SurfaceSubscriberHandle { get; set; }
    }

    /// <summary>
    /// Asks the local object DestHandle to send its state variable SurfaceSubscriberSvID to
    /// (AudioServerID, AudioSubscriberHandle, AudioSubscriberSvID) on every change.
    /// </summary>
    public class SurfaceSubscriptionMsg : Message
    {
        public SurfaceSubscriptionMsg()
        {
            MessageType = eMsgType.StateVariableSubscribe;
        }

        public ushort SurfaceSubscriberSvID { get; set; }
        public ushort AudioSubscriberSvID { get; set; }
        public ushort AudioSubscriberHandle { get; set; }
        public eServerIDs AudioServerID { get; set; } = eServerIDs.BASE_SERVER_ID;
        public eEventMode EventMode { get; set; } = eEventMode.ValueChanged;
    }

    /// <summary>
    /// Drops the link that a SurfaceSubscriptionMsg with the same fields made.
    /// </summary>
    public class SurfaceUnSubscribeMsg : Message
    {
        public SurfaceUnSubscribeMsg()
        {
            MessageType = eMsgType.StateVariableUnSubscribe;
        }

        public ushort SurfaceSubscriberSvID { get; set; }
        public ushort AudioSubscriberSvID { get; set; }
        public ushort AudioSubscriberHandle { get; set; }
        public eServerIDs AudioServerID { get; set; } = eServerIDs.BASE_SERVER_ID;
    }

    /// <summary>
    /// Many AudioSubscriptionMsg links to one audio object (DestHandle) in one message.
    /// </summary>
    public class BulkAudioSubscriptionMsg : Message
    {
        public BulkAudioSubscriptionMsg()
        {
            MessageType = eMsgType.BulkAudioSubscribe;
        }

        public List<SingleAudioLink> Links { get; set; } = new List<SingleAudioLink>();

        public void addedAudioChannelIn(SingleAudioLink link)
        {
            Links.Add(link);
        }
    }

    /// <summary>
    /// One link of a BulkAudioSubscriptionMsg: the audio state variable AudioSvId goes to the
    /// surface object SurfaceHandle's state variable SurfaceSvId.
    /// </summary>
    public class SingleAudioLink
    {
        public SingleAudioLink(ushort audioSvId, ushort surfaceHandle, ushort surfaceSvId)
        {
            AudioSvId = audioSvId;
            SurfaceHandle = surfaceHandle;
            SurfaceSvId = surfaceSvId;
        }

        public ushort AudioSvId { get; }
        public ushort SurfaceHandle { get; }
        public ushort SurfaceSvId { get; }
    }
}
