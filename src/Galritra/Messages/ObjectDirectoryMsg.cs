using System.Collections.Generic;

namespace Galritra.Messages
{
    /// <summary>
    /// The audio engine's objects, by name, with their handles: the engine sends it when a client
    /// connects.
    /// </summary>
    public class ObjectDirectoryMsg : Message
    {
        public ObjectDirectoryMsg()
        {
            MessageType = eMsgType.ObjectDirectory;
        }

        public Dictionary<string, ushort> Objects { get; set; } = new Dictionary<string, ushort>();
    }
}
