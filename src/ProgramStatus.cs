/*
 * One program as the launcher reports it. status is compared against MessageHandler's STATUS
 * codes.
 */
namespace Companion
{
    class ProgramStatus
    {
        public string programName;
        public string version;
        public string status;

        public ProgramStatus()
        {
            programName = "";
            version = "";
            status = "";
        }

        public ProgramStatus(string programName, string version, string status)
        {
            this.programName = programName;
            this.version = version;
            this.status = status;
        }
    }
}
