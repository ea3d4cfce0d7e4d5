// Test helper: starts the program's main form as Program.Main does, runs its message loop, reaches
// its private controls and handlers, and answers the dialogs it opens.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace USB_COM_Phase_2.Tests
{
    static class Gui
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic;

        // Dialog answers not used yet; a new program drops those an earlier test left.
        static readonly System.Collections.Generic.List<System.Windows.Forms.Timer> answers = new System.Collections.Generic.List<System.Windows.Forms.Timer>();

        /// <summary>
        /// A fresh program against a stand-in controller whose memory file starts from
        /// controllerText (the stand-in's own default when null); waits for the port test.
        /// </summary>
        public static USB_Communicator_Phase_2 Start(string controllerText = null)
        {
            typeof(GlobalVars).TypeInitializer.Invoke(null, null);
            answers.ForEach(t => t.Stop());
            answers.Clear();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            if (controllerText != null)
            {
                File.WriteAllText(file, controllerText);
            }
            Environment.SetEnvironmentVariable("EASYSET_CONTROLLER_FILE", file);
            var form = new USB_Communicator_Phase_2(new string[0]);
            form.Show();
            Assert.True(Until(() => Status(form).Contains("found working")), Status(form));
            return form;
        }

        public static T Get<T>(object form, string field)
        {
            return (T)form.GetType().GetField(field, Members).GetValue(form);
        }

        public static object Call(object form, string method, params object[] args)
        {
            return form.GetType().GetMethod(method, Members).Invoke(form, args);
        }

        /// <summary>Clicks a handler the way its button does (null sender and args).</summary>
        public static void Click(object form, string handler)
        {
            Call(form, handler, null, EventArgs.Empty);
        }

        public static bool Until(Func<bool> done, int seconds = 120)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(5);
            }
            return true;
        }

        public static string Status(Form form)
        {
            return Get<TextBox>(form, "statusTextBox").Text;
        }

        public static RichTextBox Editor(Form form)
        {
            return Get<RichTextBox>(form, "rtb");
        }

        /// <summary>
        /// Answers the next modal dialog: clicks the button with this text, or closes the dialog
        /// as its title-bar X does when button is null. Returns a function that gives the
        /// dialog's title once it was answered.
        /// </summary>
        public static Func<string> Answer(string button)
        {
            string title = null;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            answers.Add(timer);
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible
                    && (button == null || Controls(f).OfType<Button>().Any(b => b.Text.Replace("&", "") == button)));
                if (dialog == null)
                {
                    return;
                }
                timer.Stop();
                title = dialog.Text;
                if (button == null)
                {
                    dialog.Close();
                }
                else
                {
                    Controls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
                }
            };
            timer.Start();
            return () => title;
        }

        /// <summary>Answers the next file dialog with this path, as typed into its name box.</summary>
        public static void AnswerFile(string path)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            answers.Add(timer);
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                if (dialog == null)
                {
                    return;
                }
                timer.Stop();
                Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                Controls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
            };
            timer.Start();
        }

        static System.Collections.Generic.IEnumerable<Control> Controls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in Controls(child))
                {
                    yield return grandChild;
                }
            }
        }

        /// <summary>Drops one file on the form, as a drag from a file manager does.</summary>
        public static void Drop(Form form, string path)
        {
            var data = new DataObject(DataFormats.FileDrop, new[] { path });
            var args = new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            Call(form, "USB_Communicator_Phase_2_DragDrop", form, args);
        }

        /// <summary>Switches to Expert Mode, confirming its warning.</summary>
        public static void Expert(Form form)
        {
            Answer("Expert Mode");
            Get<TabControl>(form, "tabControl").SelectedIndex = 1;
            Assert.True(Until(() => GlobalVars.expertModeWarningDisplayed == 1, 10));
        }

        /// <summary>
        /// Runs a read or write of the Expert tab on a memory area (its index in the Memory box)
        /// and waits until the status says it finished and the port is closed again.
        /// </summary>
        public static string Run(Form form, string handler, int area, string finished)
        {
            Get<ComboBox>(form, "cboST").SelectedIndex = area;
            Click(form, handler);
            Assert.True(Until(() => Status(form).Contains(finished) && Get<ComboBox>(form, "cboPort").Enabled), Status(form));
            return Editor(form).Text;
        }

        public static string Read(Form form, int area, string finished)
        {
            return Run(form, "processReadBtn_Click", area, finished);
        }
    }
}
