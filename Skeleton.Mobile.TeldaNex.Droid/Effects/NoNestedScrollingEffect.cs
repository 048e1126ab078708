/*
 * Effect that turns off nested scrolling on an Android ListView, registered under the Skeleton
 * group by its class name.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Graphics.Drawables;
using Xamarin.Forms.Internals;
using Skeleton.Mobile.TeldaNex.Droid.Effects;

[assembly: ResolutionGroupName("Skeleton")]
[assembly: ExportEffect(typeof(NoNestedScrollingEffect), nameof(NoNestedScrollingEffect))]

namespace Skeleton.Mobile.TeldaNex.Droid.Effects
{
    public class NoNestedScrollingEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            if (Control != null)
            {
                var listView = Control as Android.Widget.ListView;

                if (listView != null)
                { 
                    // NestedScrollingEnabled exists only from API 21. On older versions the effect
                    // attaches without changing anything.
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                    {
                        listView.NestedScrollingEnabled = false;
                    }

                    return;
                }
            }

            // This is reached when Control is null or is not a ListView, so attaching the effect
            // to any other element fails.
            throw new ArgumentException(
                $"Effect NoNestedScrollingEffect don't support \"{Control}\" type");
        }

        /// <summary>
        /// Nothing is undone on detach, so nested scrolling stays off.
        /// </summary>
        protected override void OnDetached()
        {
        }
    }
}
