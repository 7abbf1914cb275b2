using System;
using System.Collections.Generic;
using Galritra.Messages;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra.Objects
{
    /// <summary>
    /// Keeps a device's objects by handle and by name and routes their messages: a message for this
    /// program's server goes to the local object with its destination handle, any other goes out on
    /// the client link to the audio engine.
    /// </summary>
    public class DeviceManager : BaseObject, IDisposable
    {
        public DeviceManager(DeviceManager dm) : base(dm)
        {
        }

        public Dictionary<ushort, BaseObject> ObjectHandleMap { get; } = new Dictionary<ushort, BaseObject>();
        public Dictionary<string, BaseObject> ObjectNameMap { get; } = new Dictionary<string, BaseObject>();
        public Dictionary<HardwareEventIds, string> HardwareEventMap { get; } = new Dictionary<HardwareEventIds, string>();

        /// <summary>This program's server: messages sent to it are delivered locally.</summary>
        public Message.eServerIDs DeviceServerID { get; } = Message.eServerIDs.ServerBridge;

        public bool AudioRunningFlag { get; set; }

        /// <summary>The link to the audio engine; null until one is made for this device.</summary>
        public ClientThread ClientServer { get; internal set; }

        /// <summary>The handle of a named object on the audio engine.</summary>
        public ushort GetAudioHandle(string audioChannelName)
        {
            return ClientServer.GetAudioHandle(audioChannelName);
        }

        public virtual int DmSendMessage(Message mess)
        {
            return mess.DestServerID == DeviceServerID ? DeliverLocally(mess) : ClientServer.SendClientMessage(mess);
        }

        /// <summary>
        /// A message for another handle goes to that object; one for this device's own handle gets
        /// the handling every object has.
        /// </summary>
        public override ushort EntryPointMessage(Message message)
        {
            return message.DestHandle == Handle ? base.EntryPointMessage(message) : DeliverLocally(message);
        }

        private ushort DeliverLocally(Message message)
        {
            if (!ObjectHandleMap.TryGetValue(message.DestHandle, out BaseObject destObj))
            {
                Logger.Write(string.Format("{0}: no object has handle {1}", Name, message.DestHandle),
                    ClassSettings.Default.ProcessName);
                return 0;
            }
            return destObj.EntryPointMessage(message);
        }

        /// <summary>
        /// Queues the action on the thread that made this device (the UI thread in the program).
        /// </summary>
        protected void ExecuteOnDispatcherThread(Action action)
        {
            Dispatcher.BeginInvoke(action);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClientServer?.Close();
            }
        }
    }
}
