/*
 * Counts entrances and exits for nine configured device entries ("areas"), logs every counted
 * event to a SQLite table, and builds XML reports from that log. The constructor prepares the
 * database and the output folder. Setup of devices, panels, worker threads and the serial port is
 * deferred to the first Application.Idle. One input thread per entry polls its device over UDP.
 * Process turns the reply's hex digits into input states and raises InputStateChanged on that
 * thread; the handler updates the counter and writes a row through UpdateDB. Report menu items
 * lead to one of the ReportN methods, which query the log, write reportN.xml into OutDir,
 * optionally post-process it, and either show it or export it. Worker threads and the UI share
 * wprm, OutputMasks, AbortThreads and the InsertLogRecord command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace com.bratanix
{
	/// <summary>
	/// Main window. It owns the device entries, their polling threads and every report builder, and
	/// is the single subscriber to its own InputStateChanged event.
	/// </summary>
	public class iPark2Form : Form
	{
		/// <summary>
		/// Used as the license name for CheckLicense, as the prefix of each entry's settings key
		/// ("iPark2\0" to "iPark2\8"), as the GlobalParams name and as the window title.
		/// </summary>
		private const string STR_iPark2 = "iPark2";
		/// <summary>
		/// Sizes wprm, threads and the per-area arrays in the reports; area ids in the log and in
		/// the reports are entry index + 1, so they run from 1 to 9.
		/// </summary>
		public const int WEBIO_COUNT = 9;

		/// <summary>
		/// Kept so Application_Idle can unsubscribe itself on its first call, which makes the
		/// one-time setup run exactly once.
		/// </summary>
		private readonly EventHandler onidle;
		private GlobalParams gprm;
		/// <summary>
		/// One callback shared by every UDP receive, input and output alike; it only stores the
		/// reply text in the UdpState passed with it.
		/// </summary>
		private readonly AsyncCallback ac;
		/// <summary>
		/// Prepared commands shared by the UI thread and the polling threads; commands whose
		/// parameters are set from several threads are locked on the command object.
		/// </summary>
		private readonly MainCommands Sql;
		/// <summary>
		/// Set by CheckLicense in Application_Idle. When false, the demo message box is shown at
		/// once and then on every timer tick.
		/// </summary>
		private bool LicenseOK;
		private int LicenseError;
		/// <summary>
		/// Created on first cross-thread call and reused afterwards.
		/// </summary>
		private ShowMessageDelegate smd;
		/// <summary>
		/// Folder under common application data that receives every reportN.xml. On first creation
		/// it also receives the report*.xslt and helper*.js files those XML files refer to.
		/// </summary>
		private readonly string OutDir;
		private AboutBox1 abfrm;
		/// <summary>
		/// True while the demo message box is open, so a later tick does not open a second one.
		/// </summary>
		private bool in_timer;

		private MenuStrip menuStrip1;
		private ToolStripMenuItem αρχείοToolStripMenuItem;
		private ToolStripMenuItem παράμετροιToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem έξοδοςToolStripMenuItem;
		private Panel panel1;
		private ToolStripMenuItem GeneralParamsToolStripMenuItem;
		private ToolStripMenuItem αναφορέςToolStripMenuItem;
		private ToolStripMenuItem είσοδοιΟχημάτωνToolStripMenuItem;
		private ToolStripMenuItem ωριαίαΚατανομήToolStripMenuItem;
		private ToolStripMenuItem βοήθειαToolStripMenuItem;
		private ToolStripMenuItem simple1ToolStripMenuItem;
		private ToolStripMenuItem diagram1ToolStripMenuItem;
		private ToolStripMenuItem διάγραμμαΠίταToolStripMenuItem;
		private ToolStripMenuItem απλήΜορφήToolStripMenuItem;
		private ToolStripMenuItem διάγραμμαToolStripMenuItem;
		private ToolStripMenuItem θέματαToolStripMenuItem;
		private ToolStripMenuItem περίToolStripMenuItem;
		private ToolStripMenuItem εξαγωγήXMLToolStripMenuItem;
		private ToolStripMenuItem εξαγωγήXMLToolStripMenuItem1;
		private SaveFileDialog sfd;
		private System.Windows.Forms.Timer timer1;
		private ToolStripMenuItem ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem;
		private ToolStripMenuItem διάγραμμαToolStripMenuItem1;
		private ToolStripMenuItem εξαγωγήXMLToolStripMenuItem2;
		private ToolStripMenuItem αργίεςToolStripMenuItem;
		private ToolStripMenuItem επισκεψιμότηταToolStripMenuItem;
		private ToolStripMenuItem διάγραμμαToolStripMenuItem2;
		private ToolStripMenuItem εξαγωγήXMLToolStripMenuItem3;
		private ToolStripMenuItem σύγκρισηΗμερώνToolStripMenuItem;
		private ToolStripMenuItem διάγραμμαToolStripMenuItem3;
		private ToolStripMenuItem εξαγωγήXMLToolStripMenuItem4;
		private ToolStripMenuItem σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem;
		private ToolStripMenuItem διάγραμμαToolStripMenuItem4;
		private ToolStripMenuItem εξαγωγήXMLToolStripMenuItem5;
		private ToolStripMenuItem σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem;
		private ToolStripMenuItem διάγραμμαToolStripMenuItem5;
		private ToolStripMenuItem εξαγωγήXMLToolStripMenuItem6;

		/// <summary>
		/// Each report dialog is created on first use and then reused, so the same instance and its
		/// state serve later runs of that report.
		/// </summary>
		private ReportForm1 rfrm1;
		private ReportForm2 rfrm2;
		private ReportForm3 rfrm3;
		private ReportForm4 rfrm4;
		private ReportForm5 rfrm5;
		private ReportForm6 rfrm6;
		private ReportForm7 rfrm7;

		/// <summary>
		/// Polled by every worker loop at the top of each cycle; set only in FormClosing, after
		/// which the loops end and are joined.
		/// </summary>
		public bool AbortThreads = false;
		/// <summary>
		/// One entry per device slot, loaded from its own settings key; index i matches threads[i]
		/// and area id i + 1.
		/// </summary>
		private readonly WebIOParams[] wprm = new WebIOParams[WEBIO_COUNT];
		/// <summary>
		/// Input polling threads, one per entry and in the same order as wprm; started in
		/// Application_Idle after counters are displayed.
		/// </summary>
		private readonly List<Thread> threads = new List<Thread>();
		/// <summary>
		/// Output threads, created only for the first entry found with each distinct IP address.
		/// </summary>
		private readonly List<ThrPrm> othreads = new List<ThrPrm>();
		/// <summary>
		/// Output bit masks keyed by device IP address as a long. Keys are added in
		/// Application_Idle, the dictionary is handed to each entry through SetOutputMasks, and
		/// DoOutputWork reads it under a lock on the dictionary itself.
		/// </summary>
		private readonly Dictionary<long, ushort> OutputMasks = new Dictionary<long, ushort>();
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Step used by the day-by-day report loops.
		/// </summary>
		private TimeSpan OneDay = new TimeSpan(1, 0, 0, 0);
		/// <summary>
		/// Cached holiday rows for IsHoliday; set back to null after the holiday dialog closes so
		/// the next check reloads them.
		/// </summary>
		private DataTable holidaytbl = null;

		/// <summary>
		/// Raised synchronously from Process, so handlers run on the polling thread that parsed the
		/// reply, not on the UI thread.
		/// </summary>
		public event EventHandler<InputStateChangedEventArgs> InputStateChanged;

		/// <summary>
		/// Only files and the database are touched here: the database folder and schema come first,
		/// because MainCommands is built on iFunc.DB. Device setup waits for Application_Idle,
		/// which fires once the message loop is running.
		/// </summary>
		public iPark2Form()
		{
			InitializeComponent();
			iFunc.SetMainForm(this);
			string dbpath = iFunc.DBPath;
			if (!Directory.Exists(dbpath)) Directory.CreateDirectory(dbpath);
			iFunc.SetDBName("iPark2.db3");
			iFunc.InitDB();
			Sql = new MainCommands(this, iFunc.DB);
			iFunc.SetMainCommands(Sql);
			// Resolved independently of SetupJscript, which builds the same folder path on its
			// own.
			OutDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BrataNix\\Park Count");
			// Template files are copied only when the folder is new; if the folder already exists,
			// newer templates next to the executable are not copied over.
			if (!Directory.Exists(OutDir)) {
				Directory.CreateDirectory(OutDir);
				DirectoryInfo appdir = new DirectoryInfo(iFunc.AppPath);
				foreach (FileInfo fi in appdir.GetFiles("report*.xslt"))
					File.Copy(fi.FullName, Path.Combine(OutDir, fi.Name));
				foreach (FileInfo fi in appdir.GetFiles("helper*.js"))
					File.Copy(fi.FullName, Path.Combine(OutDir, fi.Name));
			}
			// Runs before the idle handler is attached, and it can block the constructor while the
			// copied program runs.
			SetupJscript();
			ac = new AsyncCallback(ReceiveFromUDP);
			onidle = new EventHandler(Application_Idle);
			// Removed again on the first idle call; see Application_Idle.
			Application.Idle += onidle;
			InputStateChanged += new EventHandler<InputStateChangedEventArgs>(iPark2Form_InputStateChanged);
		}

		/// <summary>
		/// Copies script.exe from the executable's folder into the shared output folder and runs it
		/// there with that folder as the working directory. It waits for the process to exit.
		/// Because it returns at once when the target file already exists, the program runs only on
		/// the start that copies it. Every failure shows a message box and stops the remaining
		/// steps.
		/// </summary>
		private void SetupJscript()
		{
			string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BrataNix\\Park Count");
			string target = Path.Combine(dir, "script.exe");
			if (File.Exists(target)) return;
			string source = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "script.exe");
			if (!File.Exists(source)) {
				MessageBox.Show(this, "Could not find file 'script.exe'!", Properties.Resources.Attention);
				return;
			}
			if (!Directory.Exists(dir)) {
				try {
					Directory.CreateDirectory(dir);
				} catch (Exception ex) {
					MessageBox.Show(this, string.Format("Failed to create folder {0}, error: {1}", dir, ex.Message), Properties.Resources.Attention);
					return;
				}
			}
			try {
				// Overwrite is off. A file appearing between the Exists check and the copy makes
				// the copy throw, which ends in the message below.
				File.Copy(source, target, false);
			} catch {
				MessageBox.Show(this, string.Format("Could not copy {0} to {1}", source, target), Properties.Resources.Attention);
				return;
			}
			System.Diagnostics.Process proc = new System.Diagnostics.Process();
			try {
				proc.StartInfo.WorkingDirectory = dir;
				proc.StartInfo.FileName = target;
				proc.Start();
				// Blocks the calling UI thread until the started process ends.
				proc.WaitForExit();
			} catch (Exception ex) {
				MessageBox.Show(this, string.Format("Failed to start script.exe, error: {0}", ex.Message), Properties.Resources.Attention);
			}
		}

		/// <summary>
		/// Usable from any thread. Off the UI thread it goes through Invoke, which waits until the
		/// UI thread has run it, so a polling thread stays blocked until the message box is closed.
		/// </summary>
		private void ShowMessage(string s)
		{
			if (InvokeRequired) {
				if (smd == null) smd = new ShowMessageDelegate(ShowMessage);
				Invoke(smd, new object[] { s });
			} else MessageBox.Show(this, s, Properties.Resources.Attention);
		}

		/// <summary>
		/// Runs on a polling thread for each input whose state differs between the last two
		/// replies. In2Out maps the input to a gate index; zero or less means the input drives no
		/// gate. The panel shows both edges, but only the rising edge (State true) counts. Example:
		/// an input mapped to an exit gate going from off to on lowers Counter by 1 and logs
		/// SENSORID = input + 1, EVTYPE 1, EVQUA 1.
		/// </summary>
		private void iPark2Form_InputStateChanged(object sender, InputStateChangedEventArgs e)
		{
			int gateidx = e.WebIOParams.In2Out[e.InputIndex];
			if (gateidx <= 0) return;
			e.WebIOParams.Control.SetState(e.NewState.State);
			if (!e.NewState.State) return;
			foreach (WebIOParams.Gate g in e.WebIOParams.Gates) {
				if (g.Index != gateidx) continue;
				// Counter is updated before UpdateDB so the BALANCE column stores the value after
				// this event.
				e.WebIOParams.Counter += g.Entrance ? 1 : -1;
				UpdateDB(e.InputIndex + 1, g, g.Entrance, 1, e.WebIOParams);
				// Only gates in groups 1 to 4 have their panel opened; this is the same range that
				// Application_Idle sends through PressLock.
				if (g.Group > 0 && g.Group <= 4) {
					foreach (GatePanel gp in e.WebIOParams.Control.Gates)
						if (gp.Gate == g) gp.Open();
				}
				// Only the first gate with a matching index is handled.
				break;
			}
		}

		/// <summary>
		/// Writes one event row. Called from the input handler and, through UpdateDBFuncVar, from
		/// each WebIOPanel. A null gate is stored as GATEIDX 0 with GATECNT 1. Otherwise GATECNT is
		/// 1 only for countable gates, and the hourly reports add EVQUA only from rows whose
		/// GATECNT is not 0. EVTYPE 0 or 1 is the same index the reports use for their in and out
		/// slots.
		/// </summary>
		private void UpdateDB(int iidx, WebIOParams.Gate g, bool entrance, int qua, WebIOParams wprm)
		{
			SQLiteCommand cmd = Sql.InsertLogRecord;
			SQLiteParameterCollection prm = cmd.Parameters;
			// The polling threads and the UI thread share this command, so its parameters are
			// set and run under its lock.
			lock (cmd) {
				prm["LOGDATETIME"].Value = DateTime.Now;
				prm["AREAID"].Value = wprm.DisplayIndex;
				prm["SENSORID"].Value = iidx;
				prm["GATEIDX"].Value = g == null ? 0 : g.Index;
				prm["GATECNT"].Value = g == null ? 1 : (g.Countable ? 1 : 0);
				prm["EVTYPE"].Value = entrance ? 0 : 1;
				prm["EVQUA"].Value = qua;
				prm["BALANCE"].Value = wprm.Counter;
				prm["COMMENT"].Value = DBNull.Value;
				// A row count of zero is turned into an exception that the empty catch swallows
				// along with real SQL errors, so a failed insert leaves no trace.
				try {
					if (cmd.ExecuteNonQuery() <= 0) throw new Exception();
				} catch {
				}
			}
		}

		/// <summary>
		/// Tag holds the WebIOParams set for this menu item in Application_Idle; the same dialog
		/// also edits the general parameters.
		/// </summary>
		private void Params_Click(object sender, EventArgs e)
		{
			ToolStripItem item = sender as ToolStripItem;
			ParamsBase prm = item.Tag as ParamsBase;
			ParamForm.Show(ref prm);
		}

		/// <summary>
		/// One-time startup, run on the first idle after the window is shown. It checks the
		/// license, builds every entry with its menu item, panel and threads, loads the global
		/// parameters, opens the serial port and starts the workers. Threads start only after
		/// everything they read has been loaded.
		/// </summary>
		private void Application_Idle(object sender, EventArgs e)
		{
			// Unsubscribing first means later idle events, including those raised by the DoEvents
			// calls below, do not re-enter this method.
			Application.Idle -= onidle;
			int top = 0;
			EventHandler paramsclick = new EventHandler(Params_Click);
			LicenseOK = NativeMethods.CheckLicense(ref LicenseError, STR_iPark2);
			if (!LicenseOK) {
				ShowMessage(Properties.Resources.LicenseError);
				// Shows the demo message immediately; the timer, set to 300000 ms in
				// InitializeComponent, repeats it every five minutes.
				timer1_Tick(timer1, EventArgs.Empty);
				timer1.Enabled = true;
			}
			// Runs the same command each hourly report runs after it finishes, before any new rows
			// are written this session.
			ClearAutoRecords();
			for (int i = 0; i < WEBIO_COUNT; i++) {
				wprm[i] = new WebIOParams(i, string.Format("{0}\\{1}", STR_iPark2, i));
				wprm[i].Load();
				wprm[i].SetOutputMasks(OutputMasks);
				ToolStripItem item = παράμετροιToolStripMenuItem.DropDownItems.Add(wprm[i].RoomName);
				item.Tag = wprm[i];
				item.Click += paramsclick;
				// Panels go two per row: even entries at left 0, odd entries to the right of the
				// previous panel. Index 0 is at (0,0), 1 at (w,0), 2 at (0,h), and index 8 sits
				// alone on the fifth row. This reads wprm[i - 1].Control, so the previous entry's
				// panel must already be set up.
				DisplayWebIO(wprm[i], i % 2 == 0 ? 0 : wprm[i - 1].Control.Width, top);
				if (i % 2 == 1) top += wprm[i].Control.Height;
				threads.Add(new Thread(new ParameterizedThreadStart(DoInputWork)));
				// Entries sharing a device address share one output thread and one mask; only the
				// first entry with an address creates them.
				long addr = wprm[i].IP.Address;
				if (!OutputMasks.ContainsKey(addr)) {
					OutputMasks.Add(addr, 0);
					othreads.Add(new ThrPrm(new Thread(new ParameterizedThreadStart(DoOutputWork)), wprm[i]));
				}
			}
			gprm = new GlobalParams(STR_iPark2);
			gprm.Load();
			// Entries read the global parameters through this static setter, so it must come
			// before the counters are displayed and the threads started.
			WebIOParams.SetGlobalParams(gprm);
			DoOpen();
			gprm.DisplayAccumulators();
			for (int i = 0; i < WEBIO_COUNT; i++) {
				wprm[i].DisplayCounter();
				threads[i].Start(wprm[i]);
			}
			foreach (ThrPrm tp in othreads)
				tp.t.Start(tp.p);
			for (int i = 0; i < WEBIO_COUNT; i++) {
				// Checks gate indexes 0 to 4 of every entry, so each entry is expected to have at
				// least five gates. Gates in groups 1 to 4 get PressLock called twice, with
				// pending window messages processed after each call.
				for (int j = 0; j <= 4; j++) {
					if (wprm[i].Gates[j].Group <= 0 || wprm[i].Gates[j].Group > 4) continue;
					wprm[i].Control.Gates[j].PressLock();
					Application.DoEvents();
					wprm[i].Control.Gates[j].PressLock();
					Application.DoEvents();
				}
			}
			// Two panels wide and five rows high (nine panels, two per row), plus the menu bar.
			int width = 2 * wprm[0].Control.Width;
			int height = 5 * wprm[0].Control.Height + SystemInformation.MenuHeight;
			ClientSize = new System.Drawing.Size(width, height);
		}

		/// <summary>
		/// Closing first lets this also serve as a reopen without Open failing on a port that is
		/// already open.
		/// </summary>
		private void DoOpen()
		{
			CloseEverything();
			OpenPorts(gprm);
		}

		/// <summary>
		/// Returns true whether or not Open succeeded; a failure is reported only through the
		/// message box, and DoOpen ignores the result.
		/// </summary>
		private bool OpenPorts(GlobalParams p)
		{
			System.IO.Ports.SerialPort port = p.Serial;
			try {
				port.Open();
			} catch {
				ShowMessage(Properties.Resources.SerialError);
			}
			return true;
		}

		/// <summary>
		/// Reads gprm.Serial, so it relies on gprm having been loaded in Application_Idle. Close
		/// errors are ignored.
		/// </summary>
		private void CloseEverything()
		{
			System.IO.Ports.SerialPort port = gprm.Serial;
			try {
				if (port.IsOpen) port.Close();
			} catch {
			}
		}

		/// <summary>
		/// Creates the entry's panel inside panel1 and routes the panel's own database writes to
		/// UpdateDB, so they use the same locked insert as input events.
		/// </summary>
		private void DisplayWebIO(WebIOParams webIOParams, int left, int top)
		{
			WebIOPanel panel = new WebIOPanel();
			panel.Parent = panel1;
			panel.Left = left;
			panel.Top = top;
			panel.Width = panel1.ClientSize.Width;
			panel.SetParams(webIOParams);
			panel.UpdateDBFuncVar = new WebIOPanel.UpdateDBFunc(UpdateDB);
		}

		/// <summary>
		/// Output loop for one device address. Once per Timeout it reads that address's mask under
		/// the dictionary lock and sends an outputaccess request only when the mask has changed
		/// since the last send. lastmask starts at 0, so nothing is sent until some bit is set.
		/// Only the low 12 bits go out as four hex digits: mask 0x1005 becomes "0005".
		/// </summary>
		private void DoOutputWork(object o)
		{
			WebIOParams w = o as WebIOParams;
			UdpClient udp = new UdpClient();
			UdpState state = new UdpState();
			ushort lastmask = 0;
			IPEndPoint ep = new IPEndPoint(w.IP, w.Port);
			udp.Connect(ep);
			while (!AbortThreads) {
				ushort mask;
				lock (OutputMasks) {
					mask = OutputMasks[w.IP.Address];
				}
				if (mask != lastmask) {
					lastmask = mask;
					state.u = udp;
					state.e = ep;
					state.mrcv = null;
					try {
						string hex = string.Format("{0:X4}", mask & 4095);
						// The password is URL-encoded because it is placed in a query string.
						string request = string.Format("GET /outputaccess?PW={0}&State={1}&", HttpUtility.UrlEncode(w.Password), hex);
						byte[] data = Encoding.ASCII.GetBytes(request);
						udp.Send(data, data.Length);
						// The reply is collected into state.mrcv by ReceiveFromUDP; send and
						// receive errors are swallowed, and the mask is not resent unless it
						// changes again.
						udp.BeginReceive(ac, state);
					} catch {
					}
				}
				Thread.Sleep(w.Timeout);
			}
		}

		/// <summary>
		/// Input loop for one entry. Each cycle sends the fixed input request, starts an async
		/// receive, and sleeps Timeout. A reply is used only if the callback stored it before the
		/// sleep ended. mrcv is cleared before each send so an old reply is not processed twice.
		/// Closing waits up to one Timeout for this loop to end.
		/// </summary>
		private void DoInputWork(object o)
		{
			WebIOParams w = o as WebIOParams;
			byte[] request = Encoding.ASCII.GetBytes(string.Format("GET /input?PW={0}&", HttpUtility.UrlEncode(w.Password)));
			UdpClient udp = new UdpClient();
			UdpState state = new UdpState();
			IPEndPoint ep = new IPEndPoint(w.IP, w.Port);
			udp.Connect(ep);
			while (!AbortThreads) {
				state.u = udp;
				state.e = ep;
				state.mrcv = null;
				try {
					udp.Send(request, request.Length);
					udp.BeginReceive(ac, state);
				} catch {
				}
				Thread.Sleep(w.Timeout);
				// The reply is applied to every entry with the same address, so entries that share
				// a device each see the same input string. Their own threads do the same, which is
				// why Process skips entries already locked.
				if (state.mrcv != null) {
					for (int i = 0; i < WEBIO_COUNT; i++)
						if (wprm[i].IP.Equals(w.IP)) Process(wprm[i], state.mrcv);
				}
			}
		}

		/// <summary>
		/// Parses one "input;0..." reply into the entry's 12 input states and raises an event for
		/// each input that changed. If another thread already holds this entry's monitor, the reply
		/// is dropped rather than queued. Replies with any other prefix change nothing.
		/// </summary>
		private void Process(WebIOParams wprm, string p)
		{
			if (!Monitor.TryEnter(wprm)) return;
			if (p.StartsWith("input;0")) {
				long ticks = DateTime.Now.Ticks;
				// The three characters after the 7-character prefix are hex digits. The last one
				// (digit 2) covers inputs 0 to 3, lowest bit first, and the first covers inputs 8
				// to 11. Example: "input;0A13" sets inputs 0, 1, 4, 9 and 11 on. A non-hex
				// character leaves its four inputs unshifted.
				for (int digit = 2; digit >= 0; digit--) {
					int group = 2 - digit;
					int nibble;
					if (!int.TryParse(p.Substring(7 + digit, 1), NumberStyles.HexNumber, null, out nibble)) continue;
					int mask = 1;
					for (int bit = 0; bit < 4; bit++) {
						int idx = group * 4 + bit;
						WebIOParams.InputState st = new WebIOParams.InputState(ticks, (nibble & mask) == mask);
						// states[0, i] keeps the previous reading and states[1, i] the new one;
						// all 12 share the same tick timestamp.
						wprm.states[0, idx] = wprm.states[1, idx];
						wprm.states[1, idx] = st;
						mask <<= 1;
					}
				}
				// Events are raised while the entry's monitor is held, so handlers run before
				// another reply for this entry can be processed.
				for (int i = 0; i < WebIOParams.INPUTS_PER_DEVICE; i++) {
					if (wprm.states[0, i].State != wprm.states[1, i].State)
						OnInputStateChanged(new InputStateChangedEventArgs(wprm, i, wprm.states[0, i], wprm.states[1, i]));
				}
			}
			Monitor.Exit(wprm);
		}

		/// <summary>
		/// Runs on a thread-pool thread when a datagram arrives. It stores the reply as ASCII text
		/// in mrcv, and EndReceive updates the stored endpoint. Errors leave mrcv null, so the
		/// polling thread skips that cycle.
		/// </summary>
		private static void ReceiveFromUDP(IAsyncResult ar)
		{
			UdpState state = ar.AsyncState as UdpState;
			if (state != null) {
				try {
					state.mrcv = Encoding.ASCII.GetString(state.u.EndReceive(ar, ref state.e));
				} catch {
				}
			}
		}

		/// <summary>
		/// Signals all workers, then waits for each to finish its current sleep before closing the
		/// serial port. Closing therefore blocks the UI for up to the longest Timeout.
		/// </summary>
		private void iPark2Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			AbortThreads = true;
			foreach (Thread t in threads)
				t.Join();
			foreach (ThrPrm tp in othreads)
				tp.t.Join();
			CloseEverything();
		}

		private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void GeneralParamsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Copied into a ParamsBase local because ParamForm.Show takes it by ref.
			ParamsBase prm = gprm;
			ParamForm.Show(ref prm);
		}

		private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Created once and reused for every later display.
			if (abfrm == null) abfrm = new AboutBox1();
			abfrm.ShowDialog();
		}

		/// <summary>
		/// Routes every report menu item. The title is the full menu path from GetFullText. The
		/// number picks the stylesheet reportN-{type}.xslt, and 9999 means no stylesheet: the raw
		/// XML is offered for saving instead.
		/// </summary>
		private void ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string title = GetFullText(sender);
			if (sender == simple1ToolStripMenuItem) Report1(title, 1);
			else if (sender == diagram1ToolStripMenuItem) Report1(title, 2);
			else if (sender == διάγραμμαΠίταToolStripMenuItem) Report1(title, 3);
			else if (sender == εξαγωγήXMLToolStripMenuItem) Report1(title, 9999);
			else if (sender == απλήΜορφήToolStripMenuItem) Report2(title, 1);
			else if (sender == διάγραμμαToolStripMenuItem) Report2(title, 2);
			else if (sender == εξαγωγήXMLToolStripMenuItem1) Report2(title, 9999);
			else if (sender == διάγραμμαToolStripMenuItem1) Report3(title, 1, wprm);
			else if (sender == εξαγωγήXMLToolStripMenuItem2) Report3(title, 9999, wprm);
			else if (sender == διάγραμμαToolStripMenuItem2) Report4(title, 1, wprm);
			else if (sender == εξαγωγήXMLToolStripMenuItem3) Report4(title, 9999, wprm);
			else if (sender == διάγραμμαToolStripMenuItem3) Report5(title, 1, wprm);
			else if (sender == εξαγωγήXMLToolStripMenuItem4) Report5(title, 9999, wprm);
			else if (sender == διάγραμμαToolStripMenuItem4) Report6(title, 1, wprm);
			else if (sender == εξαγωγήXMLToolStripMenuItem5) Report6(title, 9999, wprm);
			else if (sender == διάγραμμαToolStripMenuItem5) Report7(title, 1, wprm);
			else if (sender == εξαγωγήXMLToolStripMenuItem6) Report7(title, 9999, wprm);
		}

		private void SubjectsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.bratanix.example/parkcount");
		}

		/// <summary>
		/// A modal message box runs its own message loop, so timer ticks keep arriving while it is
		/// open; the flag makes those extra ticks return without opening another box.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			if (in_timer) return;
			lock (this) {
				in_timer = true;
			}
			MessageBox.Show(this, Properties.Resources.DEMOVERSION, Application.ProductName);
			lock (this) {
				in_timer = false;
			}
		}

		/// <summary>
		/// Clearing the cache after the dialog makes the next IsHoliday call reread the edited
		/// holiday table.
		/// </summary>
		private void HolidaysToolStripMenuItem_Click(object sender, EventArgs e)
		{
			HolidayForm frm = new HolidayForm();
			frm.ShowDialog();
			frm.Close();
			frm.Dispose();
			holidaytbl = null;
		}

		/// <summary>
		/// Compares one month range across two or three years. For each year it walks every day
		/// from FromMonth through ToMonth, keeps the days allowed by the day mask, and sums the
		/// per-area entries in the chosen time window over the selected areas. The body gets one
		/// row per day and the footer gets total, count and average per year.
		/// </summary>
		private void Report7(string title, int type, WebIOParams[] wprm)
		{
			if (rfrm7 == null) rfrm7 = new ReportForm7(title, wprm);
			if (rfrm7.ShowDialog(this) != DialogResult.OK) return;
			int visits = 0, total = 0, count = 0;
			DataTable tbl = new DataTable();
			DataView view = tbl.DefaultView;
			SQLiteCommand cmd = Sql.EntriesPerArea;
			SQLiteParameterCollection prm = cmd.Parameters;
			SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
			StringBuilder filter = null;
			XDocument doc = new XDocument();
			List<XElement> areas = new List<XElement>();
			// The row filter is built from the selected areas, e.g. areas 0 and 2 give "AREAID=1
			// OR AREAID=3".
			foreach (int i in rfrm7.SelectedAreas) {
				areas.Add(new XElement("area",
					new XElement("areaid", i + 1),
					new XElement("areaname", WebIOParams.GetByDisplayIndex(i + 1).RoomName)));
				if (filter == null) filter = new StringBuilder(string.Format("AREAID={0}", i + 1));
				else filter.AppendFormat(" OR AREAID={0}", i + 1);
			}
			XElement header = new XElement("header",
				new XElement("monthfrom", rfrm7.FromMonth),
				new XElement("monthto", rfrm7.ToMonth),
				new XElement("year1", rfrm7.GetYear(1)),
				new XElement("year2", rfrm7.GetYear(2)));
			if (rfrm7.IsYear3Active) header.Add(new XElement("year3", rfrm7.GetYear(3)));
			header.Add(
				new XElement("timefrom", (DateTime.Today + rfrm7.From).ToString("HH:mm")),
				new XElement("timeto", (DateTime.Today + rfrm7.To).ToString("HH:mm")),
				new XElement("selecteddays", rfrm7.SelectedDays));
			foreach (XElement area in areas)
				header.Add(area);
			XElement body = new XElement("body");
			XElement footer = new XElement("footer");
			for (int y = 1; y <= 3; y++) {
				if (y == 3 && !rfrm7.IsYear3Active) continue;
				XElement period = new XElement("period");
				// The period number is added as text content, so each period element starts with
				// 1, 2 or 3 followed by its rows.
				period.Add(y);
				DateTime from = new DateTime(rfrm7.GetYear(y), rfrm7.FromMonth, 1);
				DateTime to = from;
				// Last day of ToMonth: the first of the following month minus one day. ToMonth 12
				// rolls into January of the next year, and ToMonth 3 gives the last day of March.
				DateTime last = new DateTime(rfrm7.GetYear(y) + (rfrm7.ToMonth < 12 ? 0 : 1), rfrm7.ToMonth < 12 ? rfrm7.ToMonth + 1 : 1, 1) - OneDay;
				// From and To are times of day added to midnight, so from..to is the same time
				// window on each day of the walk.
				from += rfrm7.From;
				to += rfrm7.To;
				total = count = 0;
				while (from.Date <= last.Date) {
					int day = 0;
					int mask = rfrm7.SelectionMask();
					// Maps the weekday to the mask bit: Monday 1, Tuesday 2 and so on up to Sunday
					// 64. Bit 128 lets holidays through.
					switch (from.DayOfWeek) {
						case DayOfWeek.Monday: day = 1; break;
						case DayOfWeek.Tuesday: day = 2; break;
						case DayOfWeek.Wednesday: day = 4; break;
						case DayOfWeek.Thursday: day = 8; break;
						case DayOfWeek.Friday: day = 16; break;
						case DayOfWeek.Saturday: day = 32; break;
						case DayOfWeek.Sunday: day = 64; break;
					}
					// Example: mask 31 (Monday to Friday) without bit 128 skips a Wednesday that
					// is a holiday; mask 159 keeps it.
					if ((mask & day) != 0 && (!IsHoliday(from, true) || (mask & 128) != 0)) {
						prm["LOGDATETIME_FROM"].Value = from;
						prm["LOGDATETIME_TO"].Value = to;
						tbl.Clear();
						// The query returns all areas, and the view filter keeps only the selected
						// ones; column 1 holds the area's entry count.
						da.Fill(tbl);
						view.RowFilter = filter.ToString();
						visits = 0;
						foreach (DataRowView drv in view)
							visits += Convert.ToInt32(drv[1]);
						period.Add(new XElement("row",
							new XElement("date", from.ToString("dddd d/M/yyyy")),
							new XElement("visits", visits)));
						total += visits;
						count++;
					}
					from += OneDay;
					to += OneDay;
				}
				body.Add(period);
				period = new XElement("period");
				period.Add(
					y,
					new XElement("total", total),
					new XElement("count", count),
					new XElement("average", count == 0 ? 0 : (int)((decimal)total / count + 0.5m)));
				footer.Add(period);
			}
			if (type != 9999)
				doc.Add(new XProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"report7-{0}.xslt\"", type)));
			doc.Add(new XElement("report", header, body, footer));
			string outfile = Path.Combine(OutDir, "report7.xml");
			doc.Save(outfile);
			if (type == 9999) ExportXML("report7.xml", outfile); else ShowReport(Text, outfile);
		}

		/// <summary>
		/// Same day-by-day visit sum as Report7, but over two or three explicit date ranges chosen
		/// in the dialog instead of a month range repeated across years.
		/// </summary>
		private void Report6(string title, int type, WebIOParams[] wprm)
		{
			if (rfrm6 == null) rfrm6 = new ReportForm6(title, wprm);
			if (rfrm6.ShowDialog(this) != DialogResult.OK) return;
			int visits = 0, total = 0, count = 0;
			DataTable tbl = new DataTable();
			DataView view = tbl.DefaultView;
			SQLiteCommand cmd = Sql.EntriesPerArea;
			SQLiteParameterCollection prm = cmd.Parameters;
			SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
			StringBuilder filter = null;
			XDocument doc = new XDocument();
			List<XElement> areas = new List<XElement>();
			foreach (int i in rfrm6.SelectedAreas) {
				areas.Add(new XElement("area",
					new XElement("areaid", i + 1),
					new XElement("areaname", WebIOParams.GetByDisplayIndex(i + 1).RoomName)));
				if (filter == null) filter = new StringBuilder(string.Format("AREAID={0}", i + 1));
				else filter.AppendFormat(" OR AREAID={0}", i + 1);
			}
			XElement header = new XElement("header",
				new XElement("period1from", rfrm6.GetDate(1, true).ToShortDateString()),
				new XElement("period1to", rfrm6.GetDate(1, false).ToShortDateString()),
				new XElement("period2from", rfrm6.GetDate(2, true).ToShortDateString()),
				new XElement("period2to", rfrm6.GetDate(2, false).ToShortDateString()));
			if (rfrm6.Period3Active) {
				header.Add(
					new XElement("period3from", rfrm6.GetDate(3, true).ToShortDateString()),
					new XElement("period3to", rfrm6.GetDate(3, false).ToShortDateString()));
			}
			header.Add(
				new XElement("timefrom", (DateTime.Today + rfrm6.From).ToString("HH:mm")),
				new XElement("timeto", (DateTime.Today + rfrm6.To).ToString("HH:mm")),
				new XElement("selecteddays", rfrm6.SelectedDays));
			foreach (XElement area in areas)
				header.Add(area);
			XElement body = new XElement("body");
			XElement footer = new XElement("footer");
			for (int y = 1; y <= 3; y++) {
				if (y == 3 && !rfrm6.Period3Active) continue;
				XElement period = new XElement("period");
				period.Add(y);
				DateTime from = rfrm6.GetDate(y, true);
				DateTime to = from;
				from += rfrm6.From;
				to += rfrm6.To;
				total = count = 0;
				// The end date from the dialog is included: the walk stops once the day's date
				// passes it.
				while (from.Date <= rfrm6.GetDate(y, false)) {
					int day = 0;
					int mask = rfrm6.SelectionMask();
					switch (from.DayOfWeek) {
						case DayOfWeek.Monday: day = 1; break;
						case DayOfWeek.Tuesday: day = 2; break;
						case DayOfWeek.Wednesday: day = 4; break;
						case DayOfWeek.Thursday: day = 8; break;
						case DayOfWeek.Friday: day = 16; break;
						case DayOfWeek.Saturday: day = 32; break;
						case DayOfWeek.Sunday: day = 64; break;
					}
					if ((mask & day) != 0 && (!IsHoliday(from, true) || (mask & 128) != 0)) {
						prm["LOGDATETIME_FROM"].Value = from;
						prm["LOGDATETIME_TO"].Value = to;
						tbl.Clear();
						da.Fill(tbl);
						view.RowFilter = filter.ToString();
						visits = 0;
						foreach (DataRowView drv in view)
							visits += Convert.ToInt32(drv[1]);
						period.Add(new XElement("row",
							new XElement("date", from.ToString("dddd d/M/yyyy")),
							new XElement("visits", visits)));
						total += visits;
						count++;
					}
					from += OneDay;
					to += OneDay;
				}
				body.Add(period);
				period = new XElement("period");
				period.Add(
					y,
					new XElement("total", total),
					new XElement("count", count),
					new XElement("average", count == 0 ? 0 : (int)((decimal)total / count + 0.5m)));
				footer.Add(period);
			}
			if (type != 9999)
				doc.Add(new XProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"report6-{0}.xslt\"", type)));
			doc.Add(new XElement("report", header, body, footer));
			string outfile = Path.Combine(OutDir, "report6.xml");
			doc.Save(outfile);
			if (type == 9999) ExportXML("report6.xml", outfile); else ShowReport(Text, outfile);
		}

		/// <summary>
		/// For one month, collects hourly in, out and balance figures for each matching weekday and
		/// selected area, then adds per-hour totals and per-day averages across those days. Each
		/// day's query is preceded by PrepareReports, and the added rows are cleared at the end.
		/// ProcessXML35 then merges the areas of every row into one unified record.
		/// </summary>
		private void Report5(string title, int type, WebIOParams[] wprm)
		{
			if (rfrm5 == null) rfrm5 = new ReportForm5(title, wprm);
			if (rfrm5.ShowDialog(this) != DialogResult.OK) return;
			SQLiteCommand cmd = Sql.Transactions;
			SQLiteParameterCollection prm = cmd.Parameters;
			DataTable tbl = new DataTable();
			XDocument doc = new XDocument();
			List<XElement> areas = new List<XElement>();
			foreach (int i in rfrm5.SelectedAreas) {
				areas.Add(new XElement("area",
					new XElement("areaid", i + 1),
					new XElement("areaname", WebIOParams.GetByDisplayIndex(i + 1).RoomName)));
			}
			XElement header = new XElement("header",
				new XElement("month", rfrm5.Month),
				new XElement("smonth", rfrm5.MonthAsString),
				new XElement("year", rfrm5.Year),
				new XElement("timefrom", (DateTime.Today + rfrm5.From).ToString("HH:mm")),
				new XElement("timeto", (DateTime.Today + rfrm5.To).ToString("HH:mm")),
				new XElement("selectedday", rfrm5.SelectedDay),
				new XElement("holidays", rfrm5.HolidaysAllowed));
			foreach (XElement area in areas)
				header.Add(area);
			XElement body = new XElement("body");
			int[,] sums = new int[24, 3];
			int days = 0;
			DateTime first = new DateTime(rfrm5.Year, rfrm5.Month, 1);
			DateTime day = first;
			string time;
			while (day.Month == first.Month) {
				// Only the chosen weekday is kept; holidays are skipped unless the dialog allows
				// them.
				if (day.DayOfWeek != rfrm5.SelectedDayOfWeek || (IsHoliday(day, true) && !rfrm5.HolidaysAllowed)) {
					day += OneDay;
					continue;
				}
				days++;
				// Indexed by the zero-based area index; the second axis is the hour and the third
				// is 0 in, 1 out, 2 balance.
				int[,,] counts = new int[WEBIO_COUNT, 24, 3];
				DateTime from = day.Date + rfrm5.From;
				DateTime to = day.Date + rfrm5.To;
				PrepareReports(rfrm5.SelectedAreas, from, to);
				foreach (int i in rfrm5.SelectedAreas) {
					prm["AREAID"].Value = i + 1;
					prm["LOGDATETIME_FROM"].Value = from;
					prm["LOGDATETIME_TO"].Value = to;
					tbl.Clear();
					SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
					da.Fill(tbl);
					foreach (DataRow dr in tbl.Rows) {
						DateTime dt = Convert.ToDateTime(dr["LOGDATETIME"]);
						if (Convert.ToInt32(dr["GATECNT"]) != 0)
							counts[i, dt.Hour, Convert.ToInt32(dr["EVTYPE"])] += Convert.ToInt32(dr["EVQUA"]);
						// Slot 2 holds the balance of the last row seen in that hour, not a sum.
						// Slots 0 and 1 add up the quantities for entrances and exits from
						// countable gates.
						counts[i, dt.Hour, 2] = Convert.ToInt32(dr["BALANCE"]);
					}
				}
				// Hour labels use the real start and end minutes for the first and last hour. From
				// 07:30 to 10:15 gives 07:30-07:59, 08:00-08:59, 09:00-09:59 and 10:00-10:15.
				for (int h = rfrm5.From.Hours; h <= rfrm5.To.Hours; h++) {
					XElement row = new XElement("row");
					if (h == rfrm5.From.Hours) time = string.Format("{0}-{1:D2}:59", (DateTime.Today + rfrm5.From).ToString("HH:mm"), h);
					else if (h == rfrm5.To.Hours) time = string.Format("{0:D2}:00-{1}", h, (DateTime.Today + rfrm5.To).ToString("HH:mm"));
					else time = string.Format("{0:D2}:00-{0:D2}:59", h);
					row.Add(new XElement("date", day.ToString("d/M/yyyy")));
					row.Add(new XElement("time", time));
					foreach (int i in rfrm5.SelectedAreas) {
						row.Add(new XElement("timerecord",
							new XElement("areaid", i + 1),
							new XElement("area", WebIOParams.GetByDisplayIndex(i + 1).RoomName),
							new XElement("in", counts[i, h, 0]),
							new XElement("out", counts[i, h, 1]),
							new XElement("left", counts[i, h, 2])));
						// Sums add up every selected area and every matching day, including the
						// balance slot.
						for (int k = 0; k <= 2; k++)
							sums[h, k] += counts[i, h, k];
					}
					body.Add(row);
				}
				day += OneDay;
			}
			for (int h = rfrm5.From.Hours; h <= rfrm5.To.Hours; h++) {
				XElement total = new XElement("total");
				int[] avg = new int[3];
				if (h == rfrm5.From.Hours) time = string.Format("{0}-{1:D2}:59", (DateTime.Today + rfrm5.From).ToString("HH:mm"), h);
				else if (h == rfrm5.To.Hours) time = string.Format("{0:D2}:00-{1}", h, (DateTime.Today + rfrm5.To).ToString("HH:mm"));
				else time = string.Format("{0:D2}:00-{0:D2}:59", h);
				total.Add(new XElement("time", time));
				for (int k = 0; k <= 2; k++)
					avg[k] = (int)((decimal)sums[h, k] / days + 0.5m);
				total.Add(new XElement("timerecord",
					new XElement("in", sums[h, 0]),
					new XElement("out", sums[h, 1]),
					new XElement("left", sums[h, 2]),
					new XElement("avgin", avg[0]),
					new XElement("avgout", avg[1]),
					new XElement("avgleft", avg[2])));
				// These are "total" elements, not "row" elements, so ProcessXML35 leaves them
				// unchanged.
				body.Add(total);
			}
			if (type != 9999)
				doc.Add(new XProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"report5-{0}.xslt\"", type)));
			doc.Add(new XElement("report", header, body));
			string outfile = Path.Combine(OutDir, "report5.xml");
			doc.Save(outfile);
			ProcessXML35(outfile, outfile);
			if (type == 9999) ExportXML("report5.xml", outfile); else ShowReport(Text, outfile);
			ClearAutoRecords();
		}

		/// <summary>
		/// Daily visit sums for one month and time window over the selected areas, with the same
		/// day-mask and holiday rules as Report7, and a single footer with total, count and rounded
		/// average.
		/// </summary>
		private void Report4(string title, int type, WebIOParams[] wprm)
		{
			if (rfrm4 == null) rfrm4 = new ReportForm4(title, wprm);
			if (rfrm4.ShowDialog(this) != DialogResult.OK) return;
			int visits = 0, total = 0, count = 0;
			DataTable tbl = new DataTable();
			DataView view = tbl.DefaultView;
			SQLiteCommand cmd = Sql.EntriesPerArea;
			SQLiteParameterCollection prm = cmd.Parameters;
			SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
			StringBuilder filter = null;
			XDocument doc = new XDocument();
			List<XElement> areas = new List<XElement>();
			foreach (int i in rfrm4.SelectedAreas) {
				areas.Add(new XElement("area",
					new XElement("areaid", i + 1),
					new XElement("areaname", WebIOParams.GetByDisplayIndex(i + 1).RoomName)));
				if (filter == null) filter = new StringBuilder(string.Format("AREAID={0}", i + 1));
				else filter.AppendFormat(" OR AREAID={0}", i + 1);
			}
			XElement header = new XElement("header",
				new XElement("month", rfrm4.Month),
				new XElement("smonth", rfrm4.MonthAsString),
				new XElement("year", rfrm4.Year),
				new XElement("timefrom", (DateTime.Today + rfrm4.From).ToString("HH:mm")),
				new XElement("timeto", (DateTime.Today + rfrm4.To).ToString("HH:mm")),
				new XElement("selecteddays", rfrm4.SelectedDays));
			foreach (XElement area in areas)
				header.Add(area);
			XElement body = new XElement("body");
			DateTime from = new DateTime(rfrm4.Year, rfrm4.Month, 1);
			DateTime to = from;
			from += rfrm4.From;
			to += rfrm4.To;
			// Walks every day while it is still in the chosen month.
			while (from.Month == rfrm4.Month) {
				int day = 0;
				int mask = rfrm4.SelectionMask();
				switch (from.DayOfWeek) {
					case DayOfWeek.Monday: day = 1; break;
					case DayOfWeek.Tuesday: day = 2; break;
					case DayOfWeek.Wednesday: day = 4; break;
					case DayOfWeek.Thursday: day = 8; break;
					case DayOfWeek.Friday: day = 16; break;
					case DayOfWeek.Saturday: day = 32; break;
					case DayOfWeek.Sunday: day = 64; break;
				}
				if ((mask & day) != 0 && (!IsHoliday(from, true) || (mask & 128) != 0)) {
					prm["LOGDATETIME_FROM"].Value = from;
					prm["LOGDATETIME_TO"].Value = to;
					tbl.Clear();
					da.Fill(tbl);
					view.RowFilter = filter.ToString();
					visits = 0;
					foreach (DataRowView drv in view)
						visits += Convert.ToInt32(drv[1]);
					body.Add(new XElement("row",
						new XElement("date", from.ToString("dddd d/M/yyyy")),
						new XElement("visits", visits)));
					total += visits;
					count++;
				}
				from += OneDay;
				to += OneDay;
			}
			XElement footer = new XElement("footer",
				new XElement("total", total),
				new XElement("count", count),
				new XElement("average", count == 0 ? 0 : (int)((decimal)total / count + 0.5m)));
			if (type != 9999)
				doc.Add(new XProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"report4-{0}.xslt\"", type)));
			doc.Add(new XElement("report", header, body, footer));
			string outfile = Path.Combine(OutDir, "report4.xml");
			doc.Save(outfile);
			if (type == 9999) ExportXML("report4.xml", outfile); else ShowReport(Text, outfile);
		}

		/// <summary>
		/// Hourly in, out and balance figures for one date, the selected areas and a time window.
		/// The selected areas are then merged per hour by ProcessXML35, and the rows added by
		/// PrepareReports are cleared afterwards.
		/// </summary>
		private void Report3(string title, int type, WebIOParams[] wprm)
		{
			if (rfrm3 == null) rfrm3 = new ReportForm3(title, wprm);
			if (rfrm3.ShowDialog(this) != DialogResult.OK) return;
			SQLiteCommand cmd = Sql.Transactions;
			SQLiteParameterCollection prm = cmd.Parameters;
			DateTime date = rfrm3.Date;
			DataTable tbl = new DataTable();
			XDocument doc = new XDocument();
			List<XElement> areas = new List<XElement>();
			foreach (int i in rfrm3.SelectedAreas) {
				areas.Add(new XElement("area",
					new XElement("areaid", i + 1),
					new XElement("areaname", WebIOParams.GetByDisplayIndex(i + 1).RoomName)));
			}
			XElement header = new XElement("header", new XElement("date", date.ToString("yyyy-MM-dd")));
			foreach (XElement area in areas)
				header.Add(area);
			int[,,] counts = new int[WEBIO_COUNT, 24, 3];
			// From and To are DateTime values here, so only their time of day is added to the
			// chosen date; Report5 uses TimeSpan values instead.
			DateTime from = date.Date + rfrm3.From.TimeOfDay;
			DateTime to = date.Date + rfrm3.To.TimeOfDay;
			PrepareReports(rfrm3.SelectedAreas, from, to);
			foreach (int i in rfrm3.SelectedAreas) {
				prm["AREAID"].Value = i + 1;
				prm["LOGDATETIME_FROM"].Value = from;
				prm["LOGDATETIME_TO"].Value = to;
				tbl.Clear();
				SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
				da.Fill(tbl);
				foreach (DataRow dr in tbl.Rows) {
					DateTime dt = Convert.ToDateTime(dr["LOGDATETIME"]);
					if (Convert.ToInt32(dr["GATECNT"]) != 0)
						counts[i, dt.Hour, Convert.ToInt32(dr["EVTYPE"])] += Convert.ToInt32(dr["EVQUA"]);
					counts[i, dt.Hour, 2] = Convert.ToInt32(dr["BALANCE"]);
				}
			}
			XElement body = new XElement("body");
			for (int h = rfrm3.From.Hour; h <= rfrm3.To.Hour; h++) {
				XElement row = new XElement("row");
				string time;
				if (h == rfrm3.From.Hour) time = string.Format("{0}-{1:D2}:59", rfrm3.From.ToString("HH:mm"), h);
				else if (h == rfrm3.To.Hour) time = string.Format("{0:D2}:00-{1}", h, rfrm3.To.ToString("HH:mm"));
				else time = string.Format("{0:D2}:00-{0:D2}:59", h);
				row.Add(new XElement("time", time));
				foreach (int i in rfrm3.SelectedAreas) {
					row.Add(new XElement("timerecord",
						new XElement("areaid", i + 1),
						new XElement("area", WebIOParams.GetByDisplayIndex(i + 1).RoomName),
						new XElement("in", counts[i, h, 0]),
						new XElement("out", counts[i, h, 1]),
						new XElement("left", counts[i, h, 2])));
				}
				body.Add(row);
			}
			if (type != 9999)
				doc.Add(new XProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"report3-{0}.xslt\"", type)));
			doc.Add(new XElement("report", header, body));
			string outfile = Path.Combine(OutDir, "report3.xml");
			doc.Save(outfile);
			ProcessXML35(outfile, outfile);
			if (type == 9999) ExportXML("report3.xml", outfile); else ShowReport(Text, outfile);
			ClearAutoRecords();
		}

		/// <summary>
		/// Runs the ClearAutoRecords command that follows each hourly report; any error is ignored.
		/// </summary>
		private void ClearAutoRecords()
		{
			try {
				Sql.ClearAutoRecords.ExecuteNonQuery();
			} catch {
			}
		}

		/// <summary>
		/// Gives every clock hour of every area a row to read a balance from. For each hour from
		/// `from` up to, but not including, `to` that has no log row, it inserts an "AUTO" row with
		/// EVQUA 0, GATECNT 1 and the BALANCE taken from LastTransaction (0 if none). The hourly
		/// reports then show a balance for quiet hours without adding to in or out. A null
		/// selection means all nine areas.
		/// </summary>
		private void PrepareReports(ListBox.SelectedIndexCollection SelectedAreas, DateTime from, DateTime to)
		{
			SQLiteCommand last = Sql.LastTransaction;
			SQLiteCommand count = Sql.CountTransactions;
			SQLiteCommand insert = Sql.InsertLogRecord;
			SQLiteParameterCollection prm;
			DataTable tbl = new DataTable();
			int balance;
			int n = 0;
			int[] areaids;
			if (SelectedAreas != null) {
				areaids = new int[SelectedAreas.Count];
				foreach (int i in SelectedAreas)
					areaids[n++] = i + 1;
			} else {
				areaids = new int[WEBIO_COUNT];
				for (int i = 1; i <= WEBIO_COUNT; i++)
					areaids[n++] = i;
			}
			foreach (int areaid in areaids) {
				DateTime hour = from;
				do {
					prm = count.Parameters;
					prm["AREAID"].Value = areaid;
					prm["LOGDATETIME_FROM"].Value = hour;
					// Counts rows up to the end of the current clock hour; a start of 07:30 checks
					// 07:30 to 07:59:59.
					prm["LOGDATETIME_TO"].Value = new DateTime(hour.Year, hour.Month, hour.Day, hour.Hour, 59, 59);
					tbl.Clear();
					SQLiteDataAdapter da = new SQLiteDataAdapter(count);
					da.Fill(tbl);
					if (tbl.Rows.Count < 1 || Convert.ToInt32(tbl.Rows[0][0]) == 0) {
						prm = last.Parameters;
						prm["AREAID"].Value = areaid;
						prm["LOGDATETIME"].Value = hour;
						tbl.Clear();
						da = new SQLiteDataAdapter(last);
						da.Fill(tbl);
						if (tbl.Rows.Count < 1) balance = 0; else balance = Convert.ToInt32(tbl.Rows[0]["BALANCE"]);
						prm = insert.Parameters;
						// Locked because the polling threads use the same insert command through
						// UpdateDB.
						lock (insert) {
							prm["LOGDATETIME"].Value = hour;
							prm["AREAID"].Value = areaid;
							prm["SENSORID"].Value = 0;
							prm["GATEIDX"].Value = 0;
							prm["GATECNT"].Value = 1;
							prm["EVTYPE"].Value = 0;
							prm["EVQUA"].Value = 0;
							prm["BALANCE"].Value = balance;
							prm["COMMENT"].Value = "AUTO";
							try {
								insert.ExecuteNonQuery();
							} catch {
							}
						}
					}
					// The first step drops the minutes: 07:30 goes to 08:00, then 09:00. At 23:00
					// the 24-hour TimeSpan lands on the next midnight. Because this is a do-while,
					// at least one hour is checked even when from is not before to.
					hour = hour.Date + new TimeSpan(hour.Hour + 1, 0, 0);
				} while (hour < to);
			}
		}

		/// <summary>
		/// Hourly in, out and balance figures for all nine areas over a whole day. ProcessXML2 then
		/// merges areas 4 and 5, and 6 and 7, into groups and recomputes the out figures from the
		/// balances.
		/// </summary>
		private void Report2(string title, int type)
		{
			if (rfrm2 == null) rfrm2 = new ReportForm2(title);
			if (rfrm2.ShowDialog(this) != DialogResult.OK) return;
			SQLiteCommand cmd = Sql.Transactions;
			SQLiteParameterCollection prm = cmd.Parameters;
			DateTime date = rfrm2.Date;
			DataTable tbl = new DataTable();
			XDocument doc = new XDocument();
			XElement header = new XElement("header", new XElement("date", date.ToString("yyyy-MM-dd")));
			DateTime from = date.Date;
			// Covers the whole day up to 23:59:59, so PrepareReports fills all 24 hours.
			DateTime to = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59);
			PrepareReports(null, from, to);
			int[,,] counts = new int[WEBIO_COUNT, 24, 3];
			for (int i = 0; i < WEBIO_COUNT; i++) {
				prm["AREAID"].Value = i + 1;
				prm["LOGDATETIME_FROM"].Value = from;
				prm["LOGDATETIME_TO"].Value = to;
				tbl.Clear();
				SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
				da.Fill(tbl);
				foreach (DataRow dr in tbl.Rows) {
					DateTime dt = Convert.ToDateTime(dr["LOGDATETIME"]);
					if (Convert.ToInt32(dr["GATECNT"]) != 0)
						counts[i, dt.Hour, Convert.ToInt32(dr["EVTYPE"])] += Convert.ToInt32(dr["EVQUA"]);
					counts[i, dt.Hour, 2] = Convert.ToInt32(dr["BALANCE"]);
				}
			}
			XElement body = new XElement("body");
			for (int h = 0; h < 24; h++) {
				XElement row = new XElement("row");
				row.Add(new XElement("time", string.Format("{0:D2}:00-{0:D2}:59", h)));
				for (int i = 0; i < WEBIO_COUNT; i++) {
					row.Add(new XElement("timerecord",
						new XElement("areaid", i + 1),
						new XElement("area", WebIOParams.GetByDisplayIndex(i + 1).RoomName),
						new XElement("in", counts[i, h, 0]),
						new XElement("out", counts[i, h, 1]),
						new XElement("left", counts[i, h, 2])));
				}
				body.Add(row);
			}
			if (type != 9999)
				doc.Add(new XProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"report2-{0}.xslt\"", type)));
			doc.Add(new XElement("report", header, body));
			string outfile = Path.Combine(OutDir, "report2.xml");
			doc.Save(outfile);
			ProcessXML2(outfile, outfile);
			if (type == 9999) ExportXML("report2.xml", outfile); else ShowReport(Text, outfile);
			ClearAutoRecords();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the menu tree, the fill panel that hosts the device panels, the XML save dialog
		/// and the demo timer with a 300000 ms (five-minute) interval. Every report leaf item
		/// shares ToolStripMenuItem_Click.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(iPark2Form));
			this.menuStrip1 = new MenuStrip();
			this.αρχείοToolStripMenuItem = new ToolStripMenuItem();
			this.παράμετροιToolStripMenuItem = new ToolStripMenuItem();
			this.GeneralParamsToolStripMenuItem = new ToolStripMenuItem();
			this.αργίεςToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.έξοδοςToolStripMenuItem = new ToolStripMenuItem();
			this.αναφορέςToolStripMenuItem = new ToolStripMenuItem();
			this.είσοδοιΟχημάτωνToolStripMenuItem = new ToolStripMenuItem();
			this.simple1ToolStripMenuItem = new ToolStripMenuItem();
			this.diagram1ToolStripMenuItem = new ToolStripMenuItem();
			this.διάγραμμαΠίταToolStripMenuItem = new ToolStripMenuItem();
			this.εξαγωγήXMLToolStripMenuItem = new ToolStripMenuItem();
			this.ωριαίαΚατανομήToolStripMenuItem = new ToolStripMenuItem();
			this.απλήΜορφήToolStripMenuItem = new ToolStripMenuItem();
			this.διάγραμμαToolStripMenuItem = new ToolStripMenuItem();
			this.εξαγωγήXMLToolStripMenuItem1 = new ToolStripMenuItem();
			this.ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem = new ToolStripMenuItem();
			this.διάγραμμαToolStripMenuItem1 = new ToolStripMenuItem();
			this.εξαγωγήXMLToolStripMenuItem2 = new ToolStripMenuItem();
			this.επισκεψιμότηταToolStripMenuItem = new ToolStripMenuItem();
			this.διάγραμμαToolStripMenuItem2 = new ToolStripMenuItem();
			this.εξαγωγήXMLToolStripMenuItem3 = new ToolStripMenuItem();
			this.σύγκρισηΗμερώνToolStripMenuItem = new ToolStripMenuItem();
			this.διάγραμμαToolStripMenuItem3 = new ToolStripMenuItem();
			this.εξαγωγήXMLToolStripMenuItem4 = new ToolStripMenuItem();
			this.σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem = new ToolStripMenuItem();
			this.διάγραμμαToolStripMenuItem4 = new ToolStripMenuItem();
			this.εξαγωγήXMLToolStripMenuItem5 = new ToolStripMenuItem();
			this.σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem = new ToolStripMenuItem();
			this.διάγραμμαToolStripMenuItem5 = new ToolStripMenuItem();
			this.εξαγωγήXMLToolStripMenuItem6 = new ToolStripMenuItem();
			this.βοήθειαToolStripMenuItem = new ToolStripMenuItem();
			this.θέματαToolStripMenuItem = new ToolStripMenuItem();
			this.περίToolStripMenuItem = new ToolStripMenuItem();
			this.panel1 = new Panel();
			this.sfd = new SaveFileDialog();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new ToolStripItem[] {
				this.αρχείοToolStripMenuItem,
				this.αναφορέςToolStripMenuItem,
				this.βοήθειαToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(284, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// αρχείοToolStripMenuItem
			// 
			this.αρχείοToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.παράμετροιToolStripMenuItem,
				this.αργίεςToolStripMenuItem,
				this.toolStripSeparator1,
				this.έξοδοςToolStripMenuItem});
			this.αρχείοToolStripMenuItem.Name = "αρχείοToolStripMenuItem";
			this.αρχείοToolStripMenuItem.Size = new System.Drawing.Size(55, 20);
			this.αρχείοToolStripMenuItem.Text = "Αρχείο";
			// 
			// παράμετροιToolStripMenuItem
			// 
			this.παράμετροιToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.GeneralParamsToolStripMenuItem});
			this.παράμετροιToolStripMenuItem.Name = "παράμετροιToolStripMenuItem";
			this.παράμετροιToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this.παράμετροιToolStripMenuItem.Text = "Παράμετροι";
			// 
			// GeneralParamsToolStripMenuItem
			// 
			this.GeneralParamsToolStripMenuItem.Name = "GeneralParamsToolStripMenuItem";
			this.GeneralParamsToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
			this.GeneralParamsToolStripMenuItem.Text = "Γενικές Παράμετροι";
			this.GeneralParamsToolStripMenuItem.Click += new EventHandler(this.GeneralParamsToolStripMenuItem_Click);
			// 
			// αργίεςToolStripMenuItem
			// 
			this.αργίεςToolStripMenuItem.Name = "αργίεςToolStripMenuItem";
			this.αργίεςToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this.αργίεςToolStripMenuItem.Text = "Αργίες";
			this.αργίεςToolStripMenuItem.Click += new EventHandler(this.HolidaysToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(136, 6);
			// 
			// έξοδοςToolStripMenuItem
			// 
			this.έξοδοςToolStripMenuItem.Name = "έξοδοςToolStripMenuItem";
			this.έξοδοςToolStripMenuItem.Size = new System.Drawing.Size(139, 22);
			this.έξοδοςToolStripMenuItem.Text = "Έξοδος";
			this.έξοδοςToolStripMenuItem.Click += new EventHandler(this.ExitToolStripMenuItem_Click);
			// 
			// αναφορέςToolStripMenuItem
			// 
			this.αναφορέςToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.είσοδοιΟχημάτωνToolStripMenuItem,
				this.ωριαίαΚατανομήToolStripMenuItem,
				this.ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem,
				this.επισκεψιμότηταToolStripMenuItem,
				this.σύγκρισηΗμερώνToolStripMenuItem,
				this.σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem,
				this.σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem});
			this.αναφορέςToolStripMenuItem.Name = "αναφορέςToolStripMenuItem";
			this.αναφορέςToolStripMenuItem.Size = new System.Drawing.Size(74, 20);
			this.αναφορέςToolStripMenuItem.Text = "Αναφορές";
			// 
			// είσοδοιΟχημάτωνToolStripMenuItem
			// 
			this.είσοδοιΟχημάτωνToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.simple1ToolStripMenuItem,
				this.diagram1ToolStripMenuItem,
				this.διάγραμμαΠίταToolStripMenuItem,
				this.εξαγωγήXMLToolStripMenuItem});
			this.είσοδοιΟχημάτωνToolStripMenuItem.Name = "είσοδοιΟχημάτωνToolStripMenuItem";
			this.είσοδοιΟχημάτωνToolStripMenuItem.Size = new System.Drawing.Size(275, 22);
			this.είσοδοιΟχημάτωνToolStripMenuItem.Text = "Είσοδοι οχημάτων";
			// 
			// simple1ToolStripMenuItem
			// 
			this.simple1ToolStripMenuItem.Name = "simple1ToolStripMenuItem";
			this.simple1ToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.simple1ToolStripMenuItem.Text = "Απλή μορφή";
			this.simple1ToolStripMenuItem.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// diagram1ToolStripMenuItem
			// 
			this.diagram1ToolStripMenuItem.Name = "diagram1ToolStripMenuItem";
			this.diagram1ToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.diagram1ToolStripMenuItem.Text = "Διάγραμμα (Μπάρες)";
			this.diagram1ToolStripMenuItem.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// διάγραμμαΠίταToolStripMenuItem
			// 
			this.διάγραμμαΠίταToolStripMenuItem.Name = "διάγραμμαΠίταToolStripMenuItem";
			this.διάγραμμαΠίταToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.διάγραμμαΠίταToolStripMenuItem.Text = "Διάγραμμα (Πίτα)";
			this.διάγραμμαΠίταToolStripMenuItem.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// εξαγωγήXMLToolStripMenuItem
			// 
			this.εξαγωγήXMLToolStripMenuItem.Name = "εξαγωγήXMLToolStripMenuItem";
			this.εξαγωγήXMLToolStripMenuItem.Size = new System.Drawing.Size(188, 22);
			this.εξαγωγήXMLToolStripMenuItem.Text = "Εξαγωγή XML";
			this.εξαγωγήXMLToolStripMenuItem.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// ωριαίαΚατανομήToolStripMenuItem
			// 
			this.ωριαίαΚατανομήToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.απλήΜορφήToolStripMenuItem,
				this.διάγραμμαToolStripMenuItem,
				this.εξαγωγήXMLToolStripMenuItem1});
			this.ωριαίαΚατανομήToolStripMenuItem.Name = "ωριαίαΚατανομήToolStripMenuItem";
			this.ωριαίαΚατανομήToolStripMenuItem.Size = new System.Drawing.Size(275, 22);
			this.ωριαίαΚατανομήToolStripMenuItem.Text = "Ωριαία κατανομή";
			// 
			// απλήΜορφήToolStripMenuItem
			// 
			this.απλήΜορφήToolStripMenuItem.Name = "απλήΜορφήToolStripMenuItem";
			this.απλήΜορφήToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.απλήΜορφήToolStripMenuItem.Text = "Απλή μορφή";
			this.απλήΜορφήToolStripMenuItem.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// διάγραμμαToolStripMenuItem
			// 
			this.διάγραμμαToolStripMenuItem.Name = "διάγραμμαToolStripMenuItem";
			this.διάγραμμαToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.διάγραμμαToolStripMenuItem.Text = "Διάγραμμα";
			this.διάγραμμαToolStripMenuItem.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// εξαγωγήXMLToolStripMenuItem1
			// 
			this.εξαγωγήXMLToolStripMenuItem1.Name = "εξαγωγήXMLToolStripMenuItem1";
			this.εξαγωγήXMLToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.εξαγωγήXMLToolStripMenuItem1.Text = "Εξαγωγή XML";
			this.εξαγωγήXMLToolStripMenuItem1.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem
			// 
			this.ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.διάγραμμαToolStripMenuItem1,
				this.εξαγωγήXMLToolStripMenuItem2});
			this.ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem.Name = "ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem";
			this.ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem.Size = new System.Drawing.Size(275, 22);
			this.ημερήσιοΔιάγραμμαΟχημάτωνToolStripMenuItem.Text = "Ημερήσιο διάγραμμα οχημάτων";
			// 
			// διάγραμμαToolStripMenuItem1
			// 
			this.διάγραμμαToolStripMenuItem1.Name = "διάγραμμαToolStripMenuItem1";
			this.διάγραμμαToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.διάγραμμαToolStripMenuItem1.Text = "Διάγραμμα";
			this.διάγραμμαToolStripMenuItem1.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// εξαγωγήXMLToolStripMenuItem2
			// 
			this.εξαγωγήXMLToolStripMenuItem2.Name = "εξαγωγήXMLToolStripMenuItem2";
			this.εξαγωγήXMLToolStripMenuItem2.Size = new System.Drawing.Size(152, 22);
			this.εξαγωγήXMLToolStripMenuItem2.Text = "Εξαγωγή XML";
			this.εξαγωγήXMLToolStripMenuItem2.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// επισκεψιμότηταToolStripMenuItem
			// 
			this.επισκεψιμότηταToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.διάγραμμαToolStripMenuItem2,
				this.εξαγωγήXMLToolStripMenuItem3});
			this.επισκεψιμότηταToolStripMenuItem.Name = "επισκεψιμότηταToolStripMenuItem";
			this.επισκεψιμότηταToolStripMenuItem.Size = new System.Drawing.Size(275, 22);
			this.επισκεψιμότηταToolStripMenuItem.Text = "Επισκεψιμότητα";
			// 
			// διάγραμμαToolStripMenuItem2
			// 
			this.διάγραμμαToolStripMenuItem2.Name = "διάγραμμαToolStripMenuItem2";
			this.διάγραμμαToolStripMenuItem2.Size = new System.Drawing.Size(152, 22);
			this.διάγραμμαToolStripMenuItem2.Text = "Διάγραμμα";
			this.διάγραμμαToolStripMenuItem2.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// εξαγωγήXMLToolStripMenuItem3
			// 
			this.εξαγωγήXMLToolStripMenuItem3.Name = "εξαγωγήXMLToolStripMenuItem3";
			this.εξαγωγήXMLToolStripMenuItem3.Size = new System.Drawing.Size(152, 22);
			this.εξαγωγήXMLToolStripMenuItem3.Text = "Εξαγωγή XML";
			this.εξαγωγήXMLToolStripMenuItem3.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// σύγκρισηΗμερώνToolStripMenuItem
			// 
			this.σύγκρισηΗμερώνToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.διάγραμμαToolStripMenuItem3,
				this.εξαγωγήXMLToolStripMenuItem4});
			this.σύγκρισηΗμερώνToolStripMenuItem.Name = "σύγκρισηΗμερώνToolStripMenuItem";
			this.σύγκρισηΗμερώνToolStripMenuItem.Size = new System.Drawing.Size(275, 22);
			this.σύγκρισηΗμερώνToolStripMenuItem.Text = "Σύγκριση ημερών";
			// 
			// διάγραμμαToolStripMenuItem3
			// 
			this.διάγραμμαToolStripMenuItem3.Name = "διάγραμμαToolStripMenuItem3";
			this.διάγραμμαToolStripMenuItem3.Size = new System.Drawing.Size(152, 22);
			this.διάγραμμαToolStripMenuItem3.Text = "Διάγραμμα";
			this.διάγραμμαToolStripMenuItem3.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// εξαγωγήXMLToolStripMenuItem4
			// 
			this.εξαγωγήXMLToolStripMenuItem4.Name = "εξαγωγήXMLToolStripMenuItem4";
			this.εξαγωγήXMLToolStripMenuItem4.Size = new System.Drawing.Size(152, 22);
			this.εξαγωγήXMLToolStripMenuItem4.Text = "Εξαγωγή XML";
			this.εξαγωγήXMLToolStripMenuItem4.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem
			// 
			this.σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.διάγραμμαToolStripMenuItem4,
				this.εξαγωγήXMLToolStripMenuItem5});
			this.σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem.Name = "σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem";
			this.σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem.Size = new System.Drawing.Size(275, 22);
			this.σύγκρισηΕπισκεψιμότηταςΠεριόδωνToolStripMenuItem.Text = "Σύγκριση επισκεψιμότητας περιόδων";
			// 
			// διάγραμμαToolStripMenuItem4
			// 
			this.διάγραμμαToolStripMenuItem4.Name = "διάγραμμαToolStripMenuItem4";
			this.διάγραμμαToolStripMenuItem4.Size = new System.Drawing.Size(152, 22);
			this.διάγραμμαToolStripMenuItem4.Text = "Διάγραμμα";
			this.διάγραμμαToolStripMenuItem4.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// εξαγωγήXMLToolStripMenuItem5
			// 
			this.εξαγωγήXMLToolStripMenuItem5.Name = "εξαγωγήXMLToolStripMenuItem5";
			this.εξαγωγήXMLToolStripMenuItem5.Size = new System.Drawing.Size(152, 22);
			this.εξαγωγήXMLToolStripMenuItem5.Text = "Εξαγωγή XML";
			this.εξαγωγήXMLToolStripMenuItem5.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem
			// 
			this.σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.διάγραμμαToolStripMenuItem5,
				this.εξαγωγήXMLToolStripMenuItem6});
			this.σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem.Name = "σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem";
			this.σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem.Size = new System.Drawing.Size(275, 22);
			this.σύγκρισηΕπισκεψιμότηταςΜηνώνToolStripMenuItem.Text = "Σύγκριση επισκεψιμότητας μηνών";
			// 
			// διάγραμμαToolStripMenuItem5
			// 
			this.διάγραμμαToolStripMenuItem5.Name = "διάγραμμαToolStripMenuItem5";
			this.διάγραμμαToolStripMenuItem5.Size = new System.Drawing.Size(152, 22);
			this.διάγραμμαToolStripMenuItem5.Text = "Διάγραμμα";
			this.διάγραμμαToolStripMenuItem5.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// εξαγωγήXMLToolStripMenuItem6
			// 
			this.εξαγωγήXMLToolStripMenuItem6.Name = "εξαγωγήXMLToolStripMenuItem6";
			this.εξαγωγήXMLToolStripMenuItem6.Size = new System.Drawing.Size(152, 22);
			this.εξαγωγήXMLToolStripMenuItem6.Text = "Εξαγωγή XML";
			this.εξαγωγήXMLToolStripMenuItem6.Click += new EventHandler(this.ToolStripMenuItem_Click);
			// 
			// βοήθειαToolStripMenuItem
			// 
			this.βοήθειαToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
				this.θέματαToolStripMenuItem,
				this.περίToolStripMenuItem});
			this.βοήθειαToolStripMenuItem.Name = "βοήθειαToolStripMenuItem";
			this.βοήθειαToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
			this.βοήθειαToolStripMenuItem.Text = "Βοήθεια";
			// 
			// θέματαToolStripMenuItem
			// 
			this.θέματαToolStripMenuItem.Name = "θέματαToolStripMenuItem";
			this.θέματαToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.θέματαToolStripMenuItem.Text = "Θέματα";
			this.θέματαToolStripMenuItem.Click += new EventHandler(this.SubjectsToolStripMenuItem_Click);
			// 
			// περίToolStripMenuItem
			// 
			this.περίToolStripMenuItem.Name = "περίToolStripMenuItem";
			this.περίToolStripMenuItem.Size = new System.Drawing.Size(115, 22);
			this.περίToolStripMenuItem.Text = "Περί";
			this.περίToolStripMenuItem.Click += new EventHandler(this.aboutToolStripMenuItem_Click);
			// 
			// panel1
			// 
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 24);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(284, 238);
			this.panel1.TabIndex = 1;
			// 
			// sfd
			// 
			this.sfd.DefaultExt = "xml";
			this.sfd.Filter = "XML files (*.xml)|*.xml|All files (*.*)|*.*";
			// 
			// timer1
			// 
			this.timer1.Interval = 300000;
			this.timer1.Tick += new EventHandler(this.timer1_Tick);
			// 
			// iPark2Form
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 262);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "iPark2Form";
			this.Text = STR_iPark2;
			this.FormClosing += new FormClosingEventHandler(this.iPark2Form_FormClosing);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Total entries per area over one date-time range, from a single EntriesPerArea query. The
		/// body has a row for each of the nine areas, and areas missing from the result count as 0.
		/// </summary>
		private void Report1(string title, int type)
		{
			if (rfrm1 == null) rfrm1 = new ReportForm1(title);
			if (rfrm1.ShowDialog(this) != DialogResult.OK) return;
			int total = 0;
			SQLiteCommand cmd = Sql.EntriesPerArea;
			SQLiteParameterCollection prm = cmd.Parameters;
			DateTime from = rfrm1.From;
			DateTime to = rfrm1.To;
			prm["LOGDATETIME_FROM"].Value = from;
			prm["LOGDATETIME_TO"].Value = to;
			DataTable tbl = new DataTable();
			SQLiteDataAdapter da = new SQLiteDataAdapter(cmd);
			da.Fill(tbl);
			XDocument doc = new XDocument();
			XElement header = new XElement("header",
				new XElement("datefrom", from.ToString("yyyy-MM-dd")),
				new XElement("timefrom", from.ToString("HH:mm")),
				new XElement("dateto", to.ToString("yyyy-MM-dd")),
				new XElement("timeto", to.ToString("HH:mm")));
			XElement body = new XElement("body");
			for (int areaid = 1; areaid <= WEBIO_COUNT; areaid++) {
				DataView view = tbl.DefaultView;
				int entries = 0;
				// The filter picks out one area; column 1 of its first row is the count, and a
				// value that cannot be converted also gives 0.
				view.RowFilter = string.Format("areaid={0}", areaid);
				if (view.Count != 0) {
					try {
						entries = Convert.ToInt32(view[0][1]);
					} catch {
					}
				}
				body.Add(new XElement("row",
					new XElement("areaid", areaid),
					new XElement("area", WebIOParams.GetByDisplayIndex(areaid).RoomName),
					new XElement("count", entries)));
				total += entries;
			}
			XElement footer = new XElement("footer", new XElement("total", total));
			if (type != 9999)
				doc.Add(new XProcessingInstruction("xml-stylesheet", string.Format("type=\"text/xsl\" href=\"report1-{0}.xslt\"", type)));
			doc.Add(new XElement("report", header, body, footer));
			string outfile = Path.Combine(OutDir, "report1.xml");
			doc.Save(outfile);
			if (type == 9999) ExportXML("report1.xml", outfile); else ShowReport(Text, outfile);
		}

		/// <summary>
		/// Opens a non-modal browser window on the saved XML file. Its xml-stylesheet instruction,
		/// when present, names a reportN-type.xslt next to the file in OutDir.
		/// </summary>
		private void ShowReport(string title, string file)
		{
			WebBrowserForm frm = new WebBrowserForm();
			frm.Text = title;
			frm.Show();
			frm.wb.Url = new Uri(Path.GetFullPath(file));
		}

		/// <summary>
		/// Holidays come from Sql.Holidays, cached until a reload is forced or the cache is
		/// cleared. Rows with RECURSIVE 0 match one exact date. Other rows match the same day and
		/// month in any year, so a recurring entry for the 25th of December matches that day every
		/// year.
		/// </summary>
		private bool IsHoliday(DateTime dt, bool usecache)
		{
			if (!usecache || holidaytbl == null) {
				holidaytbl = new DataTable();
				SQLiteDataAdapter da = new SQLiteDataAdapter(Sql.Holidays);
				da.Fill(holidaytbl);
			}
			foreach (DataRow dr in holidaytbl.Rows) {
				DateTime day = Convert.ToDateTime(dr["DAY"]);
				if (Convert.ToInt32(dr["RECURSIVE"]) == 0) {
					if (dt.Date == day.Date) return true;
				} else {
					if (dt.Day == day.Day && dt.Month == day.Month) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Offers the generated file under its report name and copies it over any file already at
		/// the chosen path; copy errors are shown as a message.
		/// </summary>
		private void ExportXML(string orgfname, string outf)
		{
			sfd.FileName = orgfname;
			if (sfd.ShowDialog() == DialogResult.OK) {
				try {
					File.Copy(outf, sfd.FileName, true);
				} catch (Exception ex) {
					MessageBox.Show(ex.Message);
				}
			}
		}

		/// <summary>
		/// Walks up the OwnerItem chain, putting each parent's text in front, so a leaf under two
		/// menus gives "Αναφορές - Ωριαία κατανομή - Διάγραμμα".
		/// </summary>
		private static string GetFullText(object sender)
		{
			ToolStripItem item = sender as ToolStripItem;
			StringBuilder sb = new StringBuilder();
			while (item != null) {
				if (sb.Length == 0) sb.Append(item.Text);
				else sb.Insert(0, string.Format("{0} - ", item.Text));
				item = item.OwnerItem;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Rewrites the Report2 file in place. In each hourly row, areas 4 and 5 are merged into
		/// one group record and areas 6 and 7 into another. For the other areas, and for the groups
		/// through UpdateGroup, out is recomputed from the previous hour's balance. prevs carries
		/// each area's last balance from one row to the next.
		/// </summary>
		private void ProcessXML2(string fpath, string outpath)
		{
			XmlDocument doc = new XmlDocument();
			Dictionary<int, int> prevs = new Dictionary<int, int>();
			doc.Load(fpath);
			XmlNode body = doc.SelectSingleNode("/report/body");
			if (body == null) return;
			XmlNodeList rows = body.SelectNodes("row");
			if (rows == null) return;
			foreach (XmlNode row in rows) {
				cTIMEREC group45 = new cTIMEREC(45);
				cTIMEREC group67 = new cTIMEREC(67);
				XmlNodeList recs = row.SelectNodes("timerecord");
				XmlNode node45 = null;
				XmlNode node67 = null;
				if (recs == null) continue;
				// Walks the records backwards so that removing records for areas 5 and 7 does not
				// shift the ones still to be visited.
				for (int i = recs.Count - 1; i >= 0; i--) {
					XmlNode rec = recs[i];
					int areaid, cin, cout, cleft;
					string area;
					XmlNode outnode, leftnode;
					try {
						areaid = StringExtender.ToIntDef(rec.SelectSingleNode("areaid").InnerText, 0);
					} catch {
						areaid = 0;
					}
					try {
						area = rec.SelectSingleNode("area").InnerText;
					} catch {
						area = string.Empty;
					}
					try {
						cin = StringExtender.ToIntDef(rec.SelectSingleNode("in").InnerText, 0);
					} catch {
						cin = 0;
					}
					try {
						outnode = rec.SelectSingleNode("out");
						cout = StringExtender.ToIntDef(outnode.InnerText, 0);
					} catch {
						outnode = null;
						cout = 0;
					}
					try {
						leftnode = rec.SelectSingleNode("left");
						cleft = StringExtender.ToIntDef(leftnode.InnerText, 0);
					} catch {
						leftnode = null;
						cleft = 0;
					}
					if (areaid == 4 || areaid == 5) {
						group45.Add(area, cin, cout, cleft);
					} else if (areaid == 6 || areaid == 7) {
						group67.Add(area, cin, cout, cleft);
					} else {
						if (prevs.ContainsKey(areaid)) {
							int prev = prevs[areaid];
							// Out is derived from the balance change: previous 10, in 3, balance 8
							// gives out 5. If that goes negative, out becomes 0 and the balance
							// becomes previous + in: previous 10, in 2, balance 15 gives out 0 and
							// balance 12. The first hour has no previous value and keeps its
							// queried figures.
							cout = prev + cin - cleft;
							if (cout < 0) {
								cout = 0;
								cleft = prev + cin;
							}
							if (outnode != null) outnode.InnerText = cout.ToString();
							if (leftnode != null) leftnode.InnerText = cleft.ToString();
						}
						prevs[areaid] = cleft;
					}
					// The area 4 and area 6 records are kept as the nodes the group figures are
					// written into; the records for 5 and 7 are removed.
					switch (areaid) {
						case 4:
							node45 = rec;
							break;
						case 6:
							node67 = rec;
							break;
						case 5:
						case 7:
							row.RemoveChild(rec);
							break;
					}
				}
				UpdateGroup(prevs, node45, group45);
				UpdateGroup(prevs, node67, group67);
			}
			if (outpath == null) outpath = fpath;
			doc.Save(outpath);
		}

		/// <summary>
		/// Rewrites the Report3 or Report5 file in place. Each row's area records are summed into
		/// one "Unified" record with area id 99. Out is then recomputed from the previous row's
		/// balance the same way as in ProcessXML2. The previous balance is reset when the row's
		/// date changes, so in Report5 each day starts fresh. Report3 rows carry no date, so all
		/// its hours form one chain.
		/// </summary>
		private void ProcessXML35(string fpath, string outpath)
		{
			int prevleft = -1;
			XmlDocument doc = new XmlDocument();
			string prevdate = null;
			doc.Load(fpath);
			XmlNode body = doc.SelectSingleNode("/report/body");
			if (body == null) return;
			XmlNodeList rows = body.SelectNodes("row");
			if (rows == null) return;
			foreach (XmlNode row in rows) {
				string date;
				try {
					date = row.SelectSingleNode("date").InnerText;
				} catch {
					date = null;
				}
				if (string.IsNullOrEmpty(prevdate)) prevdate = date;
				if (date != prevdate) {
					prevdate = date;
					prevleft = -1;
				}
				int cin = 0, cout = 0, cleft = 0;
				XmlNodeList recs = row.SelectNodes("timerecord");
				if (recs == null) continue;
				for (int i = recs.Count - 1; i >= 0; i--) {
					XmlNode rec = recs[i];
					try {
						cin += StringExtender.ToIntDef(rec.SelectSingleNode("in").InnerText, 0);
					} catch {
					}
					try {
						cout += StringExtender.ToIntDef(rec.SelectSingleNode("out").InnerText, 0);
					} catch {
					}
					try {
						cleft += StringExtender.ToIntDef(rec.SelectSingleNode("left").InnerText, 0);
					} catch {
					}
					row.RemoveChild(rec);
				}
				// prevleft is -1 on the first row of each date, so that row keeps the summed out
				// figure.
				if (prevleft >= 0) {
					cout = prevleft + cin - cleft;
					if (cout < 0) {
						cout = 0;
						cleft = prevleft + cin;
					}
				}
				XmlElement el = doc.CreateElement("timerecord");
				XmlNode unified = row.AppendChild(el);
				el = doc.CreateElement("areaid");
				el.InnerText = "99";
				unified.AppendChild(el);
				el = doc.CreateElement("area");
				el.InnerText = "Unified";
				unified.AppendChild(el);
				el = doc.CreateElement("in");
				el.InnerText = cin.ToString();
				unified.AppendChild(el);
				el = doc.CreateElement("out");
				el.InnerText = cout.ToString();
				unified.AppendChild(el);
				el = doc.CreateElement("left");
				el.InnerText = cleft.ToString();
				unified.AppendChild(el);
				prevleft = cleft;
			}
			if (outpath == null) outpath = fpath;
			doc.Save(outpath);
		}

		/// <summary>
		/// Applies the same balance-based recalculation of out to a merged group, stores the
		/// group's balance for the next hour, and writes the figures into the kept node. Each write
		/// is guarded, so a missing node or child writes nothing while prevs is still updated.
		/// </summary>
		private void UpdateGroup(Dictionary<int, int> prevs, XmlNode gnode, cTIMEREC data)
		{
			if (prevs.ContainsKey(data.areaid)) {
				int prev = prevs[data.areaid];
				data.cout = prev + data.cin - data.cleft;
				if (data.cout < 0) {
					data.cout = 0;
					data.cleft = prev + data.cin;
				}
			}
			prevs[data.areaid] = data.cleft;
			try {
				gnode.SelectSingleNode("areaid").InnerText = data.areaid.ToString();
			} catch {
			}
			try {
				gnode.SelectSingleNode("area").InnerText = data.area;
			} catch {
			}
			try {
				gnode.SelectSingleNode("in").InnerText = data.cin.ToString();
			} catch {
			}
			try {
				gnode.SelectSingleNode("out").InnerText = data.cout.ToString();
			} catch {
			}
			try {
				gnode.SelectSingleNode("left").InnerText = data.cleft.ToString();
			} catch {
			}
		}

		/// <summary>
		/// Calls the handlers on the caller's thread; from Process that is a polling thread holding
		/// the entry's monitor.
		/// </summary>
		protected virtual void OnInputStateChanged(InputStateChangedEventArgs e)
		{
			if (InputStateChanged != null) InputStateChanged(this, e);
		}

		/// <summary>
		/// Pairs an output thread with the first entry found for its address; that entry supplies
		/// the address, port, password and timeout the thread uses.
		/// </summary>
		private class ThrPrm
		{
			public Thread t;
			public WebIOParams p;

			public ThrPrm(Thread t, WebIOParams p)
			{
				this.t = t;
				this.p = p;
			}
		}

		/// <summary>
		/// One instance per worker thread, reused every cycle. The thread sets u and e before each
		/// send, ReceiveFromUDP fills mrcv, and the thread reads mrcv after its sleep.
		/// </summary>
		private class UdpState
		{
			public UdpClient u;
			public IPEndPoint e;
			public string mrcv;
		}

		/// <summary>
		/// Signature used to marshal ShowMessage onto the UI thread.
		/// </summary>
		private delegate void ShowMessageDelegate(string s);
	}
}
