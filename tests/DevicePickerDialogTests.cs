using System.Windows.Forms;
using Barcode2WinPro.Properties;
using MediaDevices;
using Xunit;

// The dialogs and the form of the REST server tests share one display: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Barcode2WinPro.Tests
{
    public class DevicePickerDialogTests
    {
        private static List<MediaDevice> Connected(string devices)
        {
            // The variable is process-wide; the assembly runs tests one at a time, so no other
            // test changes it meanwhile.
            Environment.SetEnvironmentVariable("MEDIADEVICES", devices);
            return MediaDevice.GetDevices().ToList();
        }

        private static ListBox List(Form dialog) => dialog.Controls.OfType<ListBox>().Single();

        private static Button Ok(Form dialog) => dialog.Controls.OfType<Button>().Single(b => b.Text == "OK");

        [Fact]
        public void EachDeviceHasARowUnderItsBestName()
        {
            using DevicePickerDialog dialog = new(Connected("Pixel 7|Phone;|Tablet;|"));

            Assert.Equal(["Pixel 7", "Tablet", Resources.txt_UnknownDevice], List(dialog).Items.Cast<string>());
            // The first row starts selected.
            Assert.Equal(0, List(dialog).SelectedIndex);
        }

        [Fact]
        public void OkGivesTheChosenDevice()
        {
            List<MediaDevice> devices = Connected("Phone A|x;Phone B|y");
            using DevicePickerDialog dialog = new(devices);
            // ShowDialog blocks until the dialog closes, so the test acts from Shown, inside the
            // modal loop.
            dialog.Shown += (s, e) =>
            {
                List(dialog).SelectedIndex = 1;
                Ok(dialog).PerformClick();
            };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Same(devices[1], dialog.SelectedDevice);
        }

        [Fact]
        public void OkWithNoDeviceLeavesTheDialogOpen()
        {
            using DevicePickerDialog dialog = new(Connected(""));
            bool openAfterOk = false;
            dialog.Shown += (s, e) =>
            {
                Ok(dialog).PerformClick();
                // This is read before Close, because closing a modal dialog sets its DialogResult.
                openAfterOk = dialog.Visible && dialog.DialogResult == DialogResult.None;
                dialog.Close();
            };

            dialog.ShowDialog();

            Assert.True(openAfterOk);
            Assert.Null(dialog.SelectedDevice);
        }
    }
}
