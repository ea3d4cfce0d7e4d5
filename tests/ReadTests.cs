/*
 * Reads the controller through the User-tab and Expert-tab read buttons and checks the text that
 * ends up in the editor, mostly through the list of its section names. Most tests use the
 * controller text Gui.Start gives by default. NoAlarmsNoSchedules sets AL and TS to zero, and the
 * tests then expect no AL and no TS sections. An Expert read has to wait until the status shows it
 * finished and the port box is enabled again. A read that would replace text in the editor is
 * answered with "Discard and Read".
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace USB_COM_Phase_2.Tests
{
    public class ReadTests
    {
        // A controller with no alarms and no time schedules.
        const string NoAlarmsNoSchedules = "type = 2\nfw_ver = 12\nfw_rev = 3\nstate = 0x08\n"
            + "LP = 1\nBI = 0\nUI = 1\nVI = 0\nDO = 1\nAO = 1\nFO = 1\nFL = 0\nAL = 0\nFU = 1\nTS = 0\nST = 0\n"
            + "format UP = 0x10 0x10\nformat UI = 0x10\nformat LP = 0x10\nformat AO = 0x10\nformat FO = 0x10\n"
            + "format DO = 0x10\nformat FU1 = 0x10\nformat CO = 0x10 0x10\nformat CS = 0x10\nformat LSP = 0x10\n"
            + "format ASP = 0x10\nformat FSP = 0x10\nformat DSP = 0x10\nruntime CO 1 = 7 8\n";

        static string Sections(string text)
        {
            // Only brackets at the start of a line count, because of Multiline and ^; for example
            // "[CS]\nx\n[UP]" gives "CS UP".
            return string.Join(" ", Regex.Matches(text, @"^\[(\w+)\]", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void UserModeReadShowsTheRuntimeAreaAndOffersToSaveIt()
        {
            using (var form = Gui.Start())
            {
                // A User-tab read ends by offering a save dialog; closing it with the X and
                // getting its title back shows the read ran to the end.
                var saveDialog = Gui.Answer(null);
                Gui.Click(form, "userModeReadBtn_Click");
                Assert.True(Gui.Until(() => saveDialog() != null), Gui.Status(form));
                Assert.Equal("Please select the file to save the configuration to", saveDialog());
                string text = Gui.Editor(form).Text;
                // Checks the order of the sections as well as their names; ProductFeat comes
                // first.
                Assert.Equal("ProductFeat CS UP UI AL LP AO FO DO FU CO TS", Sections(text));
                Assert.Contains("Prod_Type = 13343", text);
                Assert.Contains("01U0 = 20", text);
                Assert.Contains("1LSP = 29", text);
            }
        }

        [Theory]
        [InlineData(1, "01U0 = 60")]
        [InlineData(3, "01U0 = 140")]
        public void ExpertReadShowsTheAreaAndLeavesRuntimeAlone(int area, string value)
        {
            using (var form = Gui.Start())
            {
                Gui.Expert(form);
                // Memory areas 1 and 3 give different 01U0 values. The test expects the status
                // after reading one of them to say "Writing Runtime finished".
                Assert.Contains(value, Gui.Read(form, area, "Writing Runtime finished"));
                // The editor still holds the area just read, so the next read asks first, and this
                // answer lets it discard that text.
                Gui.Answer("Discard and Read");
                // Runtime still shows 20, so reading the other area did not change it.
                Assert.Contains("01U0 = 20", Gui.Read(form, 0, "Read Runtime Completed"));
            }
        }

        [Fact]
        public void ReadWithoutAlarmsOrTimeSchedulesFinishes()
        {
            using (var form = Gui.Start(NoAlarmsNoSchedules))
            {
                var saveDialog = Gui.Answer(null);
                Gui.Click(form, "userModeReadBtn_Click");
                Assert.True(Gui.Until(() => saveDialog() != null), Gui.Status(form));
                string text = Gui.Editor(form).Text;
                // Same order as the default read but without AL and TS.
                Assert.Equal("ProductFeat CS UP UI LP AO FO DO FU CO", Sections(text));
                Assert.Contains("CO01 = 8", text);
            }
        }

        [Fact]
        public void TenLoopsAreReadFormattedAndTheirSetPointsWritten()
        {
            // Raises the loop count to 10, changes the LP format, and adds runtime values for loop
            // 10 and its set point.
            string controller = NoAlarmsNoSchedules.Replace("LP = 1", "LP = 10").Replace("format LP = 0x10", "format LP = 0x81")
                + "runtime LP 10 = 0x35\nruntime LSP 10 = 44\n";
            using (var form = Gui.Start(controller))
            {
                Gui.Expert(form);
                string text = Gui.Read(form, 0, "Read Runtime Completed");
                Assert.Contains("10L00 = 5", text);
                // The set point is edited in the editor, written to runtime, and read back to
                // confirm the new value.
                Gui.Editor(form).Text = text.Replace("10LSP = 44", "10LSP = 55");
                Gui.Run(form, "processWriteBtn_Click", 0, "Writing finished");
                Gui.Answer("Discard and Read");
                Assert.Contains("10LSP = 55", Gui.Read(form, 0, "Read Runtime Completed"));
            }
        }

        [Fact]
        public void ACancelledSaveBeforeAReadKeepsTheEdits()
        {
            using (var form = Gui.Start())
            {
                // Unsaved text in the editor makes the read ask about saving first.
                Gui.Editor(form).Text = "// notes";
                // The first answer picks Save, and the file dialog that follows is cancelled; the
                // test expects the editor to keep the notes.
                Gui.Answer("Save");
                var cancelled = Gui.Answer("Cancel");
                Gui.Click(form, "processReadBtn_Click");
                Assert.Equal("Please select the file to save the configuration to", cancelled());
                Assert.Equal("// notes", Gui.Editor(form).Text);
            }
        }

        [Fact]
        public void UpListsEachParameterOnce()
        {
            using (var form = Gui.Start())
            {
                Gui.Expert(form);
                string text = Gui.Read(form, 0, "Read Runtime Completed");
                // Collects the UP keys that start a line, in the order they appear.
                var keys = Regex.Matches(text, @"^UP\d+", RegexOptions.Multiline).Cast<Match>().Select(m => m.Value);
                // Exactly four keys, each listed once, in ascending order.
                Assert.Equal(new[] { "UP00", "UP01", "UP02", "UP03" }, keys);
            }
        }
    }
}
