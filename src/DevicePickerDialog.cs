/*
 * Shows a modal list of media devices by display name and lets the user choose one, which is
 * exposed through SelectedDevice once the dialog closes with OK. Double-click, the OK button and
 * Enter all go through AcceptSelection, while Cancel or Escape close with Cancel and leave
 * SelectedDevice null.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Barcode2WinPro.Properties;
using MediaDevices;

namespace Barcode2WinPro
{
    internal class DevicePickerDialog : Form
    {
        private readonly ListBox _listBox;
        private readonly Button _btnOk;
        private readonly Button _btnCancel;
        /// <summary>
        /// Same order as the list box items, so a list index picks the matching device.
        /// </summary>
        private readonly List<MediaDevice> _devices;

        public MediaDevice SelectedDevice { get; private set; }

        public DevicePickerDialog(List<MediaDevice> devices)
        {
            _devices = devices;

            Text = Resources.txt_SelectUSBDevice;
            ClientSize = new Size(340, 210);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;

            var lbl = new Label
            {
                Text = Resources.txt_MultipleDevices,
                Location = new Point(12, 9),
                Size = new Size(316, 18),
                AutoSize = false,
            };

            _listBox = new ListBox
            {
                Location = new Point(12, 30),
                Size = new Size(316, 130),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom,
            };

            foreach (var d in devices)
            {
                // Gives every device exactly one item even without names, keeping list indexes
                // aligned with _devices.
                _listBox.Items.Add(d.FriendlyName ?? d.Description ?? Resources.txt_UnknownDevice);
            }

            // With no devices the index stays -1, so OK and Enter do nothing.
            if (_listBox.Items.Count > 0)
                _listBox.SelectedIndex = 0;

            _listBox.DoubleClick += (s, e) => { if (_listBox.SelectedIndex >= 0) AcceptSelection(); };

            _btnOk = new Button
            {
                Text = "OK",
                Location = new Point(172, 170),
                Size = new Size(75, 27),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
            };
            // OK carries no DialogResult of its own, so it closes the form only through
            // AcceptSelection when an item is selected.
            _btnOk.Click += (s, e) => AcceptSelection();

            _btnCancel = new Button
            {
                Text = "Cancel",
                DialogResult = DialogResult.Cancel,
                Location = new Point(253, 170),
                Size = new Size(75, 27),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
            };

            Controls.Add(lbl);
            Controls.Add(_listBox);
            Controls.Add(_btnOk);
            Controls.Add(_btnCancel);
            // Enter clicks the OK button, so it also goes through AcceptSelection.
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
        }

        private void AcceptSelection()
        {
            if (_listBox.SelectedIndex >= 0)
            {
                SelectedDevice = _devices[_listBox.SelectedIndex];
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
