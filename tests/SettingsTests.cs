using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace com.bratanix.Tests
{
    [Collection("App")]
    public class SettingsTests
    {
        readonly App app;

        public SettingsTests(App app)
        {
            this.app = app;
        }

        /// <summary>
        /// An area saved as ParamForm saves it comes back whole, its count too.
        /// </summary>
        [Fact]
        public void AreaSettingsComeBackAfterRestart()
        {
            WebIOParams w = new WebIOParams(30, "test\\area");
            w.RoomName = "Υπόγειο";
            w.IPText = "127.0.0.20";
            w.Port = 5000;
            w.Capacity = 80;
            w.ScreenID = 7;
            w.Gates[3].Name = "Ράμπα";
            w.Gates[3].Entrance = true;
            w.Gates[3].Group = 4;
            w.Gates[5].Countable = false;
            w.In2Out[11] = 4;
            w.Counter = 12;
            w.Save();

            WebIOParams r = new WebIOParams(30, "test\\area");
            r.Load();
            Assert.Equal("Υπόγειο", r.RoomName);
            Assert.Equal("127.0.0.20", r.IPText);
            Assert.Equal(5000, r.Port);
            Assert.Equal(80, r.Capacity);
            Assert.Equal(7, r.ScreenID);
            Assert.Equal("Ράμπα", r.Gates[3].Name);
            Assert.True(r.Gates[3].Entrance);
            Assert.Equal(4, r.Gates[3].Group);
            Assert.True(r.Gates[3].Countable);
            Assert.False(r.Gates[5].Countable);
            Assert.Equal(w.In2Out, r.In2Out);
            Assert.Equal(12, r.Counter);
        }

        /// <summary>
        /// The port, the accumulators (a sign removed since the last save is gone) and the sign's
        /// display settings, the colour among them, come back.
        /// </summary>
        [Fact]
        public void GeneralSettingsComeBackAfterRestart()
        {
            GlobalParams g = new GlobalParams("test\\global");
            g.SerialPort = "/dev/ttyUSB3";
            g.SerialBaud = 19200;
            g.SerialParity = Parity.Even;
            g.Accumulators = new Dictionary<int, List<WebIOParams>> {
                { 4, new List<WebIOParams> { App.Area(1), App.Area(3) } },
                { 7, new List<WebIOParams> { App.Area(2) } } };
            g.Save();
            g.Accumulators.Remove(7);
            g.Wod = GlobalParams.WayOfDisplaying.Flashing;
            g.Font = GlobalParams.ScrFont.Fixed_Width;
            g.Brightness = GlobalParams.ScrBrightness.Bright;
            g.Color = GlobalParams.ScrColor.Green;
            g.Save();

            GlobalParams r = new GlobalParams("test\\global");
            r.Load();
            Assert.Equal("/dev/ttyUSB3", r.SerialPort);
            Assert.Equal(19200, r.SerialBaud);
            Assert.Equal(Parity.Even, r.SerialParity);
            Assert.Equal(new[] { 4 }, r.Accumulators.Keys);
            Assert.Equal(new[] { App.Area(1), App.Area(3) }, r.Accumulators[4]);
            Assert.Equal(GlobalParams.WayOfDisplaying.Flashing, r.Wod);
            Assert.Equal(GlobalParams.ScrFont.Fixed_Width, r.Font);
            Assert.Equal(GlobalParams.ScrBrightness.Bright, r.Brightness);
            Assert.Equal(GlobalParams.ScrColor.Green, r.Color);
        }

        string WaitForSign(string message)
        {
            string sign = string.Empty;
            App.WaitFor(() => (sign += app.TakeSign()).Contains(message));
            return sign;
        }

        /// <summary>
        /// Through the pty of the sign stand-in: ESC, the address (sign number - 1), mode, font
        /// and brightness, then each character after the colour byte, then CR.
        /// </summary>
        [Fact]
        public void SignGetsFreeSpacesAndFull()
        {
            GlobalParams g = App.Field<GlobalParams>(app.Form, "gprm");
            app.TakeSign();
            g.DisplayCounter(3, 37, 120);
            WaitForSign("\u001B2012R0R0R8R3\r");
            g.DisplayCounter(1, 120, 120);
            WaitForSign("\u001B0012RFRURLRL\r");
            // Sign 0 is an area without a sign.
            g.DisplayCounter(0, 1, 120);
            Thread.Sleep(200);
            Assert.Equal(string.Empty, app.TakeSign());
        }

        /// <summary>
        /// An accumulator sign shows the free spaces of all its areas, anew when one of them counts.
        /// </summary>
        [Fact]
        public void AccumulatorSignSumsItsAreas()
        {
            GlobalParams g = App.Field<GlobalParams>(app.Form, "gprm");
            App.Area(4).Capacity = 30;
            App.Area(5).Capacity = 20;
            App.Area(4).Counter = 0;
            App.Area(5).Counter = 5;
            g.Accumulators[5] = new List<WebIOParams> { App.Area(4), App.Area(5) };
            try {
                app.TakeSign();
                App.Area(4).Counter = 10;
                WaitForSign("\u001B4012R0R0R3R5\r");
            } finally {
                g.Accumulators.Remove(5);
            }
        }

        /// <summary>
        /// Opens a File > Parameters dialog, edits the object it shows and closes it with the button.
        /// </summary>
        void EditParams(ToolStripItem item, Action<ParamsBase> edit, string button)
        {
            ParamForm frm = app.OpenDialog<ParamForm>(item);
            app.OnUI(() => {
                edit((ParamsBase)App.Field<PropertyGrid>(frm, "grid").SelectedObject);
                App.Field<Button>(frm, button).PerformClick();
            });
            App.WaitFor(() => app.OnUI(() => !frm.Visible));
        }

        /// <summary>
        /// File > Parameters edits the settings the program runs on: after OK area 1 counts with its
        /// new In2Out at once, and the dialog opened again shows what was saved; Cancel takes the
        /// saved values back.
        /// </summary>
        [Fact]
        public void ParamFormEditsTheRunningSettings()
        {
            WebIOParams area = App.Area(1);
            ToolStripItem item = App.Field<ToolStripMenuItem>(app.Form, "παράμετροιToolStripMenuItem").DropDownItems[1];
            int[] map = (int[])area.In2Out.Clone();
            map[5] = 1;
            EditParams(item, p => ((WebIOParams)p).In2Out = map, "okButton");
            int before = area.Counter;
            app.UnitInput("on 5");
            App.WaitFor(() => area.Counter == before + 1);
            app.UnitInput("off 5");
            EditParams(item, p => {
                Assert.Equal(1, ((WebIOParams)p).In2Out[5]);
                ((WebIOParams)p).Capacity = 5;
            }, "cancelButton");
            Assert.Equal(50, area.Capacity);
            Assert.Equal(string.Format("{0} / 50", area.Counter), app.OnUI(() => App.Field<Label>(area.Control, "counter").Text));

            ToolStripItem general = App.Field<ToolStripItem>(app.Form, "GeneralParamsToolStripMenuItem");
            EditParams(general, p => ((GlobalParams)p).SerialBaud = 4800, "okButton");
            EditParams(general, p => {
                Assert.Equal(4800, ((GlobalParams)p).SerialBaud);
                ((GlobalParams)p).SerialBaud = 2400;
            }, "cancelButton");
            Assert.Equal(4800, App.Field<GlobalParams>(app.Form, "gprm").SerialBaud);
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\BrataNix\\iPark2"))
                Assert.Equal(4800, key.GetValue("SerialBaud"));
        }
    }
}
