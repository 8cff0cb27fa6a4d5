/*
 * Holds the display-sign settings: the serial port that drives the signs, the text style codes,
 * and a map from screen id to groups of WebIOParams whose counters are summed. DisplayAccumulators
 * totals each group and passes the sum to DisplayCounter. DisplayCounter builds an ASCII frame
 * that starts with an escape character and writes it to the port. Save and Load persist everything
 * through the base class helpers, storing each group as a space-separated list of display indexes
 * under the keys Acc1 to AccMAXSCRID. The constructors leave Accumulators null, so Load or the
 * setter must run before any method that enumerates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;

using System.Data;
using System.Data.SQLite;
using IncaLib;
using IncaLib.Lists;

namespace com.bratanix
{
	/// <summary>
	/// GlobalParams είναι η κλάση μέσα από την οποία μπορούμε να επικοινωνήσουμε με τις εξόδους πόρτας ή σειριακής.
	/// 
	/// </summary>
	public class GlobalParams : ParamsBase {

		#region --[SerialDisplay]--
		/// <summary>
		/// Each style value is cast to char and sent as a single byte by DisplayCounter, so these
		/// numbers are the codes the sign receives; Save and Load store them as ints.
		/// </summary>
		public enum WayOfDisplaying : byte  { Alternating = 46, Fixed_Autocentered = 47, Fixed = 48, Flashing = 49 };
		public enum ScrBrightness : byte    { Dark = 49, Medium = 50, Bright = 51 };
		public enum ScrFont : byte          { Proportional = 49, Fixed_Width = 50 };
		public enum ScrColor : byte         { Red = 82, Green = 71, Yellow = 89 };

        private const string STR_FULL = "FULL";
		
		private const string	CTG_SERIAL  = "Έξοδος πινακίδας";
		private const string	CTG_ACC     = "Αθροιστές";
		private const string	CTG_SCR     = "Πινακίδες";

		private WayOfDisplaying m_wod     = WayOfDisplaying.Fixed;
		private ScrFont         m_font    = ScrFont.Proportional;
		private ScrBrightness   m_brightness = ScrBrightness.Medium;
		private ScrColor        m_color   = ScrColor.Red;

		/// <summary>
		/// Created with SerialPort defaults (COM1, 9600 baud, no parity, 8 data bits, one stop bit,
		/// no handshake), which the DefaultValue attributes below mirror; the constructor does not
		/// open it.
		/// </summary>
		private SerialPort m_Serial;

        public GlobalParams(string key) : this(false, key) { }

		public GlobalParams(bool localmachine, string key): base(localmachine, key) 
		{
			m_Serial = new SerialPort();
		}
		#endregion

        #region --[Web]--
        /// <summary>
        /// Keys are the screen ids passed to DisplayCounter; each list holds the WebIOParams whose
        /// counters and capacities are added together for that screen.
        /// </summary>
        private Dictionary<int, List<WebIOParams>> m_accumulators;
        #endregion

        #region --[SerialDisplay properties]--
        /// <summary>
        /// Hidden from the property grid; its individual settings are exposed through the
        /// properties below.
        /// </summary>
        [Browsable(false)]
        public SerialPort Serial
        {
            get { return m_Serial; }
            private set { m_Serial = value; }
        }

        /// <summary>
        /// Reading returns the live port name, while writing goes through CheckAndReturnPort with
        /// the current Serial object instead of assigning PortName here.
        /// </summary>
        [Editor(typeof(PortNameEditor), typeof(UITypeEditor))]
        [Category(CTG_SERIAL)]
        [Description("Η σειριακή θύρα στην οποία είναι συνδεδεμένη η πινακίδα")]
        [DisplayName("Θύρα πινακίδας")]
        [DefaultValue("COM1")]
        public string SerialPort
        {
            get { return m_Serial.PortName; }
            set { CheckAndReturnPort(value, Serial); }
        }

        [Category(CTG_SERIAL)]
        [DefaultValue(Handshake.None)]
        [DisplayName("Flow Control")]
        public Handshake SerialHandshake
        {
            get { return m_Serial.Handshake; }
            set { m_Serial.Handshake = value; }
        }

        [Category(CTG_SERIAL)]
        [DefaultValue(Parity.None)]
        [DisplayName("Ισοτιμία")]
        public Parity SerialParity
        {
            get { return m_Serial.Parity; }
            set { m_Serial.Parity = value; }
        }

        [Category(CTG_SERIAL)]
        [DefaultValue(StopBits.One)]
        [DisplayName("Stop Bits")]
        public StopBits SerialStopBits
        {
            get { return m_Serial.StopBits;  }
            set { m_Serial.StopBits = value; }
        }

        [Category(CTG_SERIAL)]
        [DefaultValue(8)]
        [DisplayName("Data Bits")]
        public int SerialDataBits
        {
            get { return m_Serial.DataBits;  }
            set { m_Serial.DataBits = value; }
        }

        [Category(CTG_SERIAL)]
        [DefaultValue(9600)]
        [DisplayName("Baud Rate")]
        public int SerialBaud
        {
            get { return m_Serial.BaudRate;  }
            set { m_Serial.BaudRate = value; }
        }

        [Category(CTG_ACC)]
        [DisplayName("Πινακίδες-Αθροιστές")]
        [Editor(typeof(AccumulatorEditor), typeof(UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Dictionary<int, List<WebIOParams>> Accumulators
        {
            get { return m_accumulators; }
            set { m_accumulators = value; }
        }


        [Category(CTG_SCR)]
        [DefaultValue(WayOfDisplaying.Fixed)]
        [DisplayName("Τρόπος εμφάνισης")]
        [Description("Τρόπος εμφάνισης κειμένου")]
        public WayOfDisplaying Wod
        {
            get { return m_wod; }
            set { m_wod = value; }
        }

        [Category(CTG_SCR)]
        [DefaultValue(ScrFont.Proportional)]
        [DisplayName("Γραμματοσειρά")]
        [Description("Είδος γραμματοσειράς")]
        public ScrFont Font
        {
            get { return m_font; }
            set { m_font = value; }
        }

        [Category(CTG_SCR)]
        [DefaultValue(ScrBrightness.Medium)]
        [DisplayName("Φωτεινότητα")]
        [Description("Φωτεινότητα")]
        public ScrBrightness Brightness
        {
            get { return m_brightness; }
            set { m_brightness = value; }
        }

        [Category(CTG_SCR)]
        [DefaultValue(ScrColor.Red)]
        [DisplayName("Χρώμα")]
        [Description("Χρώμα χαρακτήρων")]
        public ScrColor Color
        {
            get { return m_color; }
            set { m_color = value; }
        }
        #endregion



        #region --[Functions for Displaying and Web Download]--

        /// <summary>
        /// Looks up the WebIOParams for the display index and returns every screen id whose group
        /// contains it; if that entry belongs to groups 1 and 3, the result is {1, 3}. Returns null
        /// rather than an empty array when no group matches.
        /// </summary>
        public int[] GetAccumulatorsForDisplayIndex(int displayindex)
        {
            List<int> ret = new List<int>();
            
            var wip = WebIOParams.GetByDisplayIndex(displayindex);

            foreach (var a in Accumulators)
                if(a.Value.Contains(wip) && !(ret.Contains(a.Key)))
                    ret.Add(a.Key);

            if (ret.Count > 0)
                return ret.ToArray();

            return null;
        }

        /// <summary>
        /// Sends one frame per screen id. A group with counters 3 and 5 and capacities 10 and 20
        /// displays 30 - 8 = 22 free. An empty group sends 0 of 0, which shows FULL.
        /// </summary>
        public void DisplayAccumulators()
        {
            foreach (var a in Accumulators)
            {
                int count = 0, capacity = 0;
                foreach (var o in a.Value)
                {
                    count += o.Counter;
                    capacity += o.Capacity;
                }

                DisplayCounter(a.Key, count, capacity);
            }
        }

		public void DisplayCounter(int screenid, int counter, int capacity)
		{
            // Screen ids of zero or below send nothing.
            if (screenid > 0)
            {
                var msg = new StringBuilder();

                // The header is the escape character, then the screen address as a digit offset
                // from '0' (screen 1 becomes '0', screen 3 becomes '2'), then the display mode,
                // font and brightness codes.
                msg.AppendFormat("\u001B{0}{1}{2}{3}",
                    (char)(screenid - 1 + '0'),
                    (char)Wod,
                    (char)Font,
                    (char)Brightness
                    );

                // Shows free places, not the count: capacity 50 with counter 8 gives "0042", and a
                // counter at or above capacity gives FULL. D4 pads to at least four digits, so a
                // difference above 9999 yields more digits.
                string leftPad = counter >= capacity ? STR_FULL : (capacity - counter ).ToString("D4");

                // Every character is preceded by the colour code, so four characters produce eight
                // bytes.
                foreach (char s in leftPad)
                    msg.AppendFormat("{0}{1}", (char)Color, s);

                // The carriage return ends the frame.
                msg.Append('\r');

                // ASCII encoding replaces any character outside ASCII with '?', including a screen
                // address far beyond '9'.
                byte[] c = Encoding.ASCII.GetBytes(msg.ToString());


                // Any exception from the write, such as writing to a closed port, is caught and
                // dropped, so the caller is not told whether anything was sent.
                try
                {
                    Serial.Write(c, 0, c.Length);
                }
                catch { }

            }
		}

        /// <summary>
        /// Writes the port settings, then each group as space-separated display indexes; a group
        /// holding entries 2 and 5 is stored as "2 5". A group with an empty list is stored as an
        /// empty string, which Load skips.
        /// </summary>
        public override void Save()
        {
            SavePort("Serial", Serial);

            // Clears all MAXSCRID slots first so a sign removed from the dictionary leaves no
            // stale entry behind; keys outside 1..MAXSCRID are still written but never read back.
            for (int i = 1; i <= WebIOParams.MAXSCRID; i++)
                SaveValue(string.Format("Acc{0}", i), null);

            StringBuilder sb;

            foreach (var a in Accumulators)
            {
                // Reset for each group, so a null builder after the inner loop means that group's
                // list was empty.
                sb = null;
                foreach (var wio in a.Value)
                {
                    if (sb == null) sb = new StringBuilder(wio.DisplayIndex.ToString());
                    else            sb.AppendFormat(" {0}", wio.DisplayIndex);
                }

                SaveValue(string.Format("Acc{0}", a.Key), sb == null ? string.Empty : sb.ToString());
            }

            // The style enums are stored as their numeric codes and cast back by Load.
            SaveValue("WayOfDisplaying", (int)Wod);
            SaveValue("ScreenFont", (int)Font);
            SaveValue("ScreenBrightness", (int)Brightness);
            SaveValue("ScreenColor", (int)Color);
        }

        public override void Load()
        {
            // Replaces Serial with whatever LoadPort returns, and then replaces the whole
            // Accumulators dictionary rather than merging into it.
            Serial = LoadPort("Serial", Serial);

            Accumulators = new Dictionary<int, List<WebIOParams>>();

            // Only slots 1..MAXSCRID are read, matching the range cleared in Save.
            for (int i = 1; i <= WebIOParams.MAXSCRID; i++)
            {
                string a = LoadString(string.Format("Acc{0}", i), string.Empty);
                if (string.IsNullOrEmpty(a)) continue;
                // Tokens that are not integers, or whose display index has no WebIOParams, are
                // skipped; a repeated index adds the same object to the list twice.
                string[] indexes = a.Split(' ');
                List<WebIOParams> acc = null;
                foreach (var p in indexes)
                {
                    int displayindex;
                    if (!Int32.TryParse(p, out displayindex))
                        continue;

                    var wip = WebIOParams.GetByDisplayIndex(displayindex);
                    if (wip == null) continue;

                    // The list is created lazily so that a slot with no resolvable entries is not
                    // added as a key.
                    if (acc == null)
                        acc = new List<WebIOParams>();

                    acc.Add(wip);
                }

                if (acc != null)
                    Accumulators.Add(i, acc);

            }

            // Defaults match the field initialisers. Stored values outside the enums are cast
            // without checking.
            Wod = (WayOfDisplaying)LoadInt("WayOfDisplaying", (int)WayOfDisplaying.Fixed);
            Font = (ScrFont)LoadInt("ScreenFont", (int)ScrFont.Proportional);
            Brightness = (ScrBrightness)LoadInt("ScreenBrightness", (int)ScrBrightness.Medium);
            Color = (ScrColor)LoadInt("ScreenColor", (int)ScrColor.Red);
        }
        #endregion



        public override object Clone()
        {
            GlobalParams g = new GlobalParams(UsesLocalMachine, RegistryString);

            // If Serial is null, the clone keeps the port its own constructor created.
            if (Serial != null)
            {
                // The copy gets a new, unopened port with the same name, speed, parity, data bits
                // and stop bits; Handshake is set separately because this constructor does not
                // take it.
                g.Serial = new SerialPort(Serial.PortName, Serial.BaudRate, Serial.Parity,
                                            Serial.DataBits, Serial.StopBits);

                g.Serial.Handshake = Serial.Handshake;
            }

            // ToList gives each group a new list, but the WebIOParams objects inside are shared
            // with the original, so changes to an entry show in both.
            Dictionary<int, List<WebIOParams>> acc = new Dictionary<int, List<WebIOParams>>();

            foreach (var a in Accumulators)
            {
                List<WebIOParams> ios = a.Value.ToList();
                acc.Add(a.Key, ios);
            }

            g.Accumulators = acc;

            g.Wod = Wod;
            g.Font = Font;
            g.Brightness = Brightness;
            g.Color = Color;

            return g;
        }
    }
}
