/*
 * Defines two data classes for System.Text.Json. One is mapped to short JSON keys, and the other
 * carries version, machine, user and runtime details under its own property names; neither holds
 * logic.
 */
using System;
using System.Text.Json.Serialization;

namespace Barcode2WinPro
{
    /// <summary>
    /// The JSON keys are the letters in the attributes, so renaming a property is harmless, but
    /// changing a letter stops existing JSON from matching.
    /// </summary>
    public class JsonRemoteSettings
    {
        [JsonPropertyName("C")]
        public string Server { get; set; }
        [JsonPropertyName("U")]
        public string UserName { get; set; }
        [JsonPropertyName("P")]
        public int Port { get; set; }
        [JsonPropertyName("T")]
        public string Token { get; set; }
        [JsonPropertyName("Q")]
        public bool Enabled { get; set; }
        [JsonPropertyName("B")]
        public string Password { get; set; }
        [JsonPropertyName("R")]
        public bool RetryOnFailure { get; set; }
        [JsonPropertyName("S")]
        public bool SyncEnabled { get; set; }
        [JsonPropertyName("F")]
        public bool ForceUpdate { get; set; }
        [JsonPropertyName("V")]
        public bool Verbose { get; set; }
        [JsonPropertyName("Z")]
        public bool Compress { get; set; }
        [JsonPropertyName("M")]
        public string Mode { get; set; }
        /// <summary>
        /// Keys match as whole strings, so "CS" stays distinct from "C" on Server.
        /// </summary>
        [JsonPropertyName("CS")]
        public bool CheckSignature { get; set; }
    }

    /// <summary>
    /// Without attributes, keys follow the property names unless serializer options set a naming
    /// policy.
    /// </summary>
    public class JsonCheckUpdate
    {
        public string Action { get; set; }
        public string Guid { get; set; }
        /// <summary>
        /// A key missing from the JSON leaves its property at the default, which is zero for these
        /// version numbers.
        /// </summary>
        public int VersionMajor { get; set; }
        public int VersionMinor { get; set; }
        public int VersionBuild { get; set; }
        public bool Registered { get; set; }
        public string KeySHA256 { get; set; }
        public string RMachineName { get; set; }
        public string RUserName { get; set; }
        public bool IsAdmin { get; set; }
        public string OSVersion { get; set; }
        public string CLRVersion { get; set; }
        public bool OS64bits { get; set; }
        public bool Process64bits { get; set; }
        public string Language { get; set; }

    }
}
