/*
 * Checks that settings of each value type written through the shared device are read back by a
 * second Device on the same folder, and that clearing works. Reading TestDevice.Shared right after
 * building that second Device puts the shared device back in Device.Instance and restores its
 * folder. ClearVariable removes one key, so the getter returns the default passed in.
 * ClearSettings removes every key.
 */
using System;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.Framework
{
    public class DeviceSettingsTests
    {
        [Fact]
        public void ValuesPersistAndClear()
        {
            var settings = TestDevice.Shared.Settings;
            var when = new DateTime(2024, 5, 1, 10, 0, 0);
            settings.SetVariable("text", "F1.string");
            settings.SetVariable(true, "F1.bool");
            settings.SetVariable(42, "F1.int");
            settings.SetVariable(1L << 40, "F1.long");
            settings.SetVariable(2.5f, "F1.float");
            settings.SetVariable(when, "F1.date");

            // A new device on the same folder reads what was saved.
            var again = new Skeleton.Mobile.Framework.Device.Droid.Device(Android.App.Application.Context, GetType().Assembly).Settings;
            _ = TestDevice.Shared;
            Assert.Equal("text", again.GetVariable("F1.string", ""));
            Assert.True(again.GetVariable("F1.bool", false));
            Assert.Equal(42, again.GetVariable("F1.int", 0));
            Assert.Equal(1L << 40, again.GetVariable("F1.long", 0L));
            Assert.Equal(2.5f, again.GetVariable("F1.float", 0f));
            Assert.Equal(when, again.GetVariable("F1.date", DateTime.MinValue));

            settings.ClearVariable("F1.int");
            Assert.Equal(-1, settings.GetVariable("F1.int", -1));
            Assert.Equal("text", settings.GetVariable("F1.string", ""));
            settings.ClearSettings();
            Assert.Equal("none", settings.GetVariable("F1.string", "none"));
        }
    }
}
