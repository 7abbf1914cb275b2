using System;
using System.Net;
using System.Net.Sockets;

namespace LanlaRen
{
    /// <summary>
    /// Server connected to ClientManager event arguments class
    /// </summary>
    public class ServerEventArgs : EventArgs
    {
        #region Private Members
        private Socket socket;        
        #endregion

        #region Public Members
        /// <summary>
        /// The Server IP address
        /// </summary>
        public IPAddress IP
        {
            get
            {
                return ((IPEndPoint)socket.RemoteEndPoint).Address;
            }
        }

        /// <summary>
        /// The Server port
        /// </summary>
        public int Port
        {
            get
            {
                return ((IPEndPoint)socket.RemoteEndPoint).Port;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="clientSocket"></param>
        public ServerEventArgs(Socket clientSocket)
        {
            // The socket must be non-null and connected. IP and Port have no guard, so reading
            // them otherwise throws to the caller.
            this.socket = clientSocket;            
        }
        #endregion
    }
}
