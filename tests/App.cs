using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.bratanix.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<App> { }

    /// <summary>
    /// Starts the program as Program.Main does, on a UI thread of its own, beside the I/O unit
    /// stand-in (on TestPort) and a pty pair for the sign, and answers every message box, keeping
    /// its text. The program's own registry key and database folder are removed first.
    /// </summary>
    public class App : IDisposable
    {
        public const int TestPort = 42379;
        public const string SignPort = "/tmp/ipark2-test-sign0";
        const string SignEnd = "/tmp/ipark2-test-sign1";
        public static readonly string OutDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BrataNix", "Park Count");

        public iPark2Form Form;
        public readonly List<string> Messages = new List<string>();
        readonly List<string> unitLines = new List<string>();
        readonly StringBuilder sign = new StringBuilder();
        readonly Process unit, socat;

        public App()
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BrataNix");
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree("Software\\BrataNix", false);
            Configure();
            // A killed socat leaves its links behind.
            File.Delete(SignPort);
            File.Delete(SignEnd);
            socat = Start("socat", string.Format("pty,raw,echo=0,link={0} pty,raw,echo=0,link={1}", SignPort, SignEnd));
            WaitFor(() => File.Exists(SignEnd));
            new Thread(ReadSign) { IsBackground = true }.Start();
            string dir = Path.GetDirectoryName(typeof(App).Assembly.Location);
            unit = Start("mono", string.Format("\"{0}\" {1} pw", Path.Combine(dir, "WebIOUnit.exe"), TestPort));
            unit.OutputDataReceived += (s, e) => { lock (unitLines) unitLines.Add(e.Data); };
            unit.BeginOutputReadLine();

            ManualResetEvent created = new ManualResetEvent(false);
            Thread ui = new Thread(() => {
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 };
                answer.Tick += delegate { AnswerMessageBoxes(); };
                answer.Start();
                Form = new iPark2Form();
                created.Set();
                Application.Run(Form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!created.WaitOne(30000)) throw new TimeoutException("The main window was not made (is DISPLAY set?)");
            // Application_Idle ends by sizing the window for the nine panels.
            WaitFor(() => Area(9) != null && Area(9).Control != null && Form.ClientSize.Width == 2 * Area(1).Control.Width, 30000);
        }

        /// <summary>
        /// Area 1 maps input 2 to an entrance gate (group 1) and input 3 to an exit gate (group 2)
        /// and shows on sign 3.
        /// </summary>
        static void Configure()
        {
            for (int i = 0; i < iPark2Form.WEBIO_COUNT; i++) {
                WebIOParams w = new WebIOParams(i, "iPark2\\" + i);
                w.Port = TestPort;
                w.Password = "pw";
                w.RelayTimeout = 300;
                // Each area on an address of its own, so that only area 1 reads the stand-in.
                w.IPText = "127.0.0." + (i + 1);
                if (i == 0) {
                    w.Capacity = 50;
                    w.ScreenID = 3;
                    w.Gates[0].Name = "Είσοδος";
                    w.Gates[0].Entrance = true;
                    w.Gates[0].Group = 1;
                    w.Gates[1].Name = "Έξοδος";
                    w.Gates[1].Group = 2;
                    w.In2Out[2] = 1;
                    w.In2Out[3] = 2;
                }
                w.Save();
            }
            GlobalParams g = new GlobalParams("iPark2");
            g.SerialPort = SignPort;
            g.Accumulators = new Dictionary<int, List<WebIOParams>>();
            g.Save();
        }

        static Process Start(string file, string args)
        {
            ProcessStartInfo si = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            return Process.Start(si);
        }

        void AnswerMessageBoxes()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) {
                if (f.GetType().Name != "MessageBoxForm" || !f.Visible) continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                lock (Messages) Messages.Add(text == null ? f.Text : (string)text.GetValue(f));
                f.Close();
            }
        }

        void ReadSign()
        {
            using (FileStream fs = new FileStream(SignEnd, FileMode.Open, FileAccess.Read)) {
                int b;
                while ((b = fs.ReadByte()) >= 0)
                    lock (sign) sign.Append((char)b);
            }
        }

        /// <summary>What the sign received since the last call.</summary>
        public string TakeSign()
        {
            lock (sign) {
                string s = sign.ToString();
                sign.Clear();
                return s;
            }
        }

        /// <summary>The output states the unit stand-in printed since the last call.</summary>
        public List<string> TakeOutputs()
        {
            lock (unitLines) {
                List<string> l = unitLines.Where(x => x != null && x.StartsWith("output ")).Select(x => x.Substring(7)).ToList();
                unitLines.Clear();
                return l;
            }
        }

        public void UnitInput(string line)
        {
            unit.StandardInput.WriteLine(line);
            unit.StandardInput.Flush();
        }

        /// <summary>
        /// Writes a LOG row through the program's own InsertLogRecord, on the UI thread.
        /// </summary>
        public void Log(DateTime time, int area, int evtype, int qua, int balance, int gatecnt = 1)
        {
            OnUI(() => {
                SQLiteCommand cmd = Field<MainCommands>(Form, "Sql").InsertLogRecord;
                SQLiteParameterCollection prm = cmd.Parameters;
                prm["LOGDATETIME"].Value = time;
                prm["AREAID"].Value = area;
                prm["SENSORID"].Value = 1;
                prm["GATEIDX"].Value = 1;
                prm["GATECNT"].Value = gatecnt;
                prm["EVTYPE"].Value = evtype;
                prm["EVQUA"].Value = qua;
                prm["BALANCE"].Value = balance;
                prm["COMMENT"].Value = DBNull.Value;
                cmd.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Reads the database on the UI thread; the parameters are named p0, p1, ...
        /// </summary>
        public DataTable Query(string sql, params object[] values)
        {
            return OnUI(() => {
                DataTable tbl = new DataTable();
                using (SQLiteCommand cmd = new SQLiteCommand(sql, iFunc.DB)) {
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.Add(new SQLiteParameter("p" + i, values[i]));
                    new SQLiteDataAdapter(cmd).Fill(tbl);
                }
                return tbl;
            });
        }

        public static WebIOParams Area(int displayindex)
        {
            return WebIOParams.GetByDisplayIndex(displayindex);
        }

        public void OnUI(Action a)
        {
            Form.Invoke(a);
        }

        public T OnUI<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        public static void WaitFor(Func<bool> condition, int ms = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition()) {
                if (sw.ElapsedMilliseconds > ms) throw new TimeoutException();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Clicks a menu item of the main window as a user would and returns the dialog it opens.
        /// </summary>
        public T OpenDialog<T>(string menuitem) where T : Form
        {
            return OpenDialog<T>(Field<ToolStripItem>(Form, menuitem));
        }

        public T OpenDialog<T>(ToolStripItem item) where T : Form
        {
            Form.BeginInvoke(new Action(item.PerformClick));
            T dlg = null;
            WaitFor(() => (dlg = OnUI(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null);
            return dlg;
        }

        /// <summary>
        /// Runs report n from its menu item, answers its dialog with fill and OK, and returns the
        /// XML it wrote.
        /// </summary>
        public XDocument Report<T>(int n, string menuitem, Action<T> fill) where T : Form
        {
            string file = Path.Combine(OutDir, string.Format("report{0}.xml", n));
            if (File.Exists(file)) File.Delete(file);
            T dlg = OpenDialog<T>(menuitem);
            string caption = OnUI(() => dlg.Text);
            OnUI(() => {
                fill(dlg);
                Field<Button>(dlg, "button1").PerformClick();
            });
            WaitFor(() => OnUI(() => !dlg.Visible) && File.Exists(file));
            OnUI(() => {
                foreach (WebBrowserForm f in Application.OpenForms.OfType<WebBrowserForm>().ToArray()) f.Close();
            });
            // The dialog's caption is the menu path, e.g. "Αναφορές - Επισκεψιμότητα - Διάγραμμα".
            Assert.StartsWith("Αναφορές - ", caption);
            return XDocument.Load(file);
        }

        public void Dispose()
        {
            try {
                OnUI(() => Form.Close());
            } finally {
                foreach (Process p in new[] { unit, socat })
                    if (!p.HasExited) p.Kill();
            }
        }
    }
}
