/*
 * Writes edited texts to the controller through the Expert-tab write button and through a file
 * dropped on the User tab. Then it reads the memory back to check which values changed. Edit
 * changes five values of a default runtime read-out. AssertEdited checks four of them; CS00 is
 * checked separately. Writes to memory area 2 are expected to leave runtime unchanged. Failed
 * writes are expected to restore runtime and leave the text in the editor. Each read that follows
 * a write is answered with "Discard and Read", because the editor still holds text.
 */
using System.IO;
using Xunit;

namespace USB_COM_Phase_2.Tests
{
    public class WriteTests
    {
        // Edits a read-out file: CS, a user parameter, a universal input, a loop set point, CO.
        static string Edit(string text)
        {
            // Each pair depends on the default read-out holding the old value, for example UP02 =
            // 22; if that text is missing, Replace changes nothing and AssertEdited fails.
            return text.Replace("CS00 = 8", "CS00 = 9").Replace("UP02 = 22", "UP02 = 77").Replace("02U1 = 31", "02U1 = 66")
                .Replace("1LSP = 29", "1LSP = 55").Replace("CO01 = 21", "CO01 = 44");
        }

        static void AssertEdited(string text)
        {
            // CS00 = 9 is left out here; only the runtime write test checks it.
            foreach (string line in new[] { "UP02 = 77", "02U1 = 66", "1LSP = 55", "CO01 = 44" })
            {
                Assert.Contains(line, text);
            }
        }

        // Reads runtime on the Expert tab, edits it in the editor and writes it to the area; the
        // edited text stays in the editor.
        static void WriteEdited(System.Windows.Forms.Form form, int area, string finished)
        {
            Gui.Expert(form);
            string edited = Edit(Gui.Read(form, 0, "Read Runtime Completed"));
            Gui.Editor(form).Text = edited;
            // text the user left selected stays
            Gui.Editor(form).Select(0, 10);
            // Line ends are normalised on both sides, so this compares only the content of the
            // editor after the write with the text that was put in.
            Assert.Equal(edited.Replace("\r\n", "\n"), Gui.Run(form, "processWriteBtn_Click", area, finished).Replace("\r\n", "\n"));
        }

        [Fact]
        public void RuntimeWriteOfAnEditedFileIsReadBackWithItsCs()
        {
            using (var form = Gui.Start())
            {
                // Area 0 is runtime, so the read that follows should show every edit, CS00
                // included.
                WriteEdited(form, 0, "Writing finished");
                Gui.Answer("Discard and Read");
                string back = Gui.Read(form, 0, "Read Runtime Completed");
                AssertEdited(back);
                Assert.Contains("CS00 = 9", back);
            }
        }

        [Fact]
        public void ExtWriteLeavesTheFileInTheEditorAndRuntimeAlone()
        {
            using (var form = Gui.Start())
            {
                // Area 2 finishes with its own status text.
                WriteEdited(form, 2, "Writing Ext 1 finished");
                Gui.Answer("Discard and Read");
                // Reading area 2 back shows the edits; the test expects the status of that read to
                // say "Writing Runtime finished".
                AssertEdited(Gui.Read(form, 2, "Writing Runtime finished"));
                Gui.Answer("Discard and Read");
                // Runtime still holds the original UP02, so the area 2 write did not reach it.
                Assert.Contains("UP02 = 22", Gui.Read(form, 0, "Read Runtime Completed"));
            }
        }

        [Fact]
        public void AFileDroppedOnTheUserTabIsWrittenAtOnce()
        {
            using (var form = Gui.Start())
            {
                Gui.Expert(form);
                string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N") + ".conf");
                File.WriteAllText(path, Edit(Gui.Read(form, 0, "Read Runtime Completed")));
                // Back on the User tab before the drop, because a file dropped there is written at
                // once.
                Gui.Get<System.Windows.Forms.TabControl>(form, "tabControl").SelectedIndex = 0;
                Gui.Drop(form, path);
                // The status must equal "Writing finished" exactly, and the port box must be
                // enabled again before the next step.
                Assert.True(Gui.Until(() => Gui.Status(form) == "Writing finished" && Gui.Get<System.Windows.Forms.ComboBox>(form, "cboPort").Enabled), Gui.Status(form));
                // The read-back needs the Expert tab again.
                Gui.Get<System.Windows.Forms.TabControl>(form, "tabControl").SelectedIndex = 1;
                Gui.Answer("Discard and Read");
                AssertEdited(Gui.Read(form, 0, "Read Runtime Completed"));
            }
        }

