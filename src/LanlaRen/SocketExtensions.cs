/*
 * Extension that checks without long blocking whether a socket's peer is still connected. A
 * readable socket with no bytes waiting counts as closed, and any exception counts as
 * disconnected.
 */
using System;
using System.Net.Sockets;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace LanlaRen
{
    static class SocketExtensions
    {
        public static bool IsConnected(this Socket socket)
        {
            bool connState = true;
            try
            {
                try
                {
                    // Waits at most 100 microseconds. Readable means data is waiting, or the
                    // connection was closed or reset.
                    if (socket.Poll(100, SelectMode.SelectRead))
                    {
                        try
                        {
                            // Readable yet empty is the closed case. Unreadable leaves connState
                            // true.
                            if (socket.Available == 0)
                            {
                                connState = false;
                            }
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                                
                return connState;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

}
