/*
 * Starts the tray companion. With "-k" it only ends other copies. Otherwise, if no other copy
 * runs, it sets up the singletons, connects to the launcher on localhost, and runs a receiver
 * thread beside the form's message loop. MessageHandler and Manager are initialized before the
 * socket, because a successful connect already calls into Manager and its form. After the form
 * closes, the socket is released and the receiver thread ended.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Companion
{
    static class Program
    {
        private static int port = 13579;  //default port

        private static void killAllCompanionProcesses()
        {
            string processName = Process.GetCurrentProcess().ProcessName;
            int currProcessId = Process.GetCurrentProcess().Id;

            Process[] proc = Process.GetProcessesByName(processName);

            foreach (Process p in proc)
            {
                // Every process with this name except the current one is killed and waited for.
                if (p.Id != currProcessId)
                {
                    p.Kill();
                    p.WaitForExit();
                }
            }
        }

        private static Boolean programAlreadyRunning()
        {
            string processName = Process.GetCurrentProcess().ProcessName;

            Process[] proc = Process.GetProcessesByName(processName);

            // The list includes this process, so more than one entry means another copy exists.
            if (proc.Length > 1)
            {
                MessageBox.Show("Application is already running");
                return true;
            }
            else
            {
                return false;
            }
        }

        private static void readConfig()
        {
            try
            {
                // The relative path is resolved against the current directory. A missing file
                // lands in the catch and keeps the default port.
                string[] lines = System.IO.File.ReadAllLines("Companion.ini");

                foreach (string line in lines)
                {
                    string[] tokens = line.Split('=');

                    if (tokens.Length != 2)
                        continue;

                    string conf = tokens[0];
                    string value = tokens[1];

                    if ((conf.Length == 0) || (value.Length == 0))
                        continue;

                    value = value.Trim('\'');
                    value = value.Trim();


                    // Only the value is trimmed, so the key must be "port" in any case with no
                    // space before '='. Example: port='14000' gives 14000. A value that does not
                    // convert throws, which ends the loop in the catch.
                    if (conf.ToLower() == "port")
                    {
                        port = Convert.ToInt32(value);
                    }                    
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("readConfig() failed: " + e.Message);
            }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                if (args.Length == 1 && args[0] == "-k")
                {
                    killAllCompanionProcesses();
                }
                else
                {
                    if (!programAlreadyRunning())
                    {

                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);

                        //system initialization
                        MessageHandler.Instance.init();
                        Manager.Instance.init();

                        readConfig();
                        CompanionSock.Instance.init(port);

                        //Create and Start the "Recevier Thread"
                        Thread ReceiverThread = new Thread(CompanionSock.Instance.ReadMsg);
                        // Started after the first connect attempt; if that attempt failed, ReadMsg
                        // keeps retrying.
                        ReceiverThread.Start();

                        Application.Run(Manager.Instance.getUI());

                        // Clears the running flag so the loop in ReadMsg stops. Join then waits
                        // for the thread, which as a foreground thread would otherwise keep the
                        // process alive.
                        CompanionSock.Instance.release();

                        ReceiverThread.Abort();
                        ReceiverThread.Join();
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write("Unexpected Exit: " + e.Message);
            }
            
        }
    }
}