        [Fact]
        public void ExtWriteStoppedByTheFileRestoresRuntimeAndGivesTheTextBack()
        {
            using (var form = Gui.Start())
            {
                Gui.Expert(form);
                string text = Gui.Read(form, 0, "Read Runtime Completed");
                // a later key stops the write, then the first key does
                foreach (string bad in new[] { text.Replace("UP01 = 21", "UP01 = 555"), text.Replace("CS00 = 8", "CS00 =") })
                {
                    // The first text has a value of 555 for UP01, and the second has CS00 with no
                    // value. The test expects each write to end with the same status and the
                    // editor to still hold that text.
                    Gui.Editor(form).Text = bad;
                    Assert.Equal(bad.Replace("\r\n", "\n"), Gui.Run(form, "processWriteBtn_Click", 2, "Restore finished, write failed").Replace("\r\n", "\n"));
                }
                // a good write after them finishes as one
                Gui.Editor(form).Text = text;
                Gui.Run(form, "processWriteBtn_Click", 2, "Writing Ext 1 finished");
                Gui.Answer("Discard and Read");
                string back = Gui.Read(form, 0, "Read Runtime Completed");
                // Runtime still has the original UP01 and CS00 after both failed writes and the
                // good one.
                Assert.Contains("UP01 = 21", back);
                Assert.Contains("CS00 = 8", back);
            }
        }

        [Fact]
        public void ACommentedBracketOrEmptySectionsDoNotStopAWrite()
        {
            using (var form = Gui.Start())
            {
                Gui.Expert(form);
                string text = Gui.Read(form, 0, "Read Runtime Completed");
                // a "[...]" behind "//" is no section
                Gui.Editor(form).Text = text.Replace("UP01 = 21", "UP01 = 21 // was [20]").Replace("UP02 = 22", "UP02 = 77");
                Gui.Run(form, "processWriteBtn_Click", 0, "Writing finished");
                // sections with no keys before the first key
                Gui.Editor(form).Text = System.Text.RegularExpressions.Regex.Replace(text, @"^(CS|UP)\d\d = .*$", "", System.Text.RegularExpressions.RegexOptions.Multiline).Replace("02U1 = 31", "02U1 = 66");
                Gui.Run(form, "processWriteBtn_Click", 0, "Writing finished");
                Gui.Answer("Discard and Read");
                string back = Gui.Read(form, 0, "Read Runtime Completed");
                // Both writes reached runtime.
                Assert.Contains("UP02 = 77", back);
                Assert.Contains("02U1 = 66", back);
            }
        }

        [Fact]
        public void WriteStopsOnASyntaxErrorAndAsksOnAFirmwareMismatch()
        {
            using (var form = Gui.Start())
            {
                Gui.Expert(form);
                string text = Gui.Read(form, 0, "Read Runtime Completed");
                // UP03 with no value is expected to stop the write with a syntax error naming
                // section UP.
                Gui.Editor(form).Text = text.Replace("UP03 = 23", "UP03 =");
                Gui.Run(form, "processWriteBtn_Click", 0, "Syntax error in section UP");

                Gui.Editor(form).Text = text.Replace("FW_ver = 12", "FW_ver = 11");
                // A changed FW_ver is expected to open a dialog titled Warning; Cancel stops the
                // write with "Incompatible write aborted".
                var warning = Gui.Answer("Cancel");
                Gui.Run(form, "processWriteBtn_Click", 0, "Incompatible write aborted");
                Assert.Equal("Warning", warning());

                Gui.Editor(form).Text = text.Replace("FW_ver = 12", "FW_ver = 11");
                // The same change answered with Continue is expected to write normally.
                Gui.Answer("Continue");
                Gui.Run(form, "processWriteBtn_Click", 0, "Writing finished");
            }
        }
    }
}
