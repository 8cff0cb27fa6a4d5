/*
 * Saves three holidays through the File > Holidays dialog and checks the rows written to HOLIDAYS.
 * It then runs report 4 for area 1, November 2021, first without and then with the Holidays box,
 * and compares the daily visit rows and footers. The program and its database are the shared App
 * fixture.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace com.bratanix.Tests
{
    [Collection("App")]
    public class HolidayTests
    {
        readonly App app;

        public HolidayTests(App app)
        {
            this.app = app;
        }

        /// <summary>
        /// Sets dialog controls directly, so it has to be called on the UI thread, as the test does
        /// inside OnUI.
        /// </summary>
        static void AddHoliday(HolidayForm frm, DateTime day, bool everyYear)
        {
            App.Field<DateTimePicker>(frm, "dayPicker").Value = day;
            App.Field<CheckBox>(frm, "everyYear").Checked = everyYear;
            App.Field<Button>(frm, "addButton").PerformClick();
        }

        /// <summary>Report 4 for area 1, November 2021, every weekday, the whole day.</summary>
        XDocument Report4(bool holidays)
        {
            return app.Report<ReportForm4>(4, "διάγραμμαToolStripMenuItem2", dlg => {
                ReportTests.SelectAreas(dlg, 1);
                // A zero-based index, so 10 is November.
                App.Field<ComboBox>(dlg, "MonthCombo").SelectedIndex = 10;
                App.Field<ComboBox>(dlg, "YearCombo").SelectedItem = 2021;
                ReportTests.CheckDays(dlg, "Mo Tu We Th Fr Sa Su" + (holidays ? " Holidays" : ""));
                ReportTests.SetTimes(dlg, 0, 0, 23, 59);
            });
        }

        // Holidays saved through File > Holidays are left out of report 4 while its Holidays box is
        // unchecked: a one-off day only in its own year, a day marked every year in any year. With
        // the box checked those days count again.
        [Fact]
        public void SavedHolidaysAreLeftOutOfReport4UnlessHolidaysAreChecked()
        {
            // Entries of 4, 2, 3 and 1 on the 9th, 10th, 17th and 18th, ten in all.
            app.Log(new DateTime(2021, 11, 9, 10, 0, 0), 1, 0, 4, 4);
            app.Log(new DateTime(2021, 11, 10, 10, 0, 0), 1, 0, 2, 6);
            app.Log(new DateTime(2021, 11, 17, 10, 0, 0), 1, 0, 3, 9);
            app.Log(new DateTime(2021, 11, 18, 10, 0, 0), 1, 0, 1, 10);
            HolidayForm frm = app.OpenDialog<HolidayForm>("αργίεςToolStripMenuItem");
            app.OnUI(() => {
                AddHoliday(frm, new DateTime(2021, 11, 9), false);
                // Marked every year, the 2020 date also removes 17 November 2021; the one-off 2020
                // date below removes nothing in 2021.
                AddHoliday(frm, new DateTime(2020, 11, 17), true);
                AddHoliday(frm, new DateTime(2020, 11, 10), false);
                App.Field<Button>(frm, "okButton").PerformClick();
            });
            // The menu handler drops the cached holiday table right after disposing the form.
            App.WaitFor(() => app.OnUI(() => frm.IsDisposed));
            DataTable saved = app.Query("SELECT RECURSIVE FROM HOLIDAYS ORDER BY DAY");
            // Ordered by day: 2020-11-10 (one-off), 2020-11-17 (every year), 2021-11-09 (one-off).
            Assert.Equal(new[] { 0, 1, 0 }, saved.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));

            XDocument doc = Report4(false);
            Dictionary<string, int> visits = ReportTests.Visits(doc.Root.Element("body"));
            // November's 30 days minus the 9th and the 17th leave 28 rows.
            Assert.Equal(28, visits.Count);
            Assert.False(visits.ContainsKey(ReportTests.Day(2021, 11, 9)));
            Assert.False(visits.ContainsKey(ReportTests.Day(2021, 11, 17)));
            Assert.Equal(2, visits[ReportTests.Day(2021, 11, 10)]);
            // 2 + 1 = 3 entries over 28 days averages about 0.11, which rounds to 0.
            Assert.Equal(new[] { 3, 28, 0 }, ReportTests.Footer(doc.Root.Element("footer")));

            doc = Report4(true);
            visits = ReportTests.Visits(doc.Root.Element("body"));
            Assert.Equal(4, visits[ReportTests.Day(2021, 11, 9)]);
            Assert.Equal(3, visits[ReportTests.Day(2021, 11, 17)]);
            // All four entries count again: 10 over 30 days, about 0.33, rounds to 0.
            Assert.Equal(new[] { 10, 30, 0 }, ReportTests.Footer(doc.Root.Element("footer")));
        }
    }
}
