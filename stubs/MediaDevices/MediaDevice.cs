// Stand-in for the MediaDevices NuGet package, which reaches Windows Portable Devices through COM
// and works only on Windows. It holds only what the project calls. The connected devices are the
// ones named in the environment variable MEDIADEVICES: entries separated by ';', each
// "FriendlyName|Description", an empty part giving null.
using System;
using System.Collections.Generic;

namespace MediaDevices
{
    public sealed class MediaDevice
    {
        private MediaDevice(string friendlyName, string description)
        {
            FriendlyName = friendlyName;
            Description = description;
        }

        public string FriendlyName { get; }

        public string Description { get; }

        public static IEnumerable<MediaDevice> GetDevices()
        {
            string list = Environment.GetEnvironmentVariable("MEDIADEVICES");
            if (string.IsNullOrEmpty(list))
                yield break;

            foreach (string entry in list.Split(';'))
            {
                string[] names = (entry + "|").Split('|');
                yield return new MediaDevice(NullIfEmpty(names[0]), NullIfEmpty(names[1]));
            }
        }

        private static string NullIfEmpty(string text) => text.Length == 0 ? null : text;
    }
}
