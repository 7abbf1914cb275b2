/*
 * Keeps a surface device linked to the audio engine over TCP, with one line of JSON per message
 * each way. The constructor registers itself on the device and starts a background thread. That
 * thread retries the connection every second until it connects or Close is called, then reads
 * lines until the stream ends. Incoming directory messages fill the handle table that
 * GetAudioHandle reads; the first one calls AudioRackRunning, and every other message goes to the
 * device. Sends from other threads use a writer that exists only while the link is open, guarded
 * by sendLock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Galritra.Messages;
using GalritraClassLib.Properties;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Galritra
{
    /// <summary>
    /// A surface device's link to the audio engine. It connects (and keeps trying until it can),
    /// learns the engine's objects, starts the device once, then hands each message from the
    /// engine to the device and sends the device's messages to the engine.
    /// </summary>
    public class ClientThread
    {
        private const int RetryMilliseconds = 1000;
        /// <summary>
        /// Written by the reader thread and read on callers' threads, so both sides lock it; a
        /// later directory overwrites the names it repeats and keeps the rest.
        /// </summary>
        private readonly Dictionary<string, ushort> audioHandles = new Dictionary<string, ushort>();
        private readonly object sendLock = new object();
        private TcpClient client;
        private StreamWriter writer;
        /// <summary>
        /// Volatile because Close sets it on another thread while the connect loop reads it.
        /// </summary>
        private volatile bool closed;
        /// <summary>
        /// Used only on the reader thread, so it needs no lock.
        /// </summary>
        private bool started;

        /// <summary>Links the device to the engine named by the settings.</summary>
        public ClientThread(SurfaceDevice surfaceDM)
            : this(surfaceDM, ClassSettings.Default.AudioRackHost, ClassSettings.Default.AudioRackPort)
        {
        }

        public ClientThread(SurfaceDevice surfaceDM, string host, int port)
        {
            SurfaceDM = surfaceDM;
            // Set before the thread starts, so the device holds this link from the start.
            surfaceDM.ClientServer = this;
            new Thread(() => Run(host, port)) { IsBackground = true, Name = "AudioRack Client Thread" }.Start();
        }

        public SurfaceDevice SurfaceDM { get; }

        public ushort GetAudioHandle(string audioChannelName)
        {
            lock (audioHandles)
            {
                // An unknown name throws KeyNotFoundException, as every name does before the first
                // directory arrives.
                return audioHandles[audioChannelName];
            }
        }

        /// <summary>
        /// Returns 0 once the message is sent, -1 while there is no link.
        /// </summary>
        public int SendClientMessage(Message message)
        {
            // The lock keeps lines from different threads from interleaving and pairs with Run
            // setting and clearing writer.
            lock (sendLock)
            {
                if (writer == null)
                {
                    Logger.Write(string.Format("No link to the audio engine: {0} to handle {1} dropped",
                        message.MessageType, message.DestHandle), ClassSettings.Default.ProcessName);
                    return -1;
                }
                writer.WriteLine(message.ToWire());
                return 0;
            }
        }

        public void Close()
        {
            closed = true;
            client?.Close();
        }

        private void Run(string host, int port)
        {
            while (!closed && client == null)
            {
                try
                {
                    client = new TcpClient(host, port);
                }
                catch (SocketException ex)
                {
                    Logger.Write(string.Format("Audio engine at {0}:{1} not reached ({2}), trying again", host, port, ex.Message),
                        ClassSettings.Default.ProcessName);
                    // Each failed attempt is logged and then waits one second; the loop ends only
                    // on a connection or on Close.
                    Thread.Sleep(RetryMilliseconds);
                }
            }
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                lock (sendLock)
                {
                    // No byte-order mark, so the first line starts with the JSON itself; AutoFlush
                    // puts each WriteLine on the wire at once.
                    writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                }
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Receive(Message.FromWire(line));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // Close() ends the read this way.
            }
            lock (sendLock)
            {
                // From here on SendClientMessage drops messages and returns -1.
                writer = null;
            }
            Logger.Write("Link to the audio engine closed", ClassSettings.Default.ProcessName);
        }

        private void Receive(Message message)
        {
            try
            {
                if (message is ObjectDirectoryMsg directory)
                {
                    lock (audioHandles)
                    {
                        foreach (KeyValuePair<string, ushort> audioObject in directory.Objects)
                        {
                            audioHandles[audioObject.Key] = audioObject.Value;
                        }
                    }
                    // Only the first directory starts the device; later ones just update handles.
                    if (!started)
                    {
                        started = true;
                        SurfaceDM.AudioRackRunning();
                    }
                }
                else
                {
                    SurfaceDM.DmSendMessage(message);
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed so that a failing message does not end the read loop.
                Logger.Write(ex.ToString(), ClassSettings.Default.ProcessName);
            }
        }
    }
}
