/*
 * Checks what the shared App fixture's program shows after start: the licence error and the demo
 * notice among its messages, a running demo timer, a three-item main menu, and nine WebIOPanel
 * controls in the area panel.
 */
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Xunit;

namespace com.bratanix.Tests
{
    [Collection("App")]
    public class StartTests
    {
        readonly App app;

        public StartTests(App app)
        {
            this.app = app;
        }

        [Fact]
        public void StartShowsLicenceMessageThenMenuAndNineAreaPanels()
        {
            // The expected texts are read from the program's own resources, so the checks follow
            // its strings rather than literals copied here.
            ResourceManager strings = new ResourceManager("com.bratanix.Properties.Resources", typeof(iPark2Form).Assembly);
            lock (app.Messages) {
                Assert.Contains(strings.GetString("LicenseError"), app.Messages);
                Assert.Contains(strings.GetString("DEMOVERSION"), app.Messages);
            }
            // The refused licence keeps the five-minute demo reminder running.
            Assert.True(App.Field<Timer>(app.Form, "timer1").Enabled);
            MenuStrip menu = App.Field<MenuStrip>(app.Form, "menuStrip1");
            // Only the top-level items are compared, by text and in order; their drop-down items
            // are not checked.
            Assert.Equal(new[] { "Αρχείο", "Αναφορές", "Βοήθεια" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
            Panel panel = App.Field<Panel>(app.Form, "panel1");
            Assert.Equal(9, panel.Controls.OfType<WebIOPanel>().Count());
        }
    }
}
