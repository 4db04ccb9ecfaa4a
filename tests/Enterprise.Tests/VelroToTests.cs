using System;
using System.Threading;
using Microsoft.Win32;
using VelroTo;
using Xunit;

namespace Enterprise.Tests
{
    public class VelroToTests
    {
        [Fact]
        public void RegistrySettingsWriteAndReadBackWithDefaults()
        {
            IRegistrySettings settings = new RegistrySettings();
            string path = @"SOFTWARE\LanviTo\Tests\" + Guid.NewGuid().ToString("N");
            settings.SetValue(RegistryHive.LocalMachine, path, "MachineName", "JetScan1");
            settings.SetValue(RegistryHive.LocalMachine, path, "BatchNumber", 17);
            settings.SetValue(RegistryHive.LocalMachine, path, "FlatFile", "False");
            Assert.Equal("JetScan1", settings.GetString(RegistryHive.LocalMachine, path, "MachineName"));
            Assert.Equal(17, settings.GetInt(RegistryHive.LocalMachine, path, "BatchNumber", null, RegistryView.Default));
            Assert.False(settings.GetBool(RegistryHive.LocalMachine, path, "FlatFile", true, RegistryView.Default));
            Assert.Equal("localhost", settings.GetString(RegistryHive.LocalMachine, path, "EltalinIP", "localhost", RegistryView.Default));
            Assert.Null(settings.GetInt(RegistryHive.LocalMachine, path + "\\missing", "BatchNumber", null, RegistryView.Default));
        }

        [Fact]
        public void WinformsThreadRunsEveryActionOnOneThreadAndRethrows()
        {
            var thread = new WinformsThread();
            int first = 0, second = 0;
            thread.Execute(() => first = Thread.CurrentThread.ManagedThreadId);
            thread.Execute(() => second = Thread.CurrentThread.ManagedThreadId);
            Assert.Equal(first, second);
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, first);
            Assert.Throws<InvalidOperationException>(() => thread.Execute(() => { throw new InvalidOperationException(); }));
        }
    }
}
