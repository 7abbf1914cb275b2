/*
 * Holds one command addressed to a target machine: a command type, the target address, a string
 * body exposed as MetaData, and a sender address and name. The constructors set only type, target
 * and body, so the sender fields stay null until assigned through their properties.
 */
using System.Net.Sockets;
using System.Net;

namespace LanlaRen
{
    public class Command
    {
        /// <summary>
        /// The field is public and also wrapped by the CommandType property, so writes through
        /// either are seen by both.
        /// </summary>
        public CommandType cmdType;
        public CommandType CommandType
        {
            get { return cmdType; }
            set { cmdType = value; }
        }
        IPAddress senderIP;
        public IPAddress SenderIP
        {
            get { return senderIP; }
            set { senderIP = value; }
        }
        string senderName;
        public string SenderName
        {
            get { return senderName; }
            set { senderName = value; }
        }

        IPAddress target;
        public IPAddress Target
        {
            get { return target; }
            set { target = value; }
        }
        string commandBody;
        /// <summary>
        /// MetaData reads and writes the commandBody field.
        /// </summary>
        public string MetaData
        {
            get { return commandBody; }
            set { commandBody = value; }
        }

        public Command(CommandType type, IPAddress targetMachine, string metaData)
        {
            cmdType = type;
            target = targetMachine;
            commandBody = metaData;
        }

        /// <summary>
        /// Sets the body to an empty string, so MetaData reads "" rather than null.
        /// </summary>
        public Command(CommandType type, IPAddress targetMachine)
        {
            cmdType = type;
            target = targetMachine;
            commandBody = "";
        }
    }
}
