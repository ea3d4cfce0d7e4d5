/*
 * Checks how the main form is built: the two tab captions, and that startup still reaches a
 * working port after EasySet.ini in My Documents has been overwritten with unreadable text.
 */
using System.Windows.Forms;
using Xunit;

namespace USB_COM_Phase_2.Tests
{
    public class FormTests
    {
        [Fact]
        public void MainFormHasBothTabs()
        {
            using (var form = new USB_Communicator_Phase_2(new string[0]))
            {
                // Assumes the tab control is the form's first child control.
                var tabs = (TabControl)form.Controls[0];
                Assert.Equal(new[] { "User Mode", "Expert Mode" }, new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text });
            }
        }

        [Fact]
        public void ADamagedIniIsRebuiltAndItsPortTested()
        {
            string ini = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "EasySet.ini");
            // The ini is overwritten before Gui.Start creates the form, so the form's startup
            // reads the damaged file.
            System.IO.File.WriteAllText(ini, "garbage");
            using (var form = Gui.Start())
            {
                Assert.Equal("COM13 found working. Ready.", Gui.Status(form));
            }
        }
    }
}
