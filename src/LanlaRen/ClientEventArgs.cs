using System;
using System.Net;
using System.Net.Sockets;

namespace LanlaRen
{
	/// <summary>
	/// Client connected to ClientManager event arguments class
	/// </summary>
	public class ClientEventArgs : EventArgs
	{
		#region Private Members
		Socket socket;
		#endregion

		#region Public Members
		/// <summary>
		/// The client IP address
		/// </summary>
		public IPAddress IP
		{
			// Returns IPAddress.None instead of throwing when the socket is null or its remote end
			// point cannot be read.
			get
			{
				if (socket != null)
				{
					try
					{
						return ((IPEndPoint)socket.RemoteEndPoint).Address;
					}
					catch
					{
						return IPAddress.None;
					}
				}
				else
				{
					return IPAddress.None;
				}
			}
		}

		/// <summary>
		/// The client port
		/// </summary>
		public int Port
		{
			get
			{
				// There is no null check, but the catch also traps a null socket, so any failure
				// gives port 0.
				try
				{
					return ((IPEndPoint)socket.RemoteEndPoint).Port;
				}
				catch
				{
					return 0;
				}
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="clientManagerSocket"></param>
		public ClientEventArgs(Socket clientManagerSocket)
		{
			this.socket = clientManagerSocket;
		}
		#endregion
	}
}
