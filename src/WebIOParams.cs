/*
 * Holds the settings and live state of one networked I/O device that serves one counted room: its
 * address, timings, six gates, input-to-gate mapping, counter and capacity. Each instance
 * registers itself in a static dictionary keyed by DisplayIndex, so GetByDisplayIndex can find it.
 * Load and Save move every setting through the ParamsBase LoadX/SaveValue helpers, and each Gate
 * is stored under its own key. A change to Counter immediately updates the display, saves the
 * counter and refreshes the attached panel and global totals. Output bits are written into a mask
 * dictionary shared through SetOutputMasks, so that dictionary must be set before SetOutBit is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Formatters.Soap;
using System.ComponentModel;

namespace com.bratanix
{
    public class WebIOParams : ParamsBase
    {
        /// <summary>
        /// Zero-based slot of the device; DisplayIndex is this value plus one.
        /// </summary>
        public int idx;
        public WebIOParams(int idx, string key): base(false, key)
        {
            this.idx = idx;
            // The check runs before registration, so a negative index never reaches List.
            if (idx < 0) throw new Exception("Invalid index");
            // This registers the instance under DisplayIndex (idx+1), and a later instance with
            // the same idx replaces it. Clone gives the slot back to the original.
            WebIOParams.List[DisplayIndex] = this;
            // Loopback is a placeholder address until Load or IPText sets the real one.
            m_ip = IPAddress.Parse("127.0.0.1");
            // Both rows of input states start with the same shared Empty instance. Sharing it
            // works because InputState cannot be changed after construction.
            for (int i = 0; i < 2; i++)
                for (int j = 0; j < WebIOParams.INPUTS_PER_DEVICE; j++)
                    this.states[i, j] = InputState.Empty;
            // Gates are numbered from 1, but their keys use the zero-based loop index. The gate
            // with Index 1 is stored under "\Gates\0", and Index 6 under "\Gates\5".
            for (int i = 0; i < GATES_PER_DEVICE; i++)
                m_gates[i] = new Gate(i + 1, this.RegistryString + string.Format("\\Gates\\{0}", i));
            for (int i = 0; i < WebIOParams.INPUTS_PER_DEVICE; i++)
                m_In2Out[i] = 0;
        }

        /// <summary>
        /// Shared by all instances. While it is null, counter display and accumulator updates are
        /// skipped.
        /// </summary>
        static GlobalParams gprm=null;
        public static void SetGlobalParams(GlobalParams gprm)
        {
            WebIOParams.gprm = gprm;
        }

        /// <summary>
        /// An unknown display index returns null instead of throwing.
        /// </summary>
        public static WebIOParams GetByDisplayIndex(int displayindex)
        {
            if (!List.ContainsKey(displayindex)) return null;
            return List[displayindex];
        }

        WebIOPanel m_control;
        public void SetControl(WebIOPanel p)
        {
            m_control = p;
        }
        [Browsable(false)]
        public WebIOPanel Control
        {
            get{return m_control;}
        }

        /// <summary>
        /// Maps a device's IPv4 address, as the long from IPAddress.Address, to that device's
        /// 16-bit output word. It is supplied from outside and stays null until SetOutputMasks
        /// runs.
        /// </summary>
        Dictionary<long, UInt16> omasks = null;
        [Browsable(false)]
        public Dictionary<long, UInt16> OutputMasks
        {
            get
            {
                return omasks;
            }
        }
        public void SetOutputMasks(Dictionary<long, UInt16> omasks)
        {
            this.omasks = omasks;
        }

        /// <summary>
        /// Sets or clears one bit of this device's output word. For example, bit 4 gives mask
        /// 0x0010, so state true ORs it in and false ANDs with 0xFFEF.
        /// </summary>
        public void SetOutBit(int bit, bool state)
        {
            // A bit of zero or less gives mask 1. A bit of 16 or more shifts past the 16-bit word
            // and casts to 0, which leaves the word unchanged.
            UInt16 mask = (UInt16)(bit > 0 ? 1 << bit : 1);
            // Locking the shared dictionary orders this update against other code that locks it.
            // The dictionary must already hold an entry for IP.Address, or the read-modify-write
            // throws KeyNotFoundException.
            lock (this.OutputMasks)
            {
                if (state) this.OutputMasks[this.IP.Address] |= mask;
                else this.OutputMasks[this.IP.Address] &= (UInt16)~mask;
            }
        }

        /// <summary>
        /// Upper bound for ScreenID.
        /// </summary>
        public const int MAXSCRID = 32;

        int m_Id = 0;
        [Description("Κωδικός αριθμός πινακίδας αυτού του χώρου (0=χωρίς πινακίδα, 1-32)")]
        [Category(CTG_SCR)]
        [DisplayName("ID πινακίδας")]
        [DefaultValue(0)]
        public int ScreenID
        {
            get
            {
                return m_Id;
            }
            set
            {
                // The value is clamped to 0..MAXSCRID: 40 becomes 32 and -3 becomes 0.
                m_Id = value>MAXSCRID ? MAXSCRID: value < 0 ? 0 : value;
            }
        }

        [Browsable(false)]
        [Category(CTG_ROOM)]
        public int DisplayIndex
        {
            get
            {
                return idx + 1;
            }
        }

        int m_counter = 0;
        [Browsable(false)]
        [Category(CTG_ROOM)]
        public int Counter
        {
            get
            {
                return m_counter;
            }
            set
            {
                // The old value is kept so the side effects run only on a real change. Setting the
                // same value, or a second negative value that clamps to 0 again, does nothing
                // more.
                int i = m_counter;
                m_counter = value < 0 ? 0 : value;
                if (i != m_counter)
                {
                    // The order is screen display, persisting the counter, the panel, then the
                    // global accumulators. The accumulators read counters that are already saved
                    // and updated.
                    DisplayCounter();
                    SaveCounter();
                    if (m_control != null) m_control.UpdateCounter();
                    if (WebIOParams.gprm != null) gprm.DisplayAccumulators();
                }
            }
        }
        public void DisplayCounter()
        {
            // Sends this room's ScreenID, count and capacity to the global display. It does
            // nothing until SetGlobalParams has been called.
            if (gprm != null) gprm.DisplayCounter(ScreenID, Counter, Capacity);
        }
        int m_capacity = 100;
        [DefaultValue(100)]
        [Category(CTG_ROOM)]
        [DisplayName("Χωρητικότητα")]
        [Description("Πλήθος οχημάτων που μπορεί να δεχθεί ο χώρος")]
        public int Capacity
        {
            get
            {
                return m_capacity;
            }
            set
            {
                int i = m_capacity;
                // The lower bound is 1, so 0 or a negative value becomes 1. Unlike Counter, a
                // change here only refreshes the panel and is not saved or sent to the screen.
                m_capacity = value < 1 ? 1 : value;
                if ((i != m_capacity) && (m_control!=null)) m_control.UpdateCounter();
            }
        }
        string m_roomname = null;
        [DisplayName("Όνομα")]
        [Category(CTG_ROOM)]
        [Description("Περιγραφή χώρου")]
        public string RoomName
        {
            get
            {
                // An unset name falls back to a generated one such as "Χώρος #3" for idx 2. Save
                // writes this getter value, so the generated name is what gets stored and loaded
                // back.
                return string.IsNullOrEmpty(m_roomname) ? string.Format("Χώρος #{0}", DisplayIndex) : m_roomname;
            }
            set
            {
                m_roomname = value;
            }
        }
        /// <summary>
        /// Counter is loaded first, so its change side effects run with the Capacity and ScreenID
        /// held before this call. A fresh instance therefore uses 100 and 0 at that point.
        /// </summary>
        public override void Load()
        {
            Counter = LoadInt("Counter", 0);
            RoomName = LoadString("RoomName", string.Empty);
            // IPAddress.Parse throws FormatException on a malformed stored value, and Load does
            // not catch it.
            IP = IPAddress.Parse(LoadString("IP", "127.0.0.1"));
            Port=LoadInt("Port", WebIOParams.DEF_PORT);
            Timeout=LoadInt("Timeout", WebIOParams.MIN_TIMEOUT);
            Password=LoadString("Password", string.Empty);
            Capacity = LoadInt("Capacity", WebIOParams.DEF_CAPACITY);
            RelayTimeout=LoadInt("RelayTimeout", DEF_RELAYTIMEOUT);
            for (int i = 0; i < GATES_PER_DEVICE; i++) m_gates[i].Load();
            // Replaces the mapping array outright with the stored one or with DEF_IN2OUT.
            m_In2Out = LoadIn2Out();
            ScreenID=LoadInt("ScreenID", 0);
        }
        int[] LoadIn2Out()
        {
            // A missing or empty stored value, or any deserialization error, falls back to
            // DEF_IN2OUT, which is INPUTS_PER_DEVICE zeros.
            int[] arr = DEF_IN2OUT;
            try
            {
                string s = LoadString("In2Out", string.Empty);
                if (!string.IsNullOrEmpty(s))
                {
                    SoapFormatter sf = new SoapFormatter();
                    // Reads back the single-line SOAP text that In2OutAsSoap writes, as ASCII
                    // bytes.
                    using (MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(s)))
                        arr = (int[])sf.Deserialize(ms);
                }
            }
            catch
            {
            }
            return arr;
        }
        /// <summary>
        /// Persists only the counter, which lets the Counter setter save every change without
        /// writing the full settings.
        /// </summary>
        public void SaveCounter()
        {
            SaveValue("Counter", Counter);
        }
        /// <summary>
        /// Writes the same keys Load reads, and each gate saves itself under its own key.
        /// </summary>
        public override void Save()
        {
            SaveCounter();
            SaveValue("RoomName", RoomName);
            SaveValue("IP", IP.ToString());
            SaveValue("Port", Port);
            SaveValue("Timeout", Timeout);
            SaveValue("Password", Password);
            SaveValue("Capacity", Capacity);
            SaveValue("RelayTimeout", RelayTimeout);
            for (int i = 0; i < GATES_PER_DEVICE; i++) m_gates[i].Save();
            SaveValue("In2Out", In2OutAsSoap());
            SaveValue("ScreenID", ScreenID);
        }
        /// <summary>
        /// Serializes In2Out as SOAP XML and strips carriage returns and line feeds, so the whole
        /// array fits in one stored string value.
        /// </summary>
        public string In2OutAsSoap()
        {
            SoapFormatter sf = new SoapFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                sf.Serialize(ms, In2Out);
                // Rewinding is required, or ReadToEnd would start at the end of the just-written
                // stream and return nothing.
                ms.Position = 0;
                using (StreamReader str = new StreamReader(ms))
                {
                    string ss = str.ReadToEnd();
                    return ss.Replace("\r", "").Replace("\n", "");
                }
            }
        }
        /// <summary>
        /// The copy takes every setting except Counter, which starts at 0. It has its own IP
        /// object, its own gate clones and its own In2Out array. Control, output masks and input
        /// states are not carried over.
        /// </summary>
        public override object Clone()
        {
            WebIOParams si = new WebIOParams(idx, RegistryString);
            WebIOParams.List[DisplayIndex] = this;
            si.RoomName = RoomName;
            // Building from the address bytes keeps the copy from sharing this instance's
            // IPAddress object.
            si.IP = new IPAddress(IP.GetAddressBytes());
            si.Port = Port;
            si.Password = Password;
            si.Capacity = Capacity;
            si.Timeout = Timeout;
            si.RelayTimeout = RelayTimeout;
            // Overwrites the gates the constructor created with clones, which keep each Index and
            // key.
            for (int i = 0; i < GATES_PER_DEVICE; i++) si.Gates[i] = Gates[i].Clone() as Gate;
            // Copying element by element into the copy's own array means later edits to one
            // mapping do not affect the other.
            for (int i = 0; i < WebIOParams.INPUTS_PER_DEVICE; i++)
                si.In2Out[i] = this.In2Out[i];
            si.ScreenID = ScreenID;
            return si;
        }

        [DisplayName("Διεύθυνση IP")]
        [Category(CTG_COMM)]
        [Description("Διεύθυνση IP της συσκευής")]
        public string IPText
        {
            get
            {
                return IP.ToString();
            }
            set
            {
                // IPAddress.Parse throws on invalid text, and IP then keeps its previous value.
                IP = IPAddress.Parse(value);
            }
        }

        IPAddress m_ip = null;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IPAddress IP
        {
            get
            {
                return m_ip;
            }
            set
            {
                m_ip = value;
            }
        }

        const int DEF_PORT = 42279;
        int m_port = DEF_PORT;
        [DefaultValue(DEF_PORT)]
        [DisplayName("Θύρα")]
        [Category(CTG_COMM)]
        [Description("Θύρα UDP της συσκευής")]
        public int Port
        {
            get
            {
                return m_port;
            }
            set
            {
                // The value is clamped to the UDP port range: -1 becomes 0 and 70000 becomes
                // 65535.
                m_port = value < 0 ? 0 : value > 65535 ? 65535 : value;
            }
        }

        int m_timeout = MIN_TIMEOUT;

        private const int MIN_TIMEOUT = 100;

        [Category(CTG_MISC)]
        [Description("Ελάχιστος χρόνος μεταξύ δύο ελέγχων κατάστασης (σε msec)")]
        [DisplayName("Χρόνος ελέγχου")]
        [DefaultValue(MIN_TIMEOUT)]
        public int Timeout
        {
            get
            {
                return m_timeout;
            }
            set
            {
                // Values below 100 ms are raised to 100, so 50 becomes 100.
                m_timeout = value < MIN_TIMEOUT ? MIN_TIMEOUT : value;
            }
        }


        int m_relaytimeout = DEF_RELAYTIMEOUT;
        const int DEF_RELAYTIMEOUT = 2000;
        [Description("Ο χρόνος που μεσολαβεί μεταξύ του ανοίγματος και του κλεισίματος του relay")]
        [DefaultValue(DEF_RELAYTIMEOUT)]
        [DisplayName("Χρόνος σήματος relay")]
        [Category(CTG_MISC)]
        public int RelayTimeout
        {
            get
            {
                return m_relaytimeout;
            }
            set
            {
                // Any value is accepted unchanged. GatePanel uses it as the sleep in milliseconds
                // between setting and clearing an Open or Close pulse.
                m_relaytimeout = value;
            }
        }
        string m_password = string.Empty;
        [Category(CTG_MISC)]
        [DisplayName("Κωδικός συσκευής")]
        [DefaultValue("")]
        [Description("Κωδικός συσκευής")]
        public string Password
        {
            get
            {
                return m_password;
            }
            set
            {
                m_password = value;
            }
        }

        private const int DEF_CAPACITY = 100;

        /// <summary>
        /// Exposes the six-slot array itself, so GatePanel.SetParams and Clone reach the same Gate
        /// objects the Gate0–Gate5 properties show.
        /// </summary>
        [Browsable(false)]
        public Gate[] Gates
        {
            get
            {
                return m_gates;
            }
            set
            {
                m_gates = value;
            }
        }
        Gate[] m_gates = new Gate[GATES_PER_DEVICE];

        /// <summary>
        /// Gate0 through Gate5 expose one slot each for property editing. Slot i holds the gate
        /// with Index i+1, so Gate4 and Gate5 are the virtual input and output, indices 5 and 6.
        /// </summary>
        [Editor(typeof(GateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category(CTG_GATES)]
        [Description("Πύλη 1")]
        [DisplayName("Πύλη 1")]
        public Gate Gate0
        {
            get
            {
                return m_gates[0];
            }
            set
            {
                m_gates[0] = value;
            }
        }
        [Description("Πύλη 2")]
        [Category(CTG_GATES)]
        [Editor(typeof(GateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("Πύλη 2")]
        public Gate Gate1
        {
            get
            {
                return m_gates[1];
            }
            set
            {
                m_gates[1] = value;
            }
        }
        [Category(CTG_GATES)]
        [Editor(typeof(GateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Πύλη 3")]
        [DisplayName("Πύλη 3")]
        public Gate Gate2
        {
            get
            {
                return m_gates[2];
            }
            set
            {
                m_gates[2] = value;
            }
        }
        [Category(CTG_GATES)]
        [DisplayName("Πύλη 4")]
        [Editor(typeof(GateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Πύλη 4")]
        public Gate Gate3
        {
            get
            {
                return m_gates[3];
            }
            set
            {
                m_gates[3] = value;
            }
        }
        [Editor(typeof(GateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category(CTG_GATES)]
        [DisplayName("Εικονική είσοδος")]
        [Description("Εικονική είσοδος")]
        public Gate Gate4
        {
            get
            {
                return m_gates[4];
            }
            set
            {
                m_gates[4] = value;
            }
        }
        [Description("Εικονική έξοδος")]
        [Category(CTG_GATES)]
        [DisplayName("Εικονική έξοδος")]
        [Editor(typeof(GateEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Gate Gate5
        {
            get
            {
                return m_gates[5];
            }
            set
            {
                m_gates[5] = value;
            }
        }

        /// <summary>
        /// Fallback mapping for LoadIn2Out: INPUTS_PER_DEVICE zeros.
        /// </summary>
        readonly int[] DEF_IN2OUT = new int[WebIOParams.INPUTS_PER_DEVICE];

        int[] m_In2Out = new int[WebIOParams.INPUTS_PER_DEVICE];

        /// <summary>
        /// One entry per input. Save stores the array through In2OutAsSoap, and Load replaces the
        /// whole array.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor(typeof(In2OutEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Category(CTG_GATES)]
        [DisplayName("Αντιστοίχιση αισθητήρων σε πύλες")]
        [Description("Αντιστοίχιση αισθητήρων σε πύλες")]
        public int[] In2Out
        {
            get
            {
                return m_In2Out;
            }
            set
            {
                m_In2Out = value;
            }
        }

        /// <summary>
        /// An input reading as a timestamp in ticks plus an on/off state. Both are fixed at
        /// construction.
        /// </summary>
        public class InputState
        {
            private readonly long ticks;
            public long Ticks
            {
                get
                {
                    return ticks;
                }
            }
            private readonly bool state;
            public bool State
            {
                get
                {
                    return state;
                }
            }
            public InputState(long ticks, bool state)
            {
                this.ticks = ticks;
                this.state = state;
            }

            private static InputState empty = null;
            public static InputState Empty
            {
                get
                {
                    // The shared placeholder is created on first access and returned from then on.
                    return empty ?? (empty = new InputState(0, false));
                }
            }
            public override string ToString()
            {
                return string.Format("{0}: {1}", Ticks, State);
            }
        }

        public const int INPUTS_PER_DEVICE = 12;
        /// <summary>
        /// Gates 1..4 are real and keep their name, direction and group in storage. Gates 5 and 6
        /// are the virtual ones.
        /// </summary>
        public const int REAL_GATES_PER_DEVICE = 4;

        public const int GATES_PER_DEVICE = 6;

        private const String CTG_MISC = "Διάφορα";
        private const String CTG_COMM = "Επικοινωνία";
        private const String CTG_GATES = "Πύλες";
        private const String CTG_ROOM = "Χώρος";
        private const String CTG_SCR = "Πινακίδα";

        /// <summary>
        /// Two rows of INPUTS_PER_DEVICE readings, filled with Empty by the constructor.
        /// </summary>
        public InputState[,] states = new InputState[2, WebIOParams.INPUTS_PER_DEVICE];

        [Serializable]
        public class Gate : ParamsBase
        {
            const string STR_VIn = "Εικονική είσοδος";
            const string STR_VOut = "Εικονική έξοδος";
            string m_name;
            bool m_countable = true;
            bool m_entrance;
            int m_group;
            /// <summary>
            /// One-based: the device constructor passes 1..6, and the constructor and Load compare
            /// against 5, 6 and REAL_GATES_PER_DEVICE.
            /// </summary>
            readonly int idx;
            [Browsable(false)]
            public int Index
            {
                get
                {
                    return idx;
                }
            }
            [Description("Kαθορισμός αν η διέλευση υπολογίζεται")]
            [DisplayName("Μετρήσιμη πύλη")]
            [DefaultValue(true)]
            public bool Countable
            {
                get
                {
                    return m_countable;
                }
                set
                {
                    m_countable = value;
                }
            }

            [Description("Καθορισμός αν πρόκειται περί εισόδου ή εξόδου (δεν μπορεί να τροποποιηθεί για τις εικονικές)")]
            [DefaultValue(false)]
            [DisplayName("Είσοδος")]
            public bool Entrance
            {
                get
                {
                    return m_entrance;
                }
                set
                {
                    m_entrance = value;
                }
            }
            [DefaultValue(0)]
            [Description("Τριάδα outputs της συσκευής που αντιστοιχούν στην πύλη (0=δεν αντιστοιχούν outputs/1-4 αριθμός ομάδας, πάντα 0 στις εικονικές")]
            [DisplayName("Ομάδα outputs")]
            public int Group
            {
                get
                {
                    return m_group;
                }
                set
                {
                    // Valid groups are 1..4, and out-of-range values become 0 rather than the
                    // nearest bound. For example, 5 becomes 0, -1 becomes 0 and 3 stays 3.
                    // GatePanel maps group n to output bits 3(n-1) through 3(n-1)+2.
                    m_group = value < 0 ? 0 : value > 4 ? 0 : value;
                }
            }
            public Gate(int idx, string key) : base(false, key)
            {
                this.idx = idx;
                // Gates 5 and 6 get a fixed name and direction and no output group. Other gates
                // start with a null name, entrance false and group 0 until Load.
                if (idx == 5)
                {
                    m_entrance = true;
                    m_group = 0;
                    m_name = STR_VIn;
                }
                else if (idx == 6)
                {
                    m_entrance = false;
                    m_group = 0;
                    m_name = STR_VOut;
                }
            }
            [DisplayName("Όνομα πύλης")]
            [DefaultValue("")]
            [Description("Όνομα πύλης (δεν μπορεί να τροποποιηθεί για τις εικονικές)")]
            public string Name
            {
                get
                {
                    return m_name;
                }
                set
                {
                    m_name = value;
                }
            }

            public override void Load()
            {
                // Only real gates 1..4 load name, direction and group, so the virtual gates keep
                // their constructor values. Every gate loads Countable.
                if (idx > 0 && idx <= REAL_GATES_PER_DEVICE)
                {
                    Name = LoadString("Name", string.Empty);
                    Entrance = LoadBoolean("Entrance", false);
                    Group = LoadInt("Group", 0);
                }
                Countable = LoadBoolean("Countable", true);
            }
            public override void Save()
            {
                if (idx > 0 && idx <= REAL_GATES_PER_DEVICE)
                {
                    SaveValue("Name", Name);
                    SaveValue("Entrance", Entrance);
                    SaveValue("Group", Group);
                }
                SaveValue("Countable", Countable);
            }

            /// <summary>
            /// Values go through the setters, so Group is clamped again, and the clone keeps the
            /// same Index and key.
            /// </summary>
            public override object Clone()
            {
                Gate gt = new Gate(idx, RegistryString);
                gt.Name = Name;
                gt.Entrance = Entrance;
                gt.Group = Group;
                gt.Countable = Countable;
                return gt;
            }

            public override string ToString()
            {
                // An unnamed gate shows its index, such as "Πύλη #2".
                return string.IsNullOrEmpty(Name) ? string.Format("Πύλη #{0}", idx) : Name;
            }
        }

        public override string ToString()
        {
            return RoomName;
        }

        /// <summary>
        /// Registry of live instances keyed by DisplayIndex (idx+1). The constructor writes to it
        /// and GetByDisplayIndex reads from it.
        /// </summary>
        private static readonly Dictionary<int, WebIOParams> List = new Dictionary<int, WebIOParams>();
    }
}
