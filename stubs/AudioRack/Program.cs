// Stand-in for the audio engine's server (see AudioRackServer.cs). Usage: AudioRack [port]; the
// port defaults to the framework's AudioRackPort setting.
using System;
using System.Threading;
using GalritraClassLib.Properties;

namespace AudioRack
{
    /// <summary>Starts the stand-in engine and keeps it running.</summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : ClassSettings.Default.AudioRackPort;
            var server = new AudioRackServer(port);
            server.Start();
            Console.WriteLine("AudioRack stand-in listening on 127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
