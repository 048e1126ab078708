/*
 * Persistent key-value settings. The platform stores the plain types; a DateTime is kept as its
 * ticks in a long.
 */
using System;

namespace Skeleton.Mobile.Framework.Device.Data
{
    public abstract class ISettings
    {
        public abstract void ClearVariable(string key);
        public abstract void ClearSettings();

        public abstract void SetVariable(string value, string key);
        public abstract void SetVariable(bool value, string key);
        public abstract void SetVariable(int value, string key);
        public abstract void SetVariable(long value, string key);
        public abstract void SetVariable(float value, string key);

        public abstract string GetVariable(string key, string defaultValue);
        public abstract bool GetVariable(string key, bool defaultValue);
        public abstract int GetVariable(string key, int defaultValue);
        public abstract long GetVariable(string key, long defaultValue);
        public abstract float GetVariable(string key, float defaultValue);

        public void SetVariable(DateTime value, string key)
        {
            // Only the ticks are stored, so the DateTime's Kind is lost. A value saved as Utc
            // comes back with Kind Unspecified.
            SetVariable(value.Ticks, key);
        }

        public DateTime GetVariable(string key, DateTime defaultValue)
        {
            // The default is passed down as ticks too. A missing key therefore returns a DateTime
            // with the same ticks as defaultValue, but with Kind Unspecified.
            return new DateTime(GetVariable(key, defaultValue.Ticks));
        }
    }
}
