using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The program's classes are singletons: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Companion.Tests
{
    /// <summary>
    /// Plays the launcher: a listener on 127.0.0.1, and a folder whose Companion.ini points the
    /// companion at it.
    /// </summary>
    class TestLauncher : IDisposable
    {
        public static string frame(string text)
        {
            return "\u0002" + text + "\u0003";
        }

        public readonly string folder = Path.Combine(Path.GetTempPath(), "companion-" + Guid.NewGuid());
        private TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        private Socket companion;

        public TestLauncher()
        {
            listener.Start();
            Directory.CreateDirectory(folder);
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            File.WriteAllText(Path.Combine(folder, "Companion.ini"), "PORT=' " + port + " '\r\n");
        }

        /// <summary>
        /// Accepts the companion's connection and returns what it sends first, or null when
        /// nothing connects in time.
        /// </summary>
        public string accept(int seconds = 10)
        {
            if (!listener.Server.Poll(seconds * 1000000, SelectMode.SelectRead))
                return null;

            companion = listener.AcceptSocket();
            return receive();
        }

        /// <summary>
        /// What the companion sends next: "" when it closes the connection, null when it sends
        /// nothing in time.
        /// </summary>
        public string receive(int seconds = 10)
        {
            if (!companion.Poll(seconds * 1000000, SelectMode.SelectRead))
                return null;

            byte[] buffer = new byte[256];
            return Encoding.ASCII.GetString(buffer, 0, companion.Receive(buffer));
        }

        public void send(string text)
        {
            companion.Send(Encoding.ASCII.GetBytes(text));
        }

        public void closeConnection()
        {
            companion.Close();
        }

        /// <summary>
        /// Closes the connection and listens no more, so the companion stays disconnected.
        /// </summary>
        public void stop()
        {
            companion.Close();
            listener.Stop();
        }

        /// <summary>
        /// Starts the program as the README does, "./Companion Companion.exe", in this folder.
        /// </summary>
        public Process startProcess(string args = "")
        {
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(bin, "Companion"), "\"" + Path.Combine(bin, "Companion.exe") + "\" " + args);
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            return Process.Start(info);
        }

        public void Dispose()
        {
            if (companion != null)
                companion.Close();
            listener.Stop();
        }
    }

    /// <summary>
    /// Runs Program.Main on a thread of its own, in the launcher's folder, and reaches the form it
    /// shows through the UI thread.
    /// </summary>
    class RunningCompanion : IDisposable
    {
        public Form1 form;
        private Thread main;

        public RunningCompanion(TestLauncher launcher)
        {
            Form1 before = Manager.Instance.getUI();
            Directory.SetCurrentDirectory(launcher.folder);

            main = new Thread(() => typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }));
            main.SetApartmentState(ApartmentState.STA);
            main.Start();

            waitFor(() => (form = Manager.Instance.getUI()) != before && form.IsHandleCreated);
            // Shown by Application.Run (so loaded), then hidden again.
            waitFor(() => ui(() => Application.OpenForms.Cast<Form>().Contains(form) && !form.Visible));
        }

        public static void waitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);

            Assert.True(condition());
        }

        public T ui<T>(Func<T> f)
        {
            // Mono recreates the form's handle when the prompt is shown or hidden.
            waitFor(() => form.IsHandleCreated);
            return (T)form.Invoke(f);
        }

        public T get<T>(string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        public ToolStripItem item(string name)
        {
            return get<ContextMenuStrip>("contextMenuStrip1").Items[name];
        }

        public void click(string name)
        {
            ui(() => form.BeginInvoke(new MethodInvoker(() => ((ToolStripMenuItem)item(name)).PerformClick())));
        }

        /// <summary>
        /// The program entries of the tray menu, as "name version".
        /// </summary>
        public string[] programs()
        {
            return ui(() => get<ContextMenuStrip>("contextMenuStrip1").Items.OfType<ToolStripMenuItem>()
                .Where(i => i.Name.StartsWith("Program")).Select(i => i.Text).ToArray());
        }

        /// <summary>
        /// Which of Start, Stop and Restart are enabled, e.g. "stop restart".
        /// </summary>
        public string actions()
        {
            return ui(() => string.Join(" ", new[] { "start", "stop", "restart" }.Where(a => item(a + "ToolStripMenuItem").Enabled)));
        }

        public bool iconIs(string icon)
        {
            return get<NotifyIcon>("notifyIcon1").Icon == get<System.Drawing.Icon>(icon);
        }

        /// <summary>
        /// Enters the password in the prompt and clicks OK.
        /// </summary>
        public void confirm(string password)
        {
            ui(() => form.BeginInvoke(new MethodInvoker(() =>
            {
                form.Controls["PasswordTextBox"].Text = password;
                ((Button)form.Controls["OK"]).PerformClick();
            })));
        }

        /// <summary>
        /// Waits for a message box over the form, closes it and returns its caption.
        /// </summary>
        public string closeMessageBox()
        {
            Form box = null;
            waitFor(() => (box = ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form && f.Visible))) != null);
            return ui(() => { string caption = box.Text; box.Close(); return caption; });
        }

        /// <summary>
        /// Clicks Exit and returns whether Main then ended.
        /// </summary>
        public bool exit()
        {
            click("exitToolStripMenuItem");
            return main.Join(10000);
        }

        public void Dispose()
        {
            if (main.IsAlive)
                exit();
        }
    }
}
