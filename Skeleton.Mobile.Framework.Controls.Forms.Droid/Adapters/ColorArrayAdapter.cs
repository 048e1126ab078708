/*
 * Extends Android's ArrayAdapter so that each row view returned from GetView has its text tinted
 * with a settable colour, black by default. The constructors only pass their arguments through to
 * the base adapter.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Skeleton.Mobile.Framework.Controls.Forms.Droid.Adapters
{
    class ColorArrayAdapter<T> : ArrayAdapter<T>
    {
        private Color textColor = Color.Black;

        public ColorArrayAdapter(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public ColorArrayAdapter(Context context, int textViewResourceId) : base(context, textViewResourceId)
        {
        }

        public ColorArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, resource, textViewResourceId)
        {
        }

        public ColorArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects)
        {
        }

        public ColorArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects)
        {
        }

        public ColorArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, resource, textViewResourceId, objects)
        {
        }

        public ColorArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, resource, textViewResourceId, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The row layout must produce a TextView, because the result is cast and recoloured.
            // Recycled rows are recoloured as well, so a colour change reaches each row when it is
            // next bound. Dropdown rows come from GetDropDownView, which is not overridden here.
            var textView = base.GetView(position, convertView, parent) as TextView;
            textView.SetTextColor(TextColor);

            return (textView);
        }

        /// <summary>
        /// The colour is only stored here; rows pick it up the next time GetView builds or rebinds
        /// them.
        /// </summary>
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }
    }
}
