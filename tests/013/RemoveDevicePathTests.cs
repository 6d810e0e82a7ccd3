/*
 * Runs RemoveDevicePathFromRegistryKey.exe against a MonoRegistry holding a semicolon-separated
 * DevicePath value and checks which entries remain.
 */
using System.Collections.Generic;
using Xunit;

namespace Tests
{
    public class RemoveDevicePathTests
    {
        private const string Key = @"SOFTWARE\Microsoft\Windows\CurrentVersion";

        /// <summary>
        /// With C:\Drivers\ as the argument, the entry C:\Drivers\Net contains it and is dropped.
        /// With no argument, the value stays as it was.
        /// </summary>
        [Theory]
        [InlineData(new[] { @"C:\Drivers\" }, @"C:\A;C:\B")]
        [InlineData(new string[0], @"C:\A;C:\Drivers\Net;C:\B")]
        public void RemovesEveryEntryContainingTheArgument(string[] args, string expected)
        {
            using (var registry = new MonoRegistry())
            {
                registry.SetValues(Key, new Dictionary<string, string> { { "DevicePath", @"C:\A;C:\Drivers\Net;C:\B" } });

                registry.Run("RemoveDevicePathFromRegistryKey.exe", args);

                Assert.Equal(expected, registry.GetValue(Key, "DevicePath"));
            }
        }
    }
}
