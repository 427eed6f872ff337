using System.Windows.Forms;
using MediaDevices;

namespace Barcode2WinPro
{
    internal static class Program
    {
        /// <summary>
        /// Serves REST requests on the port given as the first argument (8080 by default), writing
        /// each request's path and content to standard output; lets the user pick one of several
        /// connected media devices; stops on Enter or at the end of standard input.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            using RestServer server = new();
            server.RestReceived += (sender, path, content, result) => Console.WriteLine($"{path} {content}");
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 8080);

            List<MediaDevice> devices = MediaDevice.GetDevices().ToList();
            if (devices.Count > 1)
            {
                using DevicePickerDialog picker = new(devices);
                if (picker.ShowDialog() == DialogResult.OK)
                    Console.WriteLine(picker.SelectedDevice.FriendlyName ?? picker.SelectedDevice.Description);
            }

            Console.ReadLine();
            server.Stop();
        }
    }
}
