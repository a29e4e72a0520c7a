/*
 * Keeps the launcher's reported program list and connection state, and turns them into tray
 * updates on Form1. MessageHandler passes in parsed status entries through updateList and then
 * calls updateMode. CompanionSock reports connects and disconnects through updateConnectionStatus.
 * The request methods only hand a code to MessageHandler, which frames it and writes it to the
 * socket. init must run before the socket connects, because a connect already reaches ui and
 * progList.
 */
using System;
using System.Collections.Generic;

namespace Companion
{
    class Manager
    {
        private static Manager instance = null; //singleton instance
        private static object syncRoot = new Object(); //for thread safe

        /// <summary>
        /// Created in init, so the form is built on the thread that calls init. Calls from the
        /// receiver thread reach it through Form1's Invoke wrappers.
        /// </summary>
        private Form1 ui;
        /// <summary>
        /// Entries stay in arrival order. Names are unique here because updateList only appends a
        /// name that findProgramIndex does not find.
        /// </summary>
        private List<ProgramStatus> progList;
        private Boolean isConnectedToElaunch;


        private Manager()
        {
        }

        //singleton accessor
        public static Manager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new Manager();
                    }
                }
                return instance;
            }
        }

        public void init()
        {
            ui = new Form1();

            progList = new List<ProgramStatus>();

            isConnectedToElaunch = false;
        }

        public Form1 getUI()
        {
            return ui;
        }

        //return -1 if program not found
        private int findProgramIndex(string programName)
        {
            // Exact, case-sensitive comparison; the first match wins.
            for(int i=0; i<progList.Count; i++)
            {
                if (programName == progList[i].programName)
                    return i;
            }

            return -1;
        }

        private Boolean progNeedsUpdate(int i, string version, string status)
        {
            if ((progList[i].status == status) && (progList[i].version == version))
                return false;
            else
                return true;
        }

        private void dumpList()
        {
            for (int i = 0; i < progList.Count; i++)
            {
                Console.WriteLine("===" + progList[i].programName + " " + progList[i].version + " " + progList[i].status);
            }
        }

        public void updateList(ProgramStatus programStatus)
        {
            int index = findProgramIndex(programStatus.programName);

            // A new name is appended and gets a new menu item. A known name changes its stored
            // entry and menu item only when version or status differ, so a repeated identical
            // report causes no UI work.
            if (index == -1)
            {
                //add program to list
                progList.Add(programStatus);

                ui.updateProgramMenu(programStatus.programName, programStatus.version, programStatus.status);
            }
            else
            {
                if (progNeedsUpdate(index, programStatus.version, programStatus.status))
                {
                    //update program in list
                    progList[index].version = programStatus.version;
                    progList[index].status = programStatus.status;

                    ui.updateProgramMenu(programStatus.programName, programStatus.version, programStatus.status);
                }                    
            }
        }

        /// <summary>
        /// The first stopped or error entry in list order decides the mode. For example, statuses
        /// running, error, stopped give mode 3 from the second entry. Running and warning entries
        /// alone give mode 0. An empty list leaves the mode as it was, so mode 2 stays until
        /// programs are reported.
        /// </summary>
        public void updateMode()
        {
            for (int i = 0; i < progList.Count; i++)
            {
                if (progList[i].status == MessageHandler.STATUS_STOPPED)
                {
                    ui.updateMode(1);
                    return;
                }
                else if (progList[i].status == MessageHandler.STATUS_ERROR)
                {
                    ui.updateMode(3);
                    return;
                }
            }

            if (progList.Count > 0)
            {
                ui.updateMode(0);
            }
        }

        public void startAllPrograms()
        {
            MessageHandler.Instance.sendMessage(MessageHandler.MSG_START);
        }

        public void stopAllPrograms()
        {
            MessageHandler.Instance.sendMessage(MessageHandler.MSG_STOP);
        }

        public void restartAllPrograms()
        {
            MessageHandler.Instance.sendMessage(MessageHandler.MSG_RESTART);
        }

        public void getAllProgramsStatus()
        {
            MessageHandler.Instance.sendMessage(MessageHandler.MSG_STATUS);
        }

        /// <summary>
        /// Acts only on a change. A new connection requests the status of all programs. A lost
        /// connection clears the program list and its entries in the menu, so that the status after
        /// a reconnect adds them again.
        /// </summary>
        public void updateConnectionStatus(Boolean connected)
        {
            if (isConnectedToElaunch != connected)
            {
                lock (this)
                {
                    isConnectedToElaunch = connected;
                }

                if (isConnectedToElaunch)
                {
                    //user just connected
                    getAllProgramsStatus();
                }
                else
                {
                    //user just disconnected
                    progList.Clear();
                    // Runs on the form's thread through Invoke, removing the program items from
                    // the menu and switching to mode 2.
                    ui.goToDisconnectedMode();
                }
            }
        }

        /// <summary>
        /// Read on the UI thread before a request is sent; the lock pairs with the write in
        /// updateConnectionStatus.
        /// </summary>
        public Boolean isConnected()
        {
            lock (this)
            {
                return isConnectedToElaunch;
            }
        }
    }
}
