/*
 * Copies the entries of a dictionary into an Intent's extras, one extra per key.
 */
using Android.Content;
using System;
using System.Collections.Generic;

namespace Skeleton.Mobile.Framework.Device.Droid.Intents
{
    public static class IntentAssistant
    {
        /// <summary>
        /// Only int, string and bool values are supported. Any other type throws
        /// NotImplementedException partway through, after earlier entries have already been added.
        /// A null value reaches GetType and throws NullReferenceException.
        /// </summary>
        public static void AddDictionaryToIntent(Intent intent, Dictionary<string, object> data)
        {
            foreach (var pair in data)
            {
                if (pair.Value is int)
                {
                    intent.PutExtra(pair.Key, (int)pair.Value);
                }
                else if (pair.Value is string)
                {
                    intent.PutExtra(pair.Key, (string)pair.Value);
                }
                else if (pair.Value is bool)
                {
                    intent.PutExtra(pair.Key, (bool)pair.Value);
                }
                else
                {
                    throw new NotImplementedException($"Type {pair.Value.GetType()} is not implemented");
                }
            }
        }
    }
}
