/*
 * Drives the companion end to end against TestLauncher, which plays the launcher over a loopback
 * socket, and checks the tray menu, icon and password prompt through RunningCompanion. Most tests
 * run Program.Main in-process and share its singletons, so they rely on the assembly-wide setting
 * that runs tests one at a time. The last two tests start the real executable instead. Most tests
 * first accept the companion's connection, then send status frames made of 1S followed by
 * comma-separated name|version|status entries, and read back the request frames the companion
 * sends.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using static Companion.Tests.TestLauncher;

namespace Companion.Tests
{
    public class JobTests
    {
        /// <summary>
        /// Accepts the companion and reports one running program: mode 0.
        /// </summary>
        private static void runningApp(TestLauncher launcher, RunningCompanion companion)
        {
            // Waiting until Stop and Restart alone are enabled ensures the companion has processed
            // this frame before the caller clicks anything.
            launcher.accept();
            launcher.send(frame("1SApp|2.0|1"));
            RunningCompanion.waitFor(() => companion.actions() == "stop restart");
        }

        [Fact]
        public void StartReadsPortConnectsAndRequestsStatus()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (RunningCompanion companion = new RunningCompanion(launcher))
            {
                // The companion's first message is request code 3, which the stub launcher answers
                // with a status report and changes no program.
                Assert.Equal(frame("1R3"), launcher.accept());

                Assert.Equal("", companion.actions());
                Assert.True(companion.iconIs("ICON_NoConnection"));
            }
        }

        [Fact]
        public void StatusSplitAcrossReadsFillsMenuAndSetsMode()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (RunningCompanion companion = new RunningCompanion(launcher))
            {
                launcher.accept();
                // The frame is cut inside the name Svc and ends with an entry that has no pipes;
                // the test expects that entry to be dropped, leaving two programs.
                launcher.send("\u00021SApp|2.0|1,Sv");
                // The pause lets the companion read the first half on its own, so the test
                // exercises buffering until ETX arrives.
                System.Threading.Thread.Sleep(300);
                launcher.send("c|1.3|0,bad entry\u0003");

                RunningCompanion.waitFor(() => companion.programs().Length == 2);
                Assert.Equal(new[] { "App 2.0", "Svc 1.3" }, companion.programs());
                Assert.Same(companion.get<Bitmap>("IMAGE_Online"), companion.item("ProgramApp").Image);
                Assert.Same(companion.get<Bitmap>("IMAGE_Offline"), companion.item("ProgramSvc").Image);
                Assert.Equal("start", companion.actions());

                // Updated in place; a program in error gives mode 3.
                launcher.send(frame("1SApp|2.1|1,Svc|1.3|2"));
                RunningCompanion.waitFor(() => companion.actions() == "stop restart");
                // App keeps its menu item while its text changes from 2.0 to 2.1, and Svc's status
                // 2 maps to the error image.
                Assert.Equal(new[] { "App 2.1", "Svc 1.3" }, companion.programs());
                Assert.Same(companion.get<Bitmap>("IMAGE_Error"), companion.item("ProgramSvc").Image);
                Assert.True(companion.iconIs("ICON_Offline"));
            }
        }

        [Fact]
        public void ActionNeedsPasswordThenSendsRequest()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (RunningCompanion companion = new RunningCompanion(launcher))
            {
                runningApp(launcher, companion);

                companion.click("stopToolStripMenuItem");
                RunningCompanion.waitFor(() => companion.ui(() => companion.form.Visible));
                // A wrong password shows an Error box and leaves the prompt open; receive(1)
                // returning null shows that no request went out within a second.
                companion.confirm("wrong");
                Assert.Equal("Error", companion.closeMessageBox());
                Assert.True(companion.ui(() => companion.form.Visible));
                Assert.Null(launcher.receive(1));

                companion.confirm("un10ck");
                // The right password sends request code 0 and hides the prompt; the actions switch
                // to Start alone even though the test sends no new status.
                Assert.Equal(frame("1R0"), launcher.receive());
                RunningCompanion.waitFor(() => companion.ui(() => !companion.form.Visible));
                Assert.Equal("start", companion.actions());

                companion.click("startToolStripMenuItem");
                RunningCompanion.waitFor(() => companion.ui(() => companion.form.Visible));
                // ui takes a function with a result, so the lambda returns 0.
                companion.ui(() => { ((Button)companion.form.Controls["Cancel"]).PerformClick(); return 0; });
                Assert.False(companion.ui(() => companion.form.Visible));
            }
        }

        [Fact]
        public void ActionWithoutConnectionIsAborted()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (RunningCompanion companion = new RunningCompanion(launcher))
            {
                runningApp(launcher, companion);
                companion.click("restartToolStripMenuItem");
                RunningCompanion.waitFor(() => companion.ui(() => companion.form.Visible));

                // Dropping the connection while the prompt is open clears all actions, and
                // confirming afterwards ends in an Error box before the prompt hides.
                launcher.stop();
                RunningCompanion.waitFor(() => companion.actions() == "");
                companion.confirm("un10ck");
                Assert.Equal("Error", companion.closeMessageBox());
                RunningCompanion.waitFor(() => companion.ui(() => !companion.form.Visible));
            }
        }

        [Fact]
        public void LostConnectionClearsMenuAndReconnects()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (RunningCompanion companion = new RunningCompanion(launcher))
            {
                runningApp(launcher, companion);

                // After the loss, the companion reconnects to the same listener and repeats
                // request code 3, and a fresh status fills the menu again.
                launcher.closeConnection();
                RunningCompanion.waitFor(() => companion.programs().Length == 0);
                Assert.Equal("", companion.actions());
                Assert.True(companion.iconIs("ICON_NoConnection"));

                Assert.Equal(frame("1R3"), launcher.accept());
                launcher.send(frame("1SApp|2.0|1"));
                RunningCompanion.waitFor(() => companion.programs().Length == 1);
            }
        }

        [Fact]
        public void LeftClickOpensMenu()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (RunningCompanion companion = new RunningCompanion(launcher))
            {
                // The click handler is private, so it is fetched by reflection and called on the
                // UI thread with a null sender and a left-button event.
                MethodInfo handler = typeof(Form1).GetMethod("notifyIcon1_MouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
                companion.ui(() => handler.Invoke(companion.form, new object[] { null, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) }));

                ContextMenuStrip menu = companion.get<ContextMenuStrip>("contextMenuStrip1");
                RunningCompanion.waitFor(() => companion.ui(() => menu.Visible));
                companion.ui(() => { menu.Close(); return 0; });
            }
        }

        [Fact]
        public void ExitEndsProgramAndClosesConnection()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (RunningCompanion companion = new RunningCompanion(launcher))
            {
                launcher.accept();

                // After exit, the tray icon must be hidden, and receive returns "" because the
                // companion has closed its socket.
                Assert.True(companion.exit());
                Assert.False(companion.get<NotifyIcon>("notifyIcon1").Visible);
                Assert.Equal("", launcher.receive());
            }
        }

        [Fact]
        public void SecondInstanceDoesNotConnect()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (System.Diagnostics.Process first = launcher.startProcess())
            {
                // A separately started process gets 20 seconds to connect.
                Assert.Equal(frame("1R3"), launcher.accept(20));

                using (System.Diagnostics.Process second = launcher.startProcess())
                {
                    // The second instance makes no connection within five seconds yet keeps
                    // running, so both processes are killed explicitly, because disposing a
                    // Process does not end it.
                    Assert.Null(launcher.accept(5));
                    Assert.False(second.HasExited);  // it shows "Application is already running"
                    second.Kill();
                }
                first.Kill();
            }
        }

        [Fact]
        public void KillOptionEndsRunningInstance()
        {
            using (TestLauncher launcher = new TestLauncher())
            using (System.Diagnostics.Process running = launcher.startProcess())
            {
                Assert.Equal(frame("1R3"), launcher.accept(20));

                // Starting with -k must make the new process exit with code 0, and the running
                // instance must end within five seconds and close its connection.
                using (System.Diagnostics.Process killer = launcher.startProcess("-k"))
                {
                    Assert.True(killer.WaitForExit(20000));
                    Assert.Equal(0, killer.ExitCode);
                }
                Assert.True(running.WaitForExit(5000));
                Assert.Equal("", launcher.receive());
            }
        }
    }
}
