using System;
using System.Text;
using System.Net.Sockets;
using System.Net;

namespace Companion
{
    /// <summary>
    /// Singleton that owns the single TCP connection to the launcher. The socket and the running
    /// flag are static and shared by the UI thread (SendMsg, release) and the receiver thread
    /// (ReadMsg).
    /// </summary>
    class CompanionSock
    {
        private static CompanionSock instance = null; //singleton instance
        private static object syncRoot = new Object(); //for thread safe

        private int port;
        private static Socket socket = null;

        private static bool running = false;

        private CompanionSock()
        {
        }

        //singleton accessor
        public static CompanionSock Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new CompanionSock();
                    }
                }
                return instance;
            }
        }

        public void init(int port)
        {
            this.port = port;

            running = true;
            establishConnection();
        }

        public void release()
        {
            running = false;
            CloseSocket();
        }

        private void establishConnection()
        {
            ConnectSocket("127.0.0.1", port);
        }

        /// <summary>
        /// Only the first resolved address is tried. If the connection fails, socket stays null so
        /// that ReadMsg tries again. Manager is told about the connection only after Connect
        /// succeeds.
        /// </summary>
        private void ConnectSocket(string host, int port)
        {
            //resolve ip address
            IPAddress[] ipAddress = Dns.GetHostAddresses(host);

            Socket newSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                newSocket.Connect(ipAddress[0], port);
                socket = newSocket;
                Manager.Instance.updateConnectionStatus(true);
            }
            catch (SocketException se)
            {
                Console.WriteLine("{0} Error code: {1}.", se.Message, se.ErrorCode);
                newSocket.Close();
                socket = null;
            }
        }

        private void CloseSocket()
        {
            try
            {
                // Because socket is set to null here, a second close does nothing, so Manager
                // hears of each disconnect once. Errors during shutdown are swallowed, and the
                // socket is closed all the same (Shutdown throws on a reset connection).
                if (socket != null)
                {
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    finally
                    {
                        socket.Close();
                        socket = null;
                        Manager.Instance.updateConnectionStatus(false);
                    }
                }                
            }
            catch
            {
            }  
        }

        /// <summary>
        /// Returns the number of bytes sent, or 0 when there is no connection or the send fails. A
        /// failed send also closes the socket, so the receiver loop reconnects.
        /// </summary>
        public int SendMsg(string msg)
        {
            int retVal;
            Byte[] sendBytes = Encoding.ASCII.GetBytes(msg);

            if (socket == null)
                return 0;

            try
            {
                retVal = socket.Send(sendBytes, sendBytes.Length, SocketFlags.None);
            }
            catch
            {
                CloseSocket();
                return 0;
            }

            return retVal;
        }

        /// <summary>
        /// Body of the receiver thread. It runs until release() clears running. While there is no
        /// socket, each pass tries to connect again.
        /// </summary>
        public void ReadMsg()
        {
            Byte[] readbuff = new Byte[1024];

            while (running)
            {
                if (socket == null)
                {
                    //ELaunch may not be ready to accept connection yet.
                    //Try to establish connection.
                    establishConnection();
                }
                else
                {
                    //clear buffer
                    Array.Clear(readbuff, 0, readbuff.Length);
                    int recv;

                    try
                    {
                        recv = socket.Receive(readbuff); //Blocking to read
                    }
                    catch
                    {
                        // A receive error drops the connection. The next pass of the loop
                        // reconnects.
                        CloseSocket();
                        continue;
                    }

                    // Each chunk is passed on as it arrives. A frame split across reads is joined
                    // in MessageHandler's working buffer. A read of 0 bytes means the launcher
                    // closed the connection, which is dropped as on a receive error.
                    if (recv > 0)
                    {
                        string msg = Encoding.UTF8.GetString(readbuff, 0, recv);

                        //process msg
                        MessageHandler.Instance.handleMessage(msg);
                    }
                    else
                    {
                        CloseSocket();
                    }
                }
            } //while
        }

    }
}
