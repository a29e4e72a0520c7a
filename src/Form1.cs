using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Companion
{
    public partial class Form1 : Form
    {

        private Icon ICON_Online;
        private Icon ICON_Offline;
        private Icon ICON_NoConnection;

        private Bitmap IMAGE_Online;
        private Bitmap IMAGE_Warning;
        private Bitmap IMAGE_Error;
        private Bitmap IMAGE_Offline;

        private string defaultPassword = "un10ck";

        private Boolean loaded = false;


        //Constructor
        public Form1()
        {
            InitializeComponent();

            initImages();

            initIcons();

            // Set before the handle exists: under Mono, changing it in OnLoad recreates the handle
            // while it is being created and leaves a stray window on screen.
            ShowInTaskbar = false;
        }

        /// <summary>
        /// The form is the password prompt, so it is hidden before the base OnLoad runs to keep it
        /// off screen at startup. Mono shows the form again after OnLoad, so it is hidden once more
        /// when the message loop first goes idle. Mono also calls OnLoad again each time the
        /// handle is recreated (ShowInTaskbar changes), which must not hide the prompt or reset
        /// the mode. Mode 2 (no connection) stays until the launcher reports status.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (loaded)
            {
                base.OnLoad(e);
                return;
            }
            loaded = true;

            Visible = false; // Hide form window.
            ShowInTaskbar = false; // Remove from taskbar.
            Application.Idle += hideOnFirstIdle;

            changeMode(2);

            base.OnLoad(e);
        }

        private void hideOnFirstIdle(object sender, EventArgs e)
        {
            Application.Idle -= hideOnFirstIdle;
            hidePrompt();
        }

        /// <summary>
        /// Resource names are the default namespace plus the file name. If a name does not match,
        /// the stream is null and the Bitmap constructor throws, so the form cannot be built. Each
        /// bitmap is a copy, because a bitmap read from a stream needs that stream while it lives.
        /// </summary>
        private void initImages()
        {
            Stream imageStream;

            imageStream = this.GetType().Assembly.GetManifestResourceStream("Companion.online.png");
            IMAGE_Online = new Bitmap(new Bitmap(imageStream));
            imageStream.Close();

            imageStream = this.GetType().Assembly.GetManifestResourceStream("Companion.warning.png");
            IMAGE_Warning = new Bitmap(new Bitmap(imageStream));
            imageStream.Close();

            imageStream = this.GetType().Assembly.GetManifestResourceStream("Companion.error.png");
            IMAGE_Error = new Bitmap(new Bitmap(imageStream));
            imageStream.Close();

            imageStream = this.GetType().Assembly.GetManifestResourceStream("Companion.greyCircle.png");
            IMAGE_Offline = new Bitmap(new Bitmap(imageStream));
            imageStream.Close();
        }

        private void initIcons()
        {
            Stream iconStream;

            iconStream = this.GetType().Assembly.GetManifestResourceStream("Companion.Eigen.ico");
            ICON_Online = new Icon(iconStream);
            iconStream.Close();

            iconStream = this.GetType().Assembly.GetManifestResourceStream("Companion.Eigen_offline.ico");
            ICON_Offline = new Icon(iconStream);
            iconStream.Close();

            iconStream = this.GetType().Assembly.GetManifestResourceStream("Companion.Eigen_noConnection.ico");
            ICON_NoConnection = new Icon(iconStream);
            iconStream.Close();
        }

        /// <summary>
        /// Any status value not listed gets the grey image, the same as stopped.
        /// </summary>
        private Image getStatusImage(string status)
        {
            if (status == MessageHandler.STATUS_STOPPED)
                return IMAGE_Offline;
            else if (status == MessageHandler.STATUS_RUNNING)
                return IMAGE_Online;
            else if (status == MessageHandler.STATUS_ERROR)
                return IMAGE_Error;
            else if (status == MessageHandler.STATUS_WARNING)
                return IMAGE_Warning;
            else
                return IMAGE_Offline;
        }

        /// <summary>
        /// The "Program" + name key is what updateProgramMenu looks up and what
        /// goToDisconnectedMode removes. New items are added after the designer's Exit item and the
        /// separator that follows it.
        /// </summary>
        private void addToMenu(string programName, string version, string status)
        {
            ToolStripMenuItem newMenuItem = new ToolStripMenuItem();

            //add to context menu
            newMenuItem.Text = programName + " " + version;
            // set unique name field
            newMenuItem.Name = "Program" + programName;

            newMenuItem.Image = getStatusImage(status);

            contextMenuStrip1.Items.Add(newMenuItem);
        }

        /// <summary>
        /// The form itself is the prompt. It appears in the taskbar only while it is open.
        /// </summary>
        private void showPrompt()
        {
            this.Show();
            ShowInTaskbar = true;
            this.Focus();
        }

        /// <summary>
        /// ShowInTaskbar comes first: Mono shows the form again when it recreates the handle.
        /// </summary>
        private void hidePrompt()
        {
            ShowInTaskbar = false;
            this.Hide();
        }

        /// <summary>
        /// Minimizing the prompt hides it instead of leaving it in the taskbar.
        /// </summary>
        private void Form1_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                hidePrompt();
            }
        }

        /// <summary>
        /// Closing the form ends Application.Run in Main, which then releases the socket. The tray
        /// icon is hidden first, or Mono's finalizer of the shown icon fails at shutdown.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            notifyIcon1.Visible = false;
            Close();
        }

        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ActionLabel's text carries the chosen action to OK_Click, which compares it with
            // these same constants.
            ActionLabel.Text = MessageHandler.ACTION_START;
            showPrompt();
        }

        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActionLabel.Text = MessageHandler.ACTION_STOP;
            showPrompt();
        }

        private void restartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ActionLabel.Text = MessageHandler.ACTION_RESTART;
            showPrompt();
        }

        private Boolean checkPassword()
        {
            if (PasswordTextBox.Text == defaultPassword)
                return true;
            else
                return false;
        }

        private void displayErrorMessage(string msg)
        {
            MessageBox.Show(msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// A wrong password keeps the prompt open. The password box is cleared on every path. Start
        /// and stop switch the mode at once, before the launcher confirms. Restart leaves the mode
        /// as it is. The next status message sets the mode from the reported state.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {

            //Validate Password
            if (!checkPassword())
            {
                displayErrorMessage("Please enter valid password.");
            }
            else if (!Manager.Instance.isConnected())
            {
                displayErrorMessage("Disconnected from ELaunch.  Action aborted.");
                hidePrompt();
            }
            else
            {
                // Hidden before the request is sent: under Mono, hiding recreates the handle, and
                // the launcher's reply must not reach the form while that happens.
                hidePrompt();

                if (ActionLabel.Text == MessageHandler.ACTION_START)
                {
                    changeMode(0);
                    Manager.Instance.startAllPrograms();
                }
                else if (ActionLabel.Text == MessageHandler.ACTION_STOP)
                {
                    changeMode(1);  
                    Manager.Instance.stopAllPrograms();
                }
                else if (ActionLabel.Text == MessageHandler.ACTION_RESTART)
                {
                    Manager.Instance.restartAllPrograms();
                }

                
            }

            PasswordTextBox.Text = "";
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            hidePrompt();
        }

        private void openAppsFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

            //open explorer on install folder
            path = path.ToLower();
            // Lower-casing first makes the match ignore case. The path is cut after the last
            // "\eigen", e.g. "c:\eigen\companion\bin" becomes "c:\eigen".
            if (path.LastIndexOf("\\eigen") != -1 )
            {
                // Keep just the part that includes "\\eigen".  
                path = path.Substring(0, path.LastIndexOf("\\eigen") + "\\eigen".Length);
            }                
            
            System.Diagnostics.Process.Start(path);

        }


        /// <summary>
        /// Mode 0 means running: stop and restart are enabled. Mode 1 means stopped: only start is
        /// enabled. Mode 2 means no connection: all three are disabled. Mode 3 means a program is
        /// in error: stop and restart are enabled. Any other value changes nothing.
        /// </summary>
        private void changeMode(int mode)
        {
            if (mode == 0)
            {
                this.notifyIcon1.Icon = ICON_Online;

                stopToolStripMenuItem.Enabled = true;
                startToolStripMenuItem.Enabled = false;
                restartToolStripMenuItem.Enabled = true;
            }
            else if (mode == 1)
            {
                this.notifyIcon1.Icon = ICON_Offline;

                stopToolStripMenuItem.Enabled = false;
                startToolStripMenuItem.Enabled = true;
                restartToolStripMenuItem.Enabled = false;
            }
            else if (mode == 2)
            {
                this.notifyIcon1.Icon = ICON_NoConnection;

                stopToolStripMenuItem.Enabled = false;
                startToolStripMenuItem.Enabled = false;
                restartToolStripMenuItem.Enabled = false;
            }
            else if (mode == 3) //all offline
            {
                this.notifyIcon1.Icon = ICON_Offline;

                stopToolStripMenuItem.Enabled = true;
                startToolStripMenuItem.Enabled = false;
                restartToolStripMenuItem.Enabled = true;
            }
        }

        //this is invoked from multiple threads
        private delegate void updateProgramMenuDelegate(string programName, string version, string status);
        /// <summary>
        /// Called from the receiver thread through Manager. Invoke blocks the caller until the UI
        /// thread has run the update. The matching item is updated in place; otherwise a new item
        /// is added.
        /// </summary>
        public void updateProgramMenu(string programName, string version, string status)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.InvokeRequired)
            {
                this.Invoke(new updateProgramMenuDelegate(updateProgramMenu), programName, version, status);
            }
            else
            {
                for (int i = 0; i < contextMenuStrip1.Items.Count; i++)
                {
                    if (contextMenuStrip1.Items[i] is ToolStripMenuItem)
                    {
                        ToolStripMenuItem menuItem = (ToolStripMenuItem)contextMenuStrip1.Items[i];
                        if (menuItem.Name == "Program" + programName)
                        {
                            menuItem.Text = programName + " " + version;
                            menuItem.Image = getStatusImage(status);
                            return;
                        }
                    }
                }

                addToMenu(programName, version, status);
            }
        }

        //this is invoked from multiple threads
        private delegate void updateModeDelegate(int mode);
        /// <summary>
        /// Same marshalling as updateProgramMenu. The mode values are those accepted by changeMode.
        /// </summary>
        public void updateMode(int mode)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.InvokeRequired)
            {
                this.Invoke(new updateModeDelegate(updateMode), mode);
            }
            else
            {
                changeMode(mode);
            }
        }

        //this is invoked from multiple threads
        private delegate void goToDisconnectedModeDelegate();
        public void goToDisconnectedMode()
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.InvokeRequired)
            {
                this.Invoke(new goToDisconnectedModeDelegate(goToDisconnectedMode));
            }
            else
            {
                //reset menu
                for(int i=0; i<this.contextMenuStrip1.Items.Count; i++)
                {
                    if (contextMenuStrip1.Items[i] is ToolStripMenuItem)
                    {
                        ToolStripMenuItem menuItem = (ToolStripMenuItem)contextMenuStrip1.Items[i];
                        if (menuItem.Name.Contains("Program"))
                        {
                            // The loop steps i back so the item that moves into slot i is not
                            // skipped. The designer's fixed item names do not contain "Program",
                            // so only program entries are removed.
                            contextMenuStrip1.Items.RemoveAt(i);
                            i--;

                        }
                    }
                }

                changeMode(2);
            }
        }

        /// <summary>
        /// Right click already opens the menu. Other buttons open it by calling NotifyIcon's
        /// non-public ShowContextMenu through reflection. Where NotifyIcon has no such member
        /// (Mono), the menu is shown at the mouse position.
        /// </summary>
        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
                if (mi != null)
                    mi.Invoke(this.notifyIcon1, null);
                else
                    contextMenuStrip1.Show(Control.MousePosition);
            }
        }
    }
}
