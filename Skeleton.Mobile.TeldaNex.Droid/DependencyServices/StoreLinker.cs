/*
 * Opens this app's page in the Play Store app, building the page address from the package name.
 */
using System;
using Xamarin.Forms;
using Android.Content;
using Skeleton.Mobile.TeldaNex.DependencyServices;
[assembly: Dependency(typeof(Skeleton.Mobile.TeldaNex.Droid.DependencyServices.StoreLinker))]

namespace Skeleton.Mobile.TeldaNex.Droid.DependencyServices
{
    public class StoreLinker : IStoreLinker
    {
        public void OpenStoreOnThis()
        {
            var market_intent = new Intent(Intent.ActionView);
            // NewTask is needed because the activity is started from the application context
            // rather than from an activity.
            market_intent.AddFlags(ActivityFlags.NewTask);
            market_intent.SetData(Android.Net.Uri.Parse($"https://play.google.com/store/apps/details?id={Android.App.Application.Context.PackageName}"));
            market_intent.SetPackage("com.android.vending");
            Android.App.Application.Context.StartActivity(market_intent);
        }
    }
}
