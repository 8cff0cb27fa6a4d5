using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace com.bratanix.Tests
{
    [Collection("App")]
    public class CountingTests
    {
        readonly App app;

        public CountingTests(App app)
        {
            this.app = app;
        }

        /// <summary>
        /// Newest LOG row of the area by ID; Rows[0] throws if the area has no row yet.
        /// </summary>
        DataRow LastRow(int area)
        {
            return app.Query("SELECT * FROM LOG WHERE AREAID = @p0 ORDER BY ID DESC LIMIT 1", area).Rows[0];
        }

        /// <summary>The output states the unit gets until it is back at 0000.</summary>
        List<string> OutputPulse()
        {
            // Output lines are gathered across polls until the first "0000" appears, so the list
            // ends with the gate's return to rest; WaitFor gives up after its default 10 seconds.
            List<string> outputs = new List<string>();
            App.WaitFor(() => {
                outputs.AddRange(app.TakeOutputs());
                return outputs.Contains("0000");
            });
            return outputs;
        }

        /// <summary>
        /// Puts 'R' before each character, e.g. "0049" becomes "R0R0R4R9".
        /// </summary>
        static string SignText(string text)
        {
            return string.Concat(text.Select(c => "R" + c));
        }

        [Fact]
        public void EntranceInputCountsLogsShowsAndPulsesItsGate()
        {
            WebIOParams area = App.Area(1);
            int before = area.Counter;
            // Drains output states and sign bytes left by earlier tests, so the checks below see
            // only this movement.
            app.TakeOutputs();
            app.TakeSign();
            app.UnitInput("on 2");
            // The count changes on the polling thread, so the test waits for it instead of
            // asserting at once.
            App.WaitFor(() => area.Counter == before + 1);
            // The open bit of group 1 is set, then cleared after RelayTimeout.
            Assert.Equal(new[] { "0001", "0000" }, OutputPulse());
            DataRow row = LastRow(1);
            Assert.Equal(before + 1, Convert.ToInt32(row["BALANCE"]));
            Assert.Equal(0, Convert.ToInt32(row["EVTYPE"]));
            Assert.Equal(1, Convert.ToInt32(row["EVQUA"]));
            Assert.Equal(3, Convert.ToInt32(row["SENSORID"]));
            Assert.Equal(1, Convert.ToInt32(row["GATEIDX"]));
            // Sign 3 (address '2') shows the free spaces of the area's 50.
            string sign = string.Empty;
            // The bytes arrive in pieces, so they are accumulated until the whole message is seen;
            // with before = 0 the expected text is ESC "2012" followed by "R0R0R4R9" and a
            // carriage return.
            App.WaitFor(() => (sign += app.TakeSign()).Contains("\u001B2012" + SignText((49 - before).ToString("D4")) + "\r"));
            Label counter = App.Field<Label>(area.Control, "counter");
            App.WaitFor(() => app.OnUI(() => counter.Text) == string.Format("{0} / 50", before + 1));
            // The falling edge counts nothing.
            app.UnitInput("off 2");
            // Waiting for the light to turn DarkGray shows that the falling edge has been read
            // before the count is checked.
            App.WaitFor(() => app.OnUI(() => App.Field<Panel>(area.Control, "light").BackColor) == System.Drawing.Color.DarkGray);
            // Gives a wrongly counted falling edge time to show up in Counter.
            Thread.Sleep(300);
            Assert.Equal(before + 1, area.Counter);
        }

        [Fact]
        public void ExitInputCountsDownAndPulsesTheExitGate()
        {
            WebIOParams area = App.Area(1);
            // A known start of 5, whatever earlier tests left, makes the exit land on 4.
            area.Counter = 5;
            app.TakeOutputs();
            app.UnitInput("on 3");
            App.WaitFor(() => area.Counter == 4);
            // Group 2's open bit is bit 3.
            Assert.Equal(new[] { "0008", "0000" }, OutputPulse());
            DataRow row = LastRow(1);
            Assert.Equal(4, Convert.ToInt32(row["BALANCE"]));
            Assert.Equal(1, Convert.ToInt32(row["EVTYPE"]));
            Assert.Equal(2, Convert.ToInt32(row["GATEIDX"]));
            app.UnitInput("off 3");
        }

        [Fact]
        public void GatePanelButtonsReachTheUnit()
        {
            GatePanel exit = App.Area(1).Control.Gates[1];
            // The exit gate has group 2 in App.Configure, which is why its panel is enabled.
            Assert.True(app.OnUI(() => exit.Enabled));
            app.TakeOutputs();
            // Close is a pulse on group 2's second bit; Lock latches its third bit.
            app.OnUI(() => App.Field<ToolStripButton>(exit, "closeButton").PerformClick());
            Assert.Equal(new[] { "0010", "0000" }, OutputPulse());
            ToolStripButton lockButton = App.Field<ToolStripButton>(exit, "lockButton");
            app.OnUI(() => lockButton.PerformClick());
            // TakeOutputs empties the list on every poll, so each check sees only the states
            // printed since the previous one.
            App.WaitFor(() => app.TakeOutputs().Contains("0020"));
            app.OnUI(() => lockButton.PerformClick());
            App.WaitFor(() => app.TakeOutputs().Contains("0000"));
            // A gate without an output group has a disabled panel.
            Assert.False(app.OnUI(() => App.Area(1).Control.Gates[2].Enabled));
        }

        [Fact]
        public void ManualEntranceAndExitChangeTheCountAndLog()
        {
            WebIOParams area = App.Area(2);
            int before = area.Counter;
            WebIOPanel panel = area.Control;
            // Typed into the box, with the button pressed at once.
            TextBox typed = app.OnUI(() => App.Field<NumericUpDown>(panel, "quantity").Controls.OfType<TextBox>().Single());
            app.OnUI(() => {
                typed.Text = "3";
                App.Field<Button>(panel, "inButton").PerformClick();
            });
            // PerformClick runs inside OnUI, so the count can be asserted straight away without
            // waiting.
            Assert.Equal(before + 3, area.Counter);
            Assert.Equal(string.Format("{0} / 100", before + 3), app.OnUI(() => App.Field<Label>(panel, "counter").Text));
            DataRow row = LastRow(2);
            // Manual moves are logged with sensor 0 and gate 0; EVTYPE 0 marks an entrance.
            Assert.Equal(new object[] { 0, 0, 1, 0, 3, before + 3 },
                new[] { "SENSORID", "GATEIDX", "GATECNT", "EVTYPE", "EVQUA", "BALANCE" }.Select(c => (object)Convert.ToInt32(row[c])));
            app.OnUI(() => {
                typed.Text = "2";
                App.Field<Button>(panel, "outButton").PerformClick();
            });
            Assert.Equal(before + 1, area.Counter);
            row = LastRow(2);
            Assert.Equal(new object[] { 1, 2, before + 1 },
                new[] { "EVTYPE", "EVQUA", "BALANCE" }.Select(c => (object)Convert.ToInt32(row[c])));
        }

        /// <summary>
        /// Two areas' polling threads log at the same time through the one insert command; each
        /// row keeps its own area's values.
        /// </summary>
        [Fact]
        public void MovementsLoggedAtOnceKeepTheirOwnValues()
        {
            // As the assertions below show, area 4 passes sensor 40, an entrance flag and quantity
            // 4, while area 5 passes sensor 50, an exit and quantity 5; both threads use the same
            // insert command at the same time.
            Thread[] threads = new[] { 4, 5 }.Select(a => new Thread(() => {
                for (int n = 0; n < 200; n++)
                    App.Call(app.Form, "UpdateDB", a * 10, null, a == 4, a, App.Area(a));
            })).ToArray();
            foreach (Thread t in threads) t.Start();
            foreach (Thread t in threads) t.Join();
            DataTable rows = app.Query("SELECT AREAID, SENSORID, EVTYPE, EVQUA FROM LOG WHERE SENSORID IN (40, 50)");
            // Two threads of 200 calls each give 400 rows.
            Assert.Equal(400, rows.Rows.Count);
            foreach (DataRow r in rows.Rows) {
                int a = Convert.ToInt32(r["AREAID"]);
                Assert.Equal(new[] { a * 10, a == 4 ? 0 : 1, a }, new[] { "SENSORID", "EVTYPE", "EVQUA" }.Select(c => Convert.ToInt32(r[c])));
            }
            // Deletes the rows so they do not appear in later tests' LOG queries.
            app.Query("DELETE FROM LOG WHERE SENSORID IN (40, 50)");
        }

        /// <summary>
        /// Process turns the reply's hex digits into inputs (the last digit holds inputs 0-3) and
        /// raises the event only for inputs that changed; a digit that is not hex leaves its four
        /// inputs as they were, and a reply that is not an input reply changes nothing.
        /// </summary>
        [Fact]
        public void ProcessRaisesOnlyChangedInputs()
        {
            // A params object outside the nine areas; the handler keeps only events raised for
            // this instance.
            WebIOParams w = new WebIOParams(20, "test\\process");
            List<string> events = new List<string>();
            EventHandler<InputStateChangedEventArgs> handler = (s, e) => {
                if (e.WebIOParams == w) events.Add(string.Format("{0}:{1}>{2}", e.InputIndex, e.OldState.State, e.NewState.State));
            };
            app.Form.InputStateChanged += handler;
            try {
                // In "0105" the last digit 5 (0101) sets inputs 0 and 2, and the digit 1 in the
                // 8-11 slot sets input 8.
                App.Call(app.Form, "Process", w, "input;0105");
                Assert.Equal(new[] { "0:False>True", "2:False>True", "8:False>True" }, events);
                events.Clear();
                App.Call(app.Form, "Process", w, "input;0105");
                Assert.Empty(events);
                // 'Z' is not hex, so inputs 8-11 keep their states and input 8 stays on; the digit
                // 4 (0100) keeps input 2 on and turns input 0 off.
                App.Call(app.Form, "Process", w, "input;0Z04");
                Assert.Equal(new[] { "0:True>False" }, events);
                Assert.True(w.states[1, 8].State);
                events.Clear();
                App.Call(app.Form, "Process", w, "output;0FFF");
                Assert.Empty(events);
            } finally {
                // Unsubscribes so the handler does not stay attached to the shared form.
                app.Form.InputStateChanged -= handler;
            }
        }
    }
}
