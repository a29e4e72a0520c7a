// Stand-in for the launcher that the companion talks to. The real launcher runs a set of programs
// and cannot be had here; this one only holds their name, version and status, changes the status
// on a request, and reports it the way the companion's MessageHandler reads it.
// Usage: mono Launcher.exe [port] [name|version|status ...]
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Launcher
{
    static class Program
    {
        private static char STX = (char)0x02;  //start of text
        private static char ETX = (char)0x03;  //end of text

        private static List<string[]> programs = new List<string[]>();
        private static Socket companion = null;

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? Convert.ToInt32(args[0]) : 13579;

            for (int i = 1; i < args.Length; i++)
            {
                programs.Add(args[i].Split('|'));
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);

            // The real launcher reports status again and again, not only on a request.
            Thread reporter = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(2000);
                    sendStatus();
                }
            });
            reporter.IsBackground = true;
            reporter.Start();

            while (true)
            {
                Socket socket = listener.AcceptSocket();
                Console.WriteLine("companion connected");
                lock (programs)
                {
                    companion = socket;
                }

                serve(socket);

                lock (programs)
                {
                    companion = null;
                }
                socket.Close();
                Console.WriteLine("companion gone");
            }
        }

        /// <summary>
        /// Reads request frames, STX "1" "R" code ETX, which may arrive split or several in one
        /// read, until the companion closes the connection.
        /// </summary>
        private static void serve(Socket socket)
        {
            byte[] readbuff = new byte[1024];
            string pending = "";
            int recv;

            try
            {
                while ((recv = socket.Receive(readbuff)) > 0)
                {
                    pending += Encoding.ASCII.GetString(readbuff, 0, recv);

                    int etx;
                    while ((etx = pending.IndexOf(ETX)) != -1)
                    {
                        string frame = pending.Substring(0, etx);
                        pending = pending.Substring(etx + 1);

                        int stx = frame.LastIndexOf(STX);
                        if (stx != -1)
                        {
                            handleRequest(frame.Substring(stx + 1));
                        }
                    }
                }
            }
            catch (SocketException se)
            {
                Console.WriteLine(se.Message);
            }
        }

        private static void handleRequest(string request)
        {
            Console.WriteLine("request " + request);

            if (request.Length != 3 || request[0] != '1' || request[1] != 'R')
                return;

            lock (programs)
            {
                foreach (string[] program in programs)
                {
                    if (request[2] == '1' || request[2] == '2')
                        program[2] = "1";  //start, restart: running
                    else if (request[2] == '0')
                        program[2] = "0";  //stop: stopped
                }
            }

            sendStatus();
        }

        private static void sendStatus()
        {
            lock (programs)
            {
                if (companion == null)
                    return;

                List<string> entries = new List<string>();
                foreach (string[] program in programs)
                {
                    entries.Add(string.Join("|", program));
                }

                string status = "1S" + string.Join(",", entries);
                Console.WriteLine("status " + status);

                try
                {
                    companion.Send(Encoding.ASCII.GetBytes(STX + status + ETX));
                }
                catch (SocketException se)
                {
                    Console.WriteLine(se.Message);
                }
            }
        }
    }
}
