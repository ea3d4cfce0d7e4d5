/*
 * Drives the main form's editor the way a user would and checks what the editor, the status box,
 * the application-info boxes and the product-feature box show afterwards. Each test starts a fresh
 * form with Gui.Start. Files go through the real open and save handlers: Write puts a text in its
 * own temp folder, and Open queues a file-dialog answer and then calls the handler. Keys are sent
 * to the form's KeyDown handler directly, so no focus is needed. GlobalVars holds state the tests
 * read and set, such as openFileName, textChanged and quitForced.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace USB_COM_Phase_2.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// No trailing newline, so Conf can add the blank line before [UP], and
        /// EachOpenedFileShowsItsOwnProductFeatures can open Header alone as a file whose text ends
        /// inside ProductFeat.
        /// </summary>
        const string Header = "// Application Name: Pump A\n// Application Number: 7\n// Application Description: hall\n"
            + "[ProductFeat]\nProd_Series = TCX2\nProd_Type = 40863\nFW_ver = 1\nFW_rev = 0";
        /// <summary>
        /// Uses bare \n line ends only, so the SaveAs test can expect every \n to become \r\n
        /// without any \r being doubled.
        /// </summary>
        const string Conf = Header + "\n\n[UP]\nUP00 = 5\t// speed\n";

        static string Write(string name, string text)
        {
            // A fresh Guid folder per call lets one test write "a.conf" twice without the second
            // file replacing the first on disk, and gives SaveAs an empty folder to write its copy
            // into.
            string path = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        static void Open(Form form, string path)
        {
            // The answer must be armed before the click, because the handler blocks in a modal
            // file dialog and only the timer, ticking inside that dialog's message loop, can fill
            // it in.
            Gui.AnswerFile(path);
            Gui.Click(form, "fileOpenBtn_Click");
        }

        static void Key(Form form, Keys keys)
        {
            // The form is passed as the sender, and the KeyEventArgs carries modifier and key
            // together, for example Control | Z.
            Gui.Call(form, "USB_Communicator_Phase_2_KeyDown", form, new KeyEventArgs(keys));
        }

        [Fact]
        public void OpenRefusesAWrongExtensionOrALargeFile()
        {
            using (var form = Gui.Start())
            {
                // Each refusal shows a message box; the test waits until OK has been clicked on it
                // and only then checks the status text.
                var message = Gui.Answer("OK");
                Open(form, Write("a.bin", Conf));
                Assert.True(Gui.Until(() => message() != null));
                Assert.Equal("File extension incorrect", Gui.Status(form));

                message = Gui.Answer("OK");
                // Conf plus 102400 slashes is larger than 102400 bytes, while its extension is
                // accepted.
                Open(form, Write("big.conf", Conf + new string('/', 102400)));
                Assert.True(Gui.Until(() => message() != null));
                Assert.Equal("File size too large", Gui.Status(form));
                // Neither refused file reaches the editor, so it is still empty from startup.
                Assert.Equal("", Gui.Editor(form).Text);
            }
        }

        [Fact]
        public void SaveAsWritesCrLfLineEnds()
        {
            using (var form = Gui.Start())
            {
                Open(form, Write("a.conf", Conf));
                // The copy is placed beside the file just opened, whose path the test reads from
                // GlobalVars.openFileName.
                string copy = Path.Combine(Path.GetDirectoryName(GlobalVars.openFileName), "copy.conf");
                Gui.AnswerFile(copy);
                Gui.Click(form, "fileSaveAsBtn_Click");
                Assert.Equal(Conf.Replace("\n", "\r\n"), File.ReadAllText(copy));
            }
        }

        [Fact]
        public void ApplicationFieldsComeFromTheHeaderAndGoBackIntoTheText()
        {
            using (var form = Gui.Start())
            {
                var name = Gui.Get<TextBox>(form, "appInfoNameTextBox");
                // a header without the field leaves it empty
                Open(form, Write("a.conf", Conf.Replace("// Application Name: Pump A\n", "")));
                Assert.Equal("", name.Text);
                Open(form, Write("a.conf", Conf));
                Assert.Equal("Pump A", name.Text);
                Assert.Equal("7", Gui.Get<TextBox>(form, "appInfoNumberTextBox").Text);
                // Enter and Leave are called around the edit as focus would call them; the test
                // expects the Leave to rewrite the name line in the editor and leave the number
                // line below it unchanged.
                Gui.Click(form, "appInfoNameTextBox_Enter");
                name.Text = "Pump B";
                Gui.Click(form, "appInfoNameTextBox_Leave");
                Assert.StartsWith("// Application Name: Pump B\n// Application Number: 7", Gui.Editor(form).Text);
            }
        }

        [Fact]
        public void EachOpenedFileShowsItsOwnProductFeatures()
        {
            using (var form = Gui.Start())
            {
                // a file whose scan of its sections runs to the end of the text
                Open(form, Write("a.conf", Header));
                // Expected form is series, a dash, type, then V with FW_ver split by a dot and R
                // with FW_rev: FW_ver 1 gives V0.1 and FW_ver 12 gives V1.2.
                Assert.Equal("TCX2-40863 V0.1 R0", Gui.Get<TextBox>(form, "LFtextBox").Text);
                // A second file opened into the same form has to replace the first file's values,
                // not keep them.
                Open(form, Write("b.conf", Conf.Replace("40863", "14050").Replace("FW_ver = 1", "FW_ver = 12")));
                Assert.Equal("TCX2-14050 V1.2 R0", Gui.Get<TextBox>(form, "LFtextBox").Text);
                // ProductFeat as the third section
                Open(form, Write("c.conf", "[CS]\nCS00 = 8\n\n[UP]\nUP00 = 5\n\n" + Header.Substring(Header.IndexOf('[')).Replace("40863", "13343")));
                Assert.Equal("TCX2-13343 V0.1 R0", Gui.Get<TextBox>(form, "LFtextBox").Text);
            }
        }

        [Fact]
        public void CtrlZUndoesAnEdit()
        {
            using (var form = Gui.Start())
            {
                Open(form, Write("a.conf", Conf));
                RichTextBox editor = Gui.Editor(form);
                string before = editor.Text;
                editor.SelectionStart = editor.TextLength;
                // Setting SelectedText at the end inserts as typing would, and the test expects
                // this edit to set GlobalVars.textChanged to 1.
                editor.SelectedText = "UP01 = 6\n";
                Assert.Equal(1, GlobalVars.textChanged);
                // The undo is sent through KeyDown, and afterwards the text has to match the text
                // taken before the edit exactly.
                Key(form, Keys.Control | Keys.Z);
                Assert.Equal(before, editor.Text);
            }
        }

        [Fact]
        public void QuitDialogClosedWithItsXNeitherSavesNorQuits()
        {
            using (var form = Gui.Start())
            {
                string path = Write("a.conf", Conf);
                Open(form, path);
                Gui.Expert(form);
                // Inserts at the caret, which is at the start of the text, so the text now differs
                // from the saved file.
                Gui.Editor(form).SelectedText = "// note\n";
                // A null button makes the answer close the dialog as its title-bar X would; the
                // returned function gives the title of the dialog that was closed.
                var dialog = Gui.Answer(null);
                Key(form, Keys.Control | Keys.Q);
                Assert.Equal("Before closing the program", dialog());
                // The file on disk still holds Conf, so closing the dialog did not save, and the
                // form still being open shows it did not quit either.
                Assert.Equal(Conf, File.ReadAllText(path));
                Assert.False(form.IsDisposed);
                GlobalVars.quitForced = 1;
            }
        }
    }
}
