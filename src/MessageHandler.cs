/*
 * Frames outgoing requests, and reassembles and parses incoming status frames from the launcher. A
 * frame is STX, a version character, a type character, a body, then ETX. handleMessage gets raw
 * chunks from the receiver thread and joins them in WorkBuff until an ETX closes a frame. It then
 * hands each frame to parseMessage, which passes the entries on to Manager.
 */
using System;

namespace Companion
{
    class MessageHandler
    {
        private static MessageHandler instance = null; //singleton instance
        private static object syncRoot = new Object(); //for thread safe

        //define message
        private static char STX = (char)0x02;  //start of text
        private static char ETX = (char)0x03;  //end of text

        private static string Prot_Version = "1";

        private static string Type_Request = "R";
        private static string Type_Status = "S";

        public const string ACTION_START = "Start";
        public const string ACTION_STOP = "Stop";
        public const string ACTION_RESTART = "Restart";

        public const string MSG_START = "1";
        public const string MSG_STOP = "0";
        public const string MSG_RESTART = "2";
        public const string MSG_STATUS = "3";

        public const string STATUS_STOPPED = "0";
        public const string STATUS_RUNNING = "1";
        public const string STATUS_ERROR = "2";
        public const string STATUS_WARNING = "3";

        /// <summary>
        /// Holds the frame being assembled and carries it from one chunk to the next; init empties
        /// it before the receiver thread starts.
        /// </summary>
        private static string WorkBuff;

        private MessageHandler()
        {
        }

        //singleton accessor
        public static MessageHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new MessageHandler();
                    }
                }
                return instance;
            }
        }

        public void init()
        {
            WorkBuff = "";
        }    

        public void sendMessage(string msg)
        {
            lock (this)
            {
                // Example: MSG_START gives STX, "1", "R", "1", ETX. The lock serializes calls from
                // different threads.
                CompanionSock.Instance.SendMsg(STX + Prot_Version + Type_Request + msg + ETX);
            }
        }

        public void handleMessage(string msg)
        {
            // Stays -1 when the chunk has no STX, so copies start at index 0 for a frame begun in
            // an earlier chunk.
            int pStxStart = -1;
            int txtLen = msg.Length;

            for (int i = 0; i < txtLen; i++)
            {
                
                if (msg[i] == STX)
                {
                    //Buffer clear.
                    WorkBuff = "";
                    pStxStart = i;
                }
                else if (msg[i] == ETX)
                {
                    // Example: chunks STX "1SA|2" and "|1" ETX. The first chunk's last character
                    // copies 5 characters from index 1, giving "1SA|2". In the second chunk, the
                    // ETX at index 2 copies 2 characters from index 0, giving "1SA|2|1".
                    int copyLen = ((i - 1) - (pStxStart + 1) + 1);
                    WorkBuff += msg.Substring(pStxStart + 1, copyLen);
                    parseMessage();

                }
                else if(i == txtLen - 1)
                {
                    int copyLen = ((i) - (pStxStart + 1) + 1);
                    WorkBuff += msg.Substring(pStxStart + 1, copyLen);
                    //남은 버퍼로딩.
                }
            }
        }

        private void parseMessage()
        {
            // A frame needs at least a version, a type and one body character.
            if(WorkBuff.Length < 3)
            {
                Console.WriteLine("parseMessage() error - invalid message format");
                return;
            }

            Console.WriteLine("parseMessage() - " + WorkBuff);

            char type = WorkBuff[1];

            if(type == Type_Status[0])
            {
                // Body entries are comma-separated, each name|version|status, and an entry without
                // exactly three fields is skipped. Example: "A|2|1,B|1|0" reports A as running and
                // B as stopped.
                string[] status = WorkBuff.Substring(2).Split(',');

                foreach (string item in status)
                {
                    string[] indiv = item.Split('|');

                    if(indiv.Length == 3)
                    {
                        Manager.Instance.updateList(new ProgramStatus(indiv[0], indiv[1], indiv[2]));
                    }
                }

                //update UI
                Manager.Instance.updateMode();
            }
            else
            {
                Console.WriteLine("parseMessage() error - invalid type " + type);
            }
        }
    }
}
