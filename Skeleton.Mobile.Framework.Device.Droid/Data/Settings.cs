/*
 * Stores and reads typed settings in the application's default SharedPreferences, reached through
 * the Context held in the context field. Every method looks the preferences up again instead of
 * caching them, so a Context passed to RefreshContext is used from the next call on. Each writer
 * opens an editor, makes a single change and calls Apply, which updates the in-memory values at
 * once and saves to disk in the background. Each reader hands the caller's default to the typed
 * lookup, falls back to that same default when an ArgumentException is thrown, and disposes the
 * preferences wrapper in a finally block.
 */
using Android.Content;

namespace Skeleton.Mobile.Framework.Device.Droid.Data
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using Android.Preferences;
    using Skeleton.Mobile.Framework.Device.Data;
    using ContextTools;

    /// <summary>
    /// The ISettings members are implemented with override, so ISettings is a class with
    /// overridable members rather than an interface, despite its name.
    /// </summary>
    internal class Settings : ISettings, IContextTool
    {

        // Object
        Context context = null;

        /// <summary>
        /// Constructor of the Settings class
        /// </summary>
        /// <param name="context">The Context of the application</param>

        public Settings (Context context)
        {

            this.context = context;

        }

        /// <summary>
        /// Replaces the Context that every later preferences lookup in this class goes through.
        /// </summary>
        public void RefreshContext (Context context)
        {

            this.context = context;

        }



        #region ISettings overrides

        /// <summary>
        /// Removes only this key from the default preferences; the other stored entries are left as
        /// they are.
        /// </summary>
        public override void ClearVariable (string key)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            ISharedPreferencesEditor editor = preferences.Edit ();
            editor.Remove (key);
            editor.Apply ();

            preferences.Dispose ();

        }



        /// <summary>
        /// Clears every key in the default preferences file, not just those written through this
        /// class, because all code using the default preferences shares that file.
        /// </summary>
        public override void ClearSettings ()
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            ISharedPreferencesEditor editor = preferences.Edit ();
            editor.Clear ();
            editor.Apply ();

            preferences.Dispose ();

        }



        #region Setters

        /// <summary>
        /// Note the argument order: value first, then key. This is the reverse of the GetVariable
        /// overloads, which take the key first and the default second.
        /// </summary>
        public override void SetVariable (string value, string key)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            ISharedPreferencesEditor editor = preferences.Edit ();
            editor.PutString (key, value);
            editor.Apply ();

            preferences.Dispose ();

        }



        public override void SetVariable (bool value, string key)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            ISharedPreferencesEditor editor = preferences.Edit ();
            editor.PutBoolean (key, value);
            editor.Apply ();

            preferences.Dispose ();

        }



        public override void SetVariable (int value, string key)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            ISharedPreferencesEditor editor = preferences.Edit ();
            editor.PutInt (key, value);
            editor.Apply ();

            preferences.Dispose ();

        }



        /// <summary>
        /// Longs go through PutLong, so a value such as 5000000000, which does not fit in an int,
        /// is kept whole.
        /// </summary>
        public override void SetVariable (long value, string key)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            ISharedPreferencesEditor editor = preferences.Edit ();
            editor.PutLong (key, value);
            editor.Apply ();

            preferences.Dispose ();

        }



        public override void SetVariable (float value, string key)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            ISharedPreferencesEditor editor = preferences.Edit ();
            editor.PutFloat (key, value);
            editor.Apply ();

            preferences.Dispose ();

        }

        #endregion



        #region Getters

        /// <summary>
        /// Returns the stored string, or defaultValue when the key is absent. The finally block
        /// disposes the preferences after the return value has been computed.
        /// </summary>
        public override string GetVariable (string key, string defaultValue)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            try
            {

                return preferences.GetString (key, defaultValue);

            }
            // This really shouldn't ever happen, but it might happen
            catch (ArgumentException)
            {

                // Only ArgumentException is handled here; any other exception still propagates
                // once the finally block has run.
                return defaultValue;

            }
            finally
            {

                preferences.Dispose ();

            }

        }



        public override bool GetVariable (string key, bool defaultValue)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            try
            {

                // For example, GetVariable("enabled", true) returns true when nothing has been
                // stored under "enabled".
                return preferences.GetBoolean (key, defaultValue);

            }
            // This really shouldn't ever happen, but it might happen
            catch (ArgumentException)
            {

                return defaultValue;

            }
            finally
            {

                preferences.Dispose ();

            }

        }



        public override int GetVariable (string key, int defaultValue)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            try
            {

                return preferences.GetInt (key, defaultValue);

            }
            // This really shouldn't ever happen, but it might happen
            catch (ArgumentException)
            {

                return defaultValue;

            }
            finally
            {

                preferences.Dispose ();

            }

        }



        public override long GetVariable (string key, long defaultValue)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            try
            {

                return preferences.GetLong (key, defaultValue);

            }
            // This really shouldn't happen, but it might
            catch (ArgumentException)
            {

                return defaultValue;

            }
            finally
            {

                preferences.Dispose ();

            }

        }



        public override float GetVariable (string key, float defaultValue)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences (context);

            try
            {

                // A missing key yields the caller's default, so passing 0.5f for an unset key
                // returns 0.5f.
                return preferences.GetFloat (key, defaultValue);

            }
            // This really shouldn't ever happen, but it might happen
            catch (ArgumentException)
            {

                return defaultValue;

            }
            finally
            {

                preferences.Dispose ();

            }

        }

        #endregion

        #endregion

    }

}
