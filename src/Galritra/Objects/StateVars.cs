using System.Collections.Generic;
using Galritra.Messages;

namespace Galritra.Objects
{
    /// <summary>
    /// A state variable of an object. Its subscribers are the state variables on other objects or
    /// servers that receive its value: NotifySubscriber sends the encoded value to each of them as a
    /// DataMsg through the parent object.
    /// </summary>
    public abstract class StateVars
    {
        /// <summary>
        /// A state variable that receives this one's value: (server, object handle, state variable).
        /// </summary>
        public class Subscriber
        {
            public Subscriber(ushort svId, ushort handle, Message.eServerIDs server)
            {
                SvId = svId;
                Handle = handle;
                Server = server;
            }

            public ushort SvId { get; }
            public ushort Handle { get; }
            public Message.eServerIDs Server { get; }
        }

        public BaseObject Parent { get; set; }

        public List<Subscriber> SubscriberList { get; } = new List<Subscriber>();

        public void SubscribeTo(ushort audioSubscriberSvID, ushort audioSubscriberHandle, Message.eServerIDs audioServerID)
        {
            lock (SubscriberList)
            {
                SubscriberList.Add(new Subscriber(audioSubscriberSvID, audioSubscriberHandle, audioServerID));
            }
        }

        public void UnSubscribe(ushort audioSubscriberSvID, ushort audioSubscriberHandle, Message.eServerIDs audioServerID)
        {
            lock (SubscriberList)
            {
                SubscriberList.RemoveAll(s => s.SvId == audioSubscriberSvID && s.Handle == audioSubscriberHandle
                    && s.Server == audioServerID);
            }
        }

        public void NotifySubscriber()
        {
            SendToSubscribers(Encode());
        }

        /// <summary>
        /// Sends a value block to every subscriber. With none, nothing is sent.
        /// </summary>
        protected void SendToSubscribers(byte[] block)
        {
            Subscriber[] targets;
            lock (SubscriberList)
            {
                targets = SubscriberList.ToArray();
            }
            foreach (Subscriber target in targets)
            {
                Parent.SendMessage(new DataMsg
                {
                    MessageType = Message.eMsgType.StateVariableUpdate,
                    SrcHandle = Parent.Handle,
                    SourceServerID = Parent.OwnerDevice.DeviceServerID,
                    DestServerID = target.Server,
                    DestHandle = target.Handle,
                    SvParamID = target.SvId,
                    DataBlock = block
                });
            }
        }

        /// <summary>
        /// The value as it travels in a DataMsg.
        /// </summary>
        protected internal abstract byte[] Encode();

        /// <summary>
        /// Takes a value that arrived in a DataMsg, without notifying the subscribers.
        /// </summary>
        protected internal abstract void Decode(byte[] block);
    }

    /// <summary>
    /// A state variable holding one value. Setting Data does not notify; SetAndNotify does.
    /// </summary>
    public abstract class StateVars<T> : StateVars
    {
        protected StateVars(T data)
        {
            Data = data;
        }

        public T Data { get; set; }

        public void SetAndNotify(T value)
        {
            Data = value;
            NotifySubscriber();
        }
    }
}
