/*
 * Drives FormMain from tests on one background STA thread that runs a WinForms message loop. Run
 * queues each test body to that thread and rethrows any failure on the calling thread. While a
 * body pumps events through Pump or Until, a timer calls Scan. Scan answers message boxes with
 * Answer, records their text in Messages, and passes other dialogs to OnDialog. Open writes
 * config.txt and shows a new FormMain. Get, Set and Call reach private members by reflection, and
 * Server starts a local HTTP server that the default web proxy then points to. Messages, Answer,
 * OnDialog and the server are shared by all tests and cleared or replaced by each Open.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace VellaTro.Tests
{
    // Drives FormMain as a user would: opens it on a config.txt, answers its dialogs, pumps events.
    public static class Ui
    {
        /// <summary>
        /// These flags select instance members of any visibility. They are used for both the
        /// private fields and the protected On methods.
        /// </summary>
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Forms already answered, so that each dialog is handled only once across ticks.
        /// </summary>
        private static readonly HashSet<Form> Seen = new HashSet<Form>();
        /// <summary>
        /// Test bodies waiting for the UI thread. Loop takes them one at a time, so bodies never
        /// overlap.
        /// </summary>
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();
        /// <summary>
        /// Forms made by Open, hidden when the next one opens.
        /// </summary>
        private static readonly List<FormMain> Opened = new List<FormMain>();

        /// <summary>Texts of the message boxes shown so far.</summary>
        public static readonly List<string> Messages = new List<string>();

        /// <summary>The answer given to the next message boxes.</summary>
        public static DialogResult Answer = DialogResult.Yes;

        /// <summary>Called with each other dialog that opens (on its own thread).</summary>
        public static Action<Form> OnDialog;

        /// <summary>
        /// config.txt is written here, and it is also the current directory, so relative names such
        /// as data.config resolve beside the program.
        /// </summary>
        public static string AppDir => AppDomain.CurrentDomain.BaseDirectory;

        static Ui()
        {
            // The maker's server is not reached: a closed local port refuses at once.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            // Relative file names used by the app and the tests then resolve beside the program.
            Directory.SetCurrentDirectory(AppDir);
            var thread = new Thread(Loop) { IsBackground = true };
            // WinForms controls need an STA thread. Making it a background thread means it doesn't
            // keep the test process alive.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        // One UI thread for every test: it runs their bodies and answers dialogs in between.
        private static void Loop()
        {
            // A WinForms timer ticks on this thread whenever events are pumped, including inside a
            // running test body or a modal dialog's loop. This lets Scan answer dialogs while a
            // body is blocked on one.
            var watcher = new System.Windows.Forms.Timer { Interval = 30 };
            watcher.Tick += (s, e) => Scan();
            watcher.Start();
            while (true)
            {
                // The 10 ms wait keeps events flowing between test bodies.
                if (Work.TryTake(out Action work, 10))
                {
                    work();
                }
                Application.DoEvents();
            }
        }

        /// <summary>Runs a test body on the UI thread.</summary>
        public static void Run(Action body)
        {
            // The body runs on the UI thread. Its exception is captured there and rethrown here
            // with its original stack, so xUnit reports the real failure.
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Work.Add(() =>
                {
                    try
                    {
                        body();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                // The test thread blocks until the body has finished on the UI thread.
                done.Wait();
            }
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        private static void Scan()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // FormMain and the loading form are the app's own windows, not dialogs. A false
                // Seen.Add means the form was already handled.
                if (f is FormMain || f is loading_form || !Seen.Add(f))
                {
                    continue;
                }
                // Message boxes are recognised by type name, and their text comes from the private
                // msgbox_text field.
                if (f.GetType().Name == "MessageBoxForm")
                {
                    lock (Messages)
                    {
                        Messages.Add((string)f.GetType().GetField("msgbox_text", All).GetValue(f));
                    }
                    // Answer is copied now, so a change before the posted action runs does not
                    // affect this box. Setting DialogResult on a modal form closes it.
                    DialogResult answer = Answer;
                    f.BeginInvoke(new Action(() => f.DialogResult = answer));
                }
                else
                {
                    // A dialog the test does not handle is noted and closed.
                    Action<Form> handler = OnDialog ?? (d => { Messages.Add(d.GetType().Name); d.Close(); });
                    // The handler is taken now, for the same reason as the answer above.
                    f.BeginInvoke(new Action(() => handler(f)));
                }
            }
        }

        public static void Reset()
        {
            lock (Messages)
            {
                Messages.Clear();
            }
            Answer = DialogResult.Yes;
            OnDialog = null;
        }

        /// <summary>
        /// Matches a substring against every message recorded since the last Reset.
        /// </summary>
        public static bool Said(string part)
        {
            lock (Messages)
            {
                return Messages.Any(m => m.Contains(part));
            }
        }

        /// <summary>Writes config.txt beside the program and opens its main window.</summary>
        public static FormMain Open(params string[] configLines)
        {
            // Earlier forms are hidden so they don't cover the new one, since Shot copies from the
            // screen.
            foreach (FormMain old in Opened)
            {
                old.Hide();
            }
            Reset();
            // A server started by Server for this Open is kept. A server left over from an earlier
            // Open is killed and the proxy reset to the closed port, so each server serves exactly
            // one Open.
            if (server != null && !serverFresh)
            {
                server.Kill();
                server = null;
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
            }
            serverFresh = false;
            File.WriteAllLines(Path.Combine(AppDir, "config.txt"), configLines);
            var form = new FormMain();
            Opened.Add(form);
            form.Show();
            // Gives the form time to load the shelf before the test looks at it.
            Pump(300);
            return form;
        }

        public static void Pump(int ms)
        {
            // Processes events for the given time, sleeping 5 ms between passes.
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Polls the condition while pumping events and fails with "timed out" after ms, 10 seconds
        /// by default. The extra 50 ms afterwards lets follow-on events settle.
        /// </summary>
        public static void Until(Func<bool> done, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(5);
            }
            Pump(50);
        }

        /// <summary>What the screen shows of a control's client area.</summary>
        public static Bitmap Shot(Control c)
        {
            // Painting is given time to finish first. The pixels are copied from the screen, so
            // the control must be shown and uncovered.
            Pump(200);
            var shot = new Bitmap(c.ClientSize.Width, c.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(shot))
            {
                g.CopyFromScreen(c.PointToScreen(Point.Empty), Point.Empty, shot.Size);
            }
            return shot;
        }

        public static T Get<T>(object o, string name)
        {
            // Walks up the base types so that private members declared on a base class are found.
            // At each level a field is tried before a property; if neither exists at any level,
            // MissingMemberException is thrown.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All);
                if (f != null)
                {
                    return (T)f.GetValue(o);
                }
                PropertyInfo p = t.GetProperty(name, All);
                if (p != null)
                {
                    return (T)p.GetValue(o);
                }
            }
            throw new MissingMemberException(name);
        }

        public static void Set(object o, string name, object value)
        {
            // The field must be declared on the object's own runtime type.
            o.GetType().GetField(name, All).SetValue(o, value);
        }

        public static string Repo
        {
            get
            {
                string dir = AppDir;
                // Climbs from AppDir to the first directory holding stubs. TrimEnd is needed
                // because Path.GetDirectoryName of a path ending in a slash returns that same
                // directory.
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd('/'));
                }
                return dir;
            }
        }

        private static Process server;
        private static bool serverFresh;

        /// <summary>Starts the stand-in of the maker's server on these files, as the proxy of the next Open.</summary>
        public static void Server(params string[] pathsAndContents)
        {
            string root = Books.NewDir();
            // The arguments are path and content pairs, written under a new root directory.
            for (int i = 0; i < pathsAndContents.Length; i += 2)
            {
                string file = Path.Combine(root, pathsAndContents[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, pathsAndContents[i + 1]);
            }
            // Binding to port 0 yields a free port. The listener is stopped so the server can take
            // that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server = Process.Start(new ProcessStartInfo("python3", $"{Repo}/stubs/server/books_server.py {root} {port}") { UseShellExecute = false, RedirectStandardError = true });
            Process started = server;
            // The process is killed when the test domain unloads.
            AppDomain.CurrentDomain.DomainUnload += (s, e) => started.Kill();
            // Waits until the server accepts connections before any request is routed to it.
            Until(() =>
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
            // Every request through the default proxy now reaches this server, whatever host it
            // names.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            serverFresh = true;
        }

        public static object Call(object o, string name, params object[] args)
        {
            try
            {
                // Invokes instance methods of any visibility, such as the protected OnMouseMove of
                // a control.
                return o.GetType().GetMethod(name, All).Invoke(o, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the method's own exception with its stack rather than the reflection
                // wrapper.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>Clicks a handler-wired control or tool strip item as the user would.</summary>
        public static void Click(object control)
        {
            // Anything that is not a tool strip item must be a Button. The short pump afterwards
            // lets the click's handlers run.
            if (control is ToolStripItem item)
            {
                item.PerformClick();
            }
            else
            {
                ((Button)control).PerformClick();
            }
            Pump(50);
        }

        /// <summary>Presses a row of a FastList with the mouse (clicks = 2 for a double click).</summary>
        public static void ClickRow(Control list, int row, int clicks = 1, int x = 30)
        {
            // The code assumes 22-pixel rows and aims 5 pixels into the row: for example, row 2
            // gives y 49. The press is sent as down, then click or double click, then up.
            var e = new MouseEventArgs(MouseButtons.Left, clicks, x, row * 22 + 5, 0);
            Call(list, "OnMouseDown", e);
            Call(list, clicks == 2 ? "OnMouseDoubleClick" : "OnMouseClick", e);
            Call(list, "OnMouseUp", e);
            Pump(50);
        }

        /// <summary>Presses a card's read button and waits until the saved chapter has loaded.</summary>
        public static void Read(FormMain form, int card = 0)
        {
            Click(Cards(form)[card].readButton);
            // Waits until chapter binding has finished and the saved chapter is shown.
            Until(() => !Get<bool>(form, "isBindingChapters") && Idle(form));
        }

        /// <summary>The reader has nothing loading and shows the chapter content.</summary>
        public static bool Idle(FormMain form)
        {
            // The loading form must be hidden and the view panel must hold at least one control.
            return !Get<loading_form>(form, "loadingForm").Visible && Get<Control>(form, "viewPanel").Controls.Count > 0;
        }

        public static List<string> Strings(FormMain form, string name) => Get<List<string>>(form, name);

        public static List<BookCard> Cards(FormMain form)
        {
            // Cards are returned in the panel's control order.
            return Get<Control>(form, "shelfPanel").Controls.OfType<BookCard>().ToList();
        }
    }
}
