// Stand-in for the audio engine's server, which is a device's program and is not rebuilt here. It
// lets the surface program run against something: it accepts the framework's client link on
// 127.0.0.1, tells the program its objects' names and handles, keeps the state variables that the
// program sends or that it starts with, answers a subscription with the value it holds and then
// with every change, and reports the rack as ready. It processes no audio: its meter block holds
// every level at the idle value until a client writes a new block.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Galritra;
using Galritra.Messages;
using Galritra.Objects;

namespace AudioRack
{
    /// <summary>The stand-in engine's server: its objects, the values it holds and who subscribes to them.</summary>
    public class AudioRackServer
    {
        /// <summary>"AudioRack" state variables set at start: the rack status and the left surface running.</summary>
        public const ushort RackStatusSv = 392;
        public const ushort LeftSurfaceRunningSv = 605;
        /// <summary>"AudioRack" state variable of the meter block, which the program links to its own 94.</summary>
        public const ushort MeterBlockSv = 700;

        private readonly TcpListener listener;
        private readonly Dictionary<string, ushort> objects = new Dictionary<string, ushort>();
        // Value and subscribers of each (object handle, state variable).
        private readonly Dictionary<(ushort, ushort), byte[]> values = new Dictionary<(ushort, ushort), byte[]>();
        private readonly Dictionary<(ushort, ushort), List<Subscriber>> subscribers = new Dictionary<(ushort, ushort), List<Subscriber>>();

        /// <summary>Where a value goes: a client's state variable, on its link.</summary>
        private class Subscriber
        {
            public Connection Connection;
            public Message.eServerIDs Server;
            public ushort Handle;
            public ushort SvId;
        }

        /// <summary>A client's link, written to by one thread at a time.</summary>
        private class Connection
        {
            public StreamWriter Writer;
        }

        public AudioRackServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            BaseObject.GetConsoleSize();
            var names = new List<string> { Globals.STR_AudioRackName, Globals.STR_AudioDeviceName,
                BaseObject.AutoMuteGroupCtl, BaseObject.MuteGroupCtrlDevice, BaseObject.VcaGroupCtrlDevice };
            names.AddRange(BaseObject.SystemInputChannelNames.Take(BaseObject.MaxInputChannels));
            for (ushort i = 0; i < BaseObject.MaxOutputChannels + BaseObject.MaxMixChannels; i++)
            {
                names.Add(BaseObject.getSystemOutputChannelNames(i));
            }
            names.AddRange(BaseObject.AutoMuteGroup.Take(BaseObject.MaxMuteGrps));
            names.AddRange(BaseObject.AutoVcaGroup.Take(BaseObject.MaxVcas));
            foreach (string fx in new[] { BaseObject.FxReverbName, BaseObject.FxModulationName, BaseObject.FxDelayName, BaseObject.FxUnitName })
            {
                names.AddRange(Enumerable.Range(1, BaseObject.MaxNumberOfFx).Select(i => string.Format("{0}{1:D2}", fx, i)));
            }
            foreach (string name in names)
            {
                objects[name] = (ushort)objects.Count;
            }
            ushort rack = objects[Globals.STR_AudioRackName];
            values[(rack, RackStatusSv)] = new[] { (byte)Globals.AudioDeviceStatus.ReadyNow };
            values[(rack, LeftSurfaceRunningSv)] = new byte[] { 1 };
            // The meter block: a 16-byte header, then 5 levels for each meter, all at the idle value 129 (-127 dB).
            var meters = new byte[16 + 5 * Globals.meterMappingdataGetLength()];
            Array.Fill(meters, (byte)129, 16, meters.Length - 16);
            values[(rack, MeterBlockSv)] = meters;
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public IReadOnlyDictionary<string, ushort> Objects
        {
            get { return objects; }
        }

        /// <summary>The value the engine holds for a state variable of a named object, or null.</summary>
        public byte[] GetValue(string objectName, ushort svId)
        {
            lock (values)
            {
                return values.TryGetValue((objects[objectName], svId), out byte[] value) ? value : null;
            }
        }

        /// <summary>Starts accepting links on a background thread.</summary>
        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(TcpClient client)
        {
            var connection = new Connection { Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
            Send(connection, new ObjectDirectoryMsg { Objects = new Dictionary<string, ushort>(objects) });
            var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Receive(connection, Message.FromWire(line));
                }
            }
            catch (IOException)
            {
            }
            lock (values)
            {
                foreach (List<Subscriber> list in subscribers.Values)
                {
                    list.RemoveAll(s => s.Connection == connection);
                }
            }
            Console.Error.WriteLine("AudioRack: client left");
        }

        private void Receive(Connection connection, Message message)
        {
            lock (values)
            {
                switch (message)
                {
                    case AudioSubscriptionMsg subscribe:
                        Subscribe(connection, message.DestHandle, subscribe.AudioSubscriberSvID, message.SourceServerID,
                            subscribe.SurfaceSubscriberHandle, subscribe.SurfaceSubscriberSvID);
                        break;
                    case BulkAudioSubscriptionMsg bulk:
                        foreach (SingleAudioLink link in bulk.Links)
                        {
                            Subscribe(connection, message.DestHandle, link.AudioSvId, message.SourceServerID, link.SurfaceHandle, link.SurfaceSvId);
                        }
                        break;
                    case AudioUnSubscribeMsg unsubscribe:
                        if (subscribers.TryGetValue((message.DestHandle, unsubscribe.AudioSubscriberSvID), out List<Subscriber> list))
                        {
                            list.RemoveAll(s => s.Connection == connection && s.Server == message.SourceServerID
                                && s.Handle == unsubscribe.SurfaceSubscriberHandle && s.SvId == unsubscribe.SurfaceSubscriberSvID);
                        }
                        break;
                    case DataMsg data:
                        var key = (message.DestHandle, message.SvParamID);
                        values[key] = data.DataBlock;
                        if (subscribers.TryGetValue(key, out List<Subscriber> targets))
                        {
                            foreach (Subscriber target in targets)
                            {
                                SendValue(target, Message.eMsgType.StateVariableUpdate, key.DestHandle, data.DataBlock);
                            }
                        }
                        break;
                }
            }
        }

        private void Subscribe(Connection connection, ushort handle, ushort svId, Message.eServerIDs server, ushort surfaceHandle, ushort surfaceSvId)
        {
            var key = (handle, svId);
            if (!subscribers.TryGetValue(key, out List<Subscriber> list))
            {
                subscribers[key] = list = new List<Subscriber>();
            }
            var subscriber = new Subscriber { Connection = connection, Server = server, Handle = surfaceHandle, SvId = surfaceSvId };
            list.Add(subscriber);
            if (values.TryGetValue(key, out byte[] value))
            {
                SendValue(subscriber, Message.eMsgType.StateVariableDump, handle, value);
            }
        }

        private static void SendValue(Subscriber target, Message.eMsgType type, ushort fromHandle, byte[] value)
        {
            Send(target.Connection, new DataMsg
            {
                MessageType = type,
                SourceServerID = Message.eServerIDs.BASE_SERVER_ID,
                SrcHandle = fromHandle,
                DestServerID = target.Server,
                DestHandle = target.Handle,
                SvParamID = target.SvId,
                DataBlock = value
            });
        }

        private static void Send(Connection connection, Message message)
        {
            lock (connection)
            {
                try
                {
                    connection.Writer.WriteLine(message.ToWire());
                }
                catch (IOException)
                {
                    // The client has gone; its subscriptions are dropped when its read ends.
                }
            }
        }
    }
}
