using System.Drawing;
using System.Reflection;
using Barcode2WinPro.Properties;
using Xunit;

namespace Barcode2WinPro.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void EveryResourceIsFound()
        {
            // The generated Resources properties are internal and static, hence NonPublic.
            PropertyInfo[] resources = typeof(Resources).GetProperties(BindingFlags.Static | BindingFlags.NonPublic)
                .Where(p => p.PropertyType == typeof(string) || p.PropertyType == typeof(Icon)).ToArray();

            // This count changes with each added or removed string or icon resource.
            Assert.Equal(46, resources.Length);
            Assert.Empty(resources.Where(p => p.GetValue(null) == null).Select(p => p.Name));
        }
    }
}
