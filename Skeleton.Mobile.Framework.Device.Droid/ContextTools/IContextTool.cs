/*
 * Lets an object that holds an Android Context have that Context replaced with a newer one.
 */
using Android.Content;

namespace Skeleton.Mobile.Framework.Device.Droid.ContextTools
{
    using Android.Content;

    using Tools;

    internal interface IContextTool
    {

        void RefreshContext (Context context);

    }

}
