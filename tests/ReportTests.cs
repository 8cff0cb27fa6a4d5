using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace com.bratanix.Tests
{
    /// <summary>Each report runs from its menu over LOG rows of its own year.</summary>
    [Collection("App")]
    public class ReportTests
    {
        const int In = 0, Out = 1;
        readonly App app;

        public ReportTests(App app)
        {
            this.app = app;
        }

        void Log(string time, int area, int evtype, int qua, int balance, int gatecnt = 1)
        {
            app.Log(DateTime.ParseExact(time, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture), area, evtype, qua, balance, gatecnt);
        }

        internal static void SelectAreas(Form dlg, params int[] areas)
        {
            ListBox list = App.Field<ListBox>(dlg, "Areas");
            list.ClearSelected();
            foreach (int a in areas) list.SetSelected(a - 1, true);
        }

        /// <summary>Checks the named boxes among Mo..Su and Holidays and clears the others.</summary>
        internal static void CheckDays(Form dlg, string boxes)
        {
            foreach (string b in new[] { "Mo", "Tu", "We", "Th", "Fr", "Sa", "Su", "Holidays" })
                App.Field<CheckBox>(dlg, b).Checked = boxes.Split(' ').Contains(b);
        }

        internal static void SetTimes(Form dlg, int h1, int m1, int h2, int m2)
        {
            App.Field<DateTimePicker>(dlg, "timeFrom").Value = new DateTime(2013, 1, 14, h1, m1, 0);
            App.Field<DateTimePicker>(dlg, "timeTo").Value = new DateTime(2013, 1, 14, h2, m2, 0);
        }

        /// <summary>The visits of each row under parent, by the row's date text.</summary>
        internal static Dictionary<string, int> Visits(XElement parent)
        {
            return parent.Elements("row").ToDictionary(r => (string)r.Element("date"), r => (int)r.Element("visits"));
        }

        internal static string Day(int y, int m, int d)
        {
            return new DateTime(y, m, d).ToString("dddd d/M/yyyy");
        }

        internal static int[] Footer(XElement period)
        {
            return new[] { (int)period.Element("total"), (int)period.Element("count"), (int)period.Element("average") };
        }

        static int[] Figures(XElement rec)
        {
            return new[] { (int)rec.Element("in"), (int)rec.Element("out"), (int)rec.Element("left") };
        }

        static XElement[] Rows(XDocument doc)
        {
            return doc.Root.Element("body").Elements("row").ToArray();
        }

        static void SetDate(Form dlg, string picker, int y, int m, int d)
        {
            App.Field<DateTimePicker>(dlg, picker).Value = new DateTime(y, m, d);
        }

        // Report 1 sums the entries per area in the range, both ends included; exits, rows from
        // non-countable gates and rows outside the range are not entries. Every area gets a row.
        [Fact]
        public void Report1CountsEntriesPerAreaAndTotal()
        {
            Log("2001-03-10 07:59", 1, In, 5, 5);
            Log("2001-03-10 08:00", 1, In, 2, 7);
            Log("2001-03-10 09:30", 1, In, 3, 10);
            Log("2001-03-10 10:00", 1, Out, 4, 6);
            Log("2001-03-10 10:15", 1, In, 7, 13, gatecnt: 0);
            Log("2001-03-10 11:00", 3, In, 1, 1);
            Log("2001-03-10 12:00", 9, In, 4, 4);
            Log("2001-03-10 12:01", 9, In, 6, 10);
            XDocument doc = app.Report<ReportForm1>(1, "simple1ToolStripMenuItem", dlg => {
                SetDate(dlg, "dateFrom", 2001, 3, 10);
                SetDate(dlg, "dateTo", 2001, 3, 10);
                SetTimes(dlg, 8, 0, 12, 0);
            });
            XElement[] rows = Rows(doc);
            Assert.Equal(Enumerable.Range(1, 9), rows.Select(r => (int)r.Element("areaid")));
            Assert.Equal(new[] { 5, 0, 1, 0, 0, 0, 0, 0, 4 }, rows.Select(r => (int)r.Element("count")));
            Assert.Equal(10, (int)doc.Root.Element("footer").Element("total"));
        }

        // Report 2 covers the whole day for all areas. Areas 4+5 and 6+7 become one record each
        // (ids 45 and 67); "out" is rebuilt as previous left + in - left, and when that is negative
        // out is 0 and left is previous left + in. Non-countable rows set "left" only. It rests on
        // PrepareReports: an hour without rows gets an AUTO row carrying the last balance (also
        // from the day before), and the AUTO rows are gone from LOG after the report.
        [Fact]
        public void Report2MergesAreasRebuildsOutAndFillsEmptyHours()
        {
            Log("2002-04-09 23:00", 8, In, 4, 4);
            Log("2002-04-10 00:10", 1, In, 3, 3);
            Log("2002-04-10 02:20", 1, In, 5, 8);
            Log("2002-04-10 02:40", 1, Out, 2, 6);
            Log("2002-04-10 02:50", 1, Out, 1, 5, gatecnt: 0);
            Log("2002-04-10 03:10", 1, In, 1, 9);
            Log("2002-04-10 00:05", 4, In, 2, 2);
            Log("2002-04-10 05:00", 4, In, 4, 6);
            Log("2002-04-10 00:05", 5, In, 1, 1);
            Log("2002-04-10 05:30", 5, Out, 1, 0, gatecnt: 0);
            Log("2002-04-10 00:00", 6, In, 10, 10);
            Log("2002-04-10 12:15", 6, Out, 4, 6);
            Log("2002-04-10 00:00", 7, In, 5, 5);
            Log("2002-04-10 12:45", 7, Out, 5, 0);
            XDocument doc = app.Report<ReportForm2>(2, "απλήΜορφήToolStripMenuItem", dlg => SetDate(dlg, "date", 2002, 4, 10));
            XElement[] rows = Rows(doc);
            Assert.Equal(24, rows.Length);
            foreach (XElement row in rows)
                Assert.Equal(new[] { 1, 2, 3, 45, 67, 8, 9 }, row.Elements("timerecord").Select(r => (int)r.Element("areaid")));
            Func<int, int, int[]> at = (h, id) => Figures(rows[h].Elements("timerecord").Single(r => (int)r.Element("areaid") == id));
            // Area 1: hour 1 is empty and keeps 3; hour 2 rebuilds out as 3 + 5 - 5 = 3 (raw 2);
            // hour 3 gives 5 + 1 - 9 < 0, so out 0 and left 5 + 1.
            Assert.Equal(new[] { 3, 0, 3 }, at(0, 1));
            Assert.Equal(new[] { 0, 0, 3 }, at(1, 1));
            Assert.Equal(new[] { 5, 3, 5 }, at(2, 1));
            Assert.Equal(new[] { 1, 0, 6 }, at(3, 1));
            Assert.Equal(App.Area(4).RoomName + " " + App.Area(5).RoomName + " ", (string)rows[0].Elements("timerecord").ElementAt(3).Element("area"));
            Assert.Equal(new[] { 3, 0, 3 }, at(0, 45));
            Assert.Equal(new[] { 0, 0, 3 }, at(4, 45));
            Assert.Equal(new[] { 4, 1, 6 }, at(5, 45));
            Assert.Equal(new[] { 15, 0, 15 }, at(0, 67));
            Assert.Equal(new[] { 0, 9, 6 }, at(12, 67));
            // Area 8 has no rows that day: every hour carries the balance of the day before.
            Assert.Equal(new[] { 0, 0, 4 }, at(0, 8));
            Assert.Equal(new[] { 0, 0, 4 }, at(23, 8));
            Assert.Equal(0, Convert.ToInt32(app.Query("SELECT COUNT(*) FROM LOG WHERE COMMENT = 'AUTO'").Rows[0][0]));
        }

        // Report 3 sums the chosen areas into one record per hour (areaid 99, "Unified"); the first
        // and last hours are cut at the chosen times, an empty hour of an area counts its last
        // balance (AUTO row), and "out" is rebuilt from the previous hour's "left".
        [Fact]
        public void Report3UnifiesTheChosenAreasPerHour()
        {
            Log("2003-05-12 07:00", 1, In, 4, 4);
            Log("2003-05-12 08:45", 1, In, 2, 6);
            Log("2003-05-12 10:10", 1, Out, 3, 3);
            Log("2003-05-12 07:30", 2, In, 1, 1);
            Log("2003-05-12 09:05", 2, In, 5, 6);
            Log("2003-05-12 10:30", 2, Out, 1, 5, gatecnt: 0);
            Log("2003-05-12 12:20", 2, In, 9, 14);
            Log("2003-05-12 09:00", 3, In, 7, 7);
            XDocument doc = app.Report<ReportForm3>(3, "διάγραμμαToolStripMenuItem1", dlg => {
                SelectAreas(dlg, 1, 2);
                SetDate(dlg, "date", 2003, 5, 12);
                SetTimes(dlg, 8, 30, 11, 15);
            });
            XElement[] rows = Rows(doc);
            Assert.Equal(new[] { "08:30-08:59", "09:00-09:59", "10:00-10:59", "11:00-11:15" }, rows.Select(r => (string)r.Element("time")));
            foreach (XElement row in rows) {
                XElement rec = row.Elements("timerecord").Single();
                Assert.Equal(99, (int)rec.Element("areaid"));
                Assert.Equal("Unified", (string)rec.Element("area"));
            }
            // 08: 2 in, left 6 + 1 (area 2 empty); 09: left 6 + 6, out 7 + 5 - 12 = 0;
            // 10: left 3 + 5, out 12 - 8 = 4 (raw 3); 11: both empty, left 8.
            int[][] expected = { new[] { 2, 0, 7 }, new[] { 5, 0, 12 }, new[] { 0, 4, 8 }, new[] { 0, 0, 8 } };
            Assert.Equal(expected, rows.Select(r => Figures(r.Element("timerecord"))));
        }

        // Report 4 gives one row per checked weekday of the month with the chosen areas' entries in
        // the daily window, then total, count of days and average rounded half up. An unchecked
        // weekday has no row. (Holidays left out: HolidayTests.)
        [Fact]
        public void Report4CountsDailyVisitsOfTheCheckedWeekdays()
        {
            Log("2017-03-01 10:00", 1, In, 5, 5);
            Log("2017-03-02 09:00", 1, In, 3, 8);
            Log("2017-03-02 09:30", 2, In, 2, 2);
            Log("2017-03-02 10:00", 3, In, 7, 7);
            Log("2017-03-02 11:00", 1, Out, 1, 7);
            Log("2017-03-02 21:00", 1, In, 4, 11);
            Log("2017-03-06 08:00", 2, In, 6, 8);
            Log("2017-03-31 19:59", 1, In, 1, 12, gatecnt: 0);
            Log("2017-03-31 20:00", 1, In, 2, 14);
            XDocument doc = app.Report<ReportForm4>(4, "διάγραμμαToolStripMenuItem2", dlg => {
                SelectAreas(dlg, 1, 2);
                App.Field<ComboBox>(dlg, "MonthCombo").SelectedIndex = 2;
                App.Field<ComboBox>(dlg, "YearCombo").SelectedItem = 2017;
                CheckDays(dlg, "Mo Tu Th Fr Sa Su Holidays");
                SetTimes(dlg, 8, 0, 20, 0);
            });
            // March 2017 has 31 days, 5 of them Wednesdays (the 1st is one).
            Dictionary<string, int> visits = Visits(doc.Root.Element("body"));
            Assert.Equal(26, visits.Count);
            Assert.False(visits.ContainsKey(Day(2017, 3, 1)));
            Assert.Equal(5, visits[Day(2017, 3, 2)]);
            Assert.Equal(6, visits[Day(2017, 3, 6)]);
            Assert.Equal(2, visits[Day(2017, 3, 31)]);
            Assert.Equal(13, visits.Values.Sum());
            // 13 / 26 = 0.5 rounds up to 1.
            Assert.Equal(new[] { 13, 26, 1 }, Footer(doc.Root.Element("footer")));
        }

        // Report 5 takes the chosen weekday of the month, hour by hour: each day's areas summed
        // into one record, an hour without a row of an area taking its last balance (AUTO row), "out"
        // rebuilt from the previous hour of the same day (a day's first hour keeps its own). The totals add each day's figures; the averages divide them by the
        // number of such days, rounded half up.
        [Fact]
        public void Report5ShowsTheChosenWeekdayHoursAndAverages()
        {
            Log("2018-06-05 09:10", 1, In, 4, 4);
            Log("2018-06-05 10:20", 1, Out, 1, 3);
            Log("2018-06-05 09:30", 2, In, 2, 2);
            Log("2018-06-05 10:40", 2, In, 1, 3);
            Log("2018-06-06 09:30", 1, In, 7, 10);
            Log("2018-06-12 09:05", 1, In, 3, 3);
            Log("2018-06-12 10:05", 1, In, 2, 5);
            Log("2018-06-12 10:50", 1, Out, 5, 0);
            Log("2018-06-12 09:50", 2, In, 1, 1);
            Log("2018-06-12 10:30", 2, Out, 1, 0);
            Log("2018-06-19 09:15", 1, In, 4, 4);
            Log("2018-06-26 08:59", 1, In, 9, 9);
            Log("2018-06-26 09:00", 1, In, 1, 10);
            Log("2018-06-26 10:59", 1, Out, 1, 9);
            Log("2018-06-26 11:00", 1, In, 5, 14);
            XDocument doc = app.Report<ReportForm5>(5, "διάγραμμαToolStripMenuItem3", dlg => {
                SelectAreas(dlg, 1, 2);
                App.Field<ComboBox>(dlg, "MonthCombo").SelectedIndex = 5;
                App.Field<ComboBox>(dlg, "YearCombo").SelectedItem = 2018;
                App.Field<ComboBox>(dlg, "DayCombo").SelectedIndex = 1;
                App.Field<CheckBox>(dlg, "Holidays").Checked = true;
                SetTimes(dlg, 9, 0, 10, 59);
            });
            // The Tuesdays of June 2018 are the 5th, 12th, 19th and 26th.
            XElement[] rows = Rows(doc);
            Assert.Equal(8, rows.Length);
            Func<int, int, int[]> at = (d, h) => Figures(rows.Single(r => (string)r.Element("date") == new DateTime(2018, 6, d).ToString("d/M/yyyy")
                && ((string)r.Element("time")).StartsWith(h.ToString("D2"))).Element("timerecord"));
            Assert.Equal(new[] { 6, 0, 6 }, at(5, 9));
            Assert.Equal(new[] { 1, 1, 6 }, at(5, 10));
            Assert.Equal(new[] { 4, 0, 4 }, at(12, 9));
            Assert.Equal(new[] { 2, 6, 0 }, at(12, 10));
            Assert.Equal(new[] { 4, 0, 4 }, at(19, 9));
            Assert.Equal(new[] { 0, 0, 4 }, at(19, 10));
            Assert.Equal(new[] { 1, 0, 10 }, at(26, 9));
            Assert.Equal(new[] { 0, 1, 9 }, at(26, 10));
            XElement[] totals = doc.Root.Element("body").Elements("total").ToArray();
            Assert.Equal(new[] { "09:00-09:59", "10:00-10:59" }, totals.Select(t => (string)t.Element("time")));
            Func<XElement, int[]> sums = t => t.Element("timerecord").Elements().Select(e => (int)e).ToArray();
            // 09: in 6+4+4+1, left 6+4+4+10; 10: in 1+2, out 1+6+0+1, left 6+0+4+9; over 4 days.
            Assert.Equal(new[] { 15, 0, 24, 4, 0, 6 }, sums(totals[0]));
            Assert.Equal(new[] { 3, 8, 19, 1, 2, 5 }, sums(totals[1]));
        }

        // Report 6 gives per period a row per checked weekday (chosen areas, daily window), and
        // the period's total, count of days and average; period 3 only when checked.
        [Fact]
        public void Report6ComparesPeriods()
        {
            Log("2006-02-06 09:00", 1, In, 4, 4);
            Log("2006-02-07 12:00", 3, In, 3, 3);
            Log("2006-02-07 13:00", 2, In, 8, 8);
            Log("2006-02-10 06:59", 1, In, 2, 6);
            Log("2006-02-10 19:00", 1, In, 1, 7);
            Log("2006-02-11 10:00", 1, In, 6, 13);
            Log("2006-03-07 10:00", 1, In, 5, 18);
            Log("2006-03-08 10:00", 3, In, 2, 5);
            Log("2006-03-08 11:00", 1, Out, 3, 15);
            Log("2006-04-03 08:00", 3, In, 4, 9);
            Log("2006-04-04 08:00", 3, In, 9, 18);
            XDocument doc = app.Report<ReportForm6>(6, "διάγραμμαToolStripMenuItem4", dlg => {
                SelectAreas(dlg, 1, 3);
                SetDate(dlg, "p1From", 2006, 2, 6);
                SetDate(dlg, "p1To", 2006, 2, 12);
                SetDate(dlg, "p2From", 2006, 3, 6);
                SetDate(dlg, "p2To", 2006, 3, 8);
                App.Field<CheckBox>(dlg, "Period3").Checked = true;
                SetDate(dlg, "p3From", 2006, 4, 3);
                SetDate(dlg, "p3To", 2006, 4, 3);
                CheckDays(dlg, "Mo Tu We Th Fr Holidays");
                SetTimes(dlg, 7, 0, 19, 0);
            });
            // Period 3's dates are shown as dates, like the other periods'.
            Assert.Equal(new DateTime(2006, 4, 3).ToShortDateString(), (string)doc.Root.Element("header").Element("period3from"));
            XElement[] periods = doc.Root.Element("body").Elements("period").ToArray();
            Assert.Equal(3, periods.Length);
            Dictionary<string, int> p1 = Visits(periods[0]);
            Assert.Equal(5, p1.Count);
            Assert.False(p1.ContainsKey(Day(2006, 2, 11)));
            Assert.Equal(4, p1[Day(2006, 2, 6)]);
            Assert.Equal(3, p1[Day(2006, 2, 7)]);
            Assert.Equal(1, p1[Day(2006, 2, 10)]);
            Assert.Equal(new[] { Day(2006, 3, 6), Day(2006, 3, 7), Day(2006, 3, 8) }, Visits(periods[1]).Keys);
            Assert.Equal(new[] { Day(2006, 4, 3) }, Visits(periods[2]).Keys);
            // 8 / 5 = 1.6 and 7 / 3 = 2.33 round to 2.
            XElement[] footer = doc.Root.Element("footer").Elements("period").ToArray();
            Assert.Equal(new[] { new[] { 8, 5, 2 }, new[] { 7, 3, 2 }, new[] { 4, 1, 4 } }, footer.Select(Footer));
        }

        // Report 7 takes the same months (1st of the first to the last day of the last) in each
        // chosen year, a row per checked weekday, and total, count, average per year; year 3
        // only when checked.
        [Fact]
        public void Report7ComparesTheSameMonthsOfTwoYears()
        {
            Log("2019-01-26 12:00", 2, In, 1, 1);
            Log("2019-02-02 12:00", 2, In, 5, 6);
            Log("2019-03-29 12:00", 2, In, 9, 15);
            Log("2019-03-31 12:00", 2, In, 3, 18);
            Log("2019-04-06 12:00", 2, In, 4, 22);
            Log("2020-02-29 12:00", 2, In, 6, 6);
            Log("2020-03-01 12:00", 2, In, 7, 13);
            Log("2020-03-01 13:00", 1, In, 2, 2);
            XDocument doc = app.Report<ReportForm7>(7, "διάγραμμαToolStripMenuItem5", dlg => {
                SelectAreas(dlg, 2);
                App.Field<ComboBox>(dlg, "FromMonthCombo").SelectedIndex = 1;
                App.Field<ComboBox>(dlg, "ToMonthCombo").SelectedIndex = 2;
                App.Field<ComboBox>(dlg, "Year1Combo").SelectedItem = 2019;
                App.Field<ComboBox>(dlg, "Year2Combo").SelectedItem = 2020;
                App.Field<CheckBox>(dlg, "Year3").Checked = false;
                CheckDays(dlg, "Sa Su Holidays");
                SetTimes(dlg, 0, 0, 23, 59);
            });
            // February and March have 18 Saturdays and Sundays in 2019 and in 2020.
            XElement[] periods = doc.Root.Element("body").Elements("period").ToArray();
            Assert.Equal(2, periods.Length);
            Dictionary<string, int> y1 = Visits(periods[0]), y2 = Visits(periods[1]);
            Assert.Equal(18, y1.Count);
            Assert.Equal(5, y1[Day(2019, 2, 2)]);
            Assert.Equal(3, y1[Day(2019, 3, 31)]);
            Assert.Equal(18, y2.Count);
            Assert.Equal(6, y2[Day(2020, 2, 29)]);
            Assert.Equal(7, y2[Day(2020, 3, 1)]);
            // 8 / 18 rounds to 0, 13 / 18 to 1.
            XElement[] footer = doc.Root.Element("footer").Elements("period").ToArray();
            Assert.Equal(new[] { new[] { 8, 18, 0 }, new[] { 13, 18, 1 } }, footer.Select(Footer));
        }
    }
}
