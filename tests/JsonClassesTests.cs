using System.Text.Json;
using Xunit;

namespace Barcode2WinPro.Tests
{
    public class JsonClassesTests
    {
        [Fact]
        public void RemoteSettingsWriteAndReadTheShortKeys()
        {
            JsonRemoteSettings settings = new()
            {
                Server = "s", UserName = "u", Port = 8080, Token = "t", Enabled = true, Password = "p",
                RetryOnFailure = true, SyncEnabled = true, ForceUpdate = true, Verbose = true, Compress = true,
                Mode = "m", CheckSignature = true,
            };

            string json = JsonSerializer.Serialize(settings);

            // This string fixes both the short key and the order of every property, so renaming or
            // reordering one fails here.
            Assert.Equal("{\"C\":\"s\",\"U\":\"u\",\"P\":8080,\"T\":\"t\",\"Q\":true,\"B\":\"p\",\"R\":true,\"S\":true,"
                         + "\"F\":true,\"V\":true,\"Z\":true,\"M\":\"m\",\"CS\":true}", json);
            // Strict equivalence means every property, and no extra one, survives the round trip.
            Assert.Equivalent(settings, JsonSerializer.Deserialize<JsonRemoteSettings>(json), strict: true);
        }

        [Fact]
        public void CheckUpdateWritesItsPropertyNames()
        {
            using JsonDocument json = JsonDocument.Parse(JsonSerializer.Serialize(new JsonCheckUpdate()));

            // Every property must be written under its own C# name, in the order reflection lists
            // them.
            Assert.Equal(typeof(JsonCheckUpdate).GetProperties().Select(p => p.Name),
                         json.RootElement.EnumerateObject().Select(p => p.Name));
        }
    }
}
