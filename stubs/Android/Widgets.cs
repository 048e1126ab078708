// Stand-in for Xamarin.Android's Android.Views, Android.Widget, Android.Text, Android.Webkit and the support ContextCompat/AppCompatSpinner: plain view objects without a screen.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        private int left, top, right, bottom;

        public View(Context context)
        {
            Context = context;
        }

        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }

        public Resources Resources => Context?.Resources ?? Resources.Instance;

        public bool Focusable { get; set; }

        public bool Clickable { get; set; }

        public bool NestedScrollingEnabled { get; set; }

        public Java.Lang.Object Tag { get; set; }

        internal bool WillNotDraw { get; private set; }

        // What the last Invalidate drew (null while the view does not draw).
        public Canvas LastDrawing { get; private set; }

        public void SetWillNotDraw(bool willNotDraw)
        {
            WillNotDraw = willNotDraw;
        }

        // There are no frames here, so a redraw happens at once into a new Canvas.
        public void Invalidate()
        {
            if (WillNotDraw)
                return;
            var canvas = new Canvas();
            Draw(canvas);
            LastDrawing = canvas;
        }

        public virtual void Draw(Canvas canvas)
        {
        }

        public void Layout(int l, int t, int r, int b)
        {
            left = l;
            top = t;
            right = r;
            bottom = b;
        }

        public void GetDrawingRect(Rect outRect)
        {
            // The rectangle always starts at 0,0 here; Android offsets it by the view's scroll
            // position.
            outRect.Left = 0;
            outRect.Top = 0;
            outRect.Right = right - left;
            outRect.Bottom = bottom - top;
        }

        /// <summary>
        /// Always false with no click handling in this stub; Android's PerformClick calls the
        /// view's click listener and returns true when there is one.
        /// </summary>
        public virtual bool PerformClick() => false;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
            SetWillNotDraw(true);
        }

        public ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            SetWillNotDraw(true);
        }
    }

    public sealed class Window : Java.Lang.Object
    {
        internal Window()
        {
        }

        public Color StatusBarColor { get; private set; }

        public void SetStatusBarColor(Color color)
        {
            StatusBarColor = color;
        }
    }
}

namespace Android.Text
{
    public class TextPaint : Paint
    {
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast(context.Resources.GetString(resId));

        /// <summary>
        /// Writes the text to the console and ignores the duration; Android shows it on screen.
        /// </summary>
        public void Show()
        {
            Console.WriteLine("toast: " + text);
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public TextPaint Paint { get; } = new TextPaint();

        public float TextSize
        {
            get { return Paint.TextSize; }
            set { Paint.TextSize = value; }
        }

        /// <summary>
        /// Starts black in this stub; on Android the default text colour comes from the theme.
        /// </summary>
        public int CurrentTextColor { get; private set; } = Color.Black.ToArgb();

        public void SetTextColor(Color color)
        {
            CurrentTextColor = color.ToArgb();
        }
    }

    public interface ISpinnerAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    // Rows are TextViews showing each item's ToString().
    public class ArrayAdapter : Java.Lang.Object, ISpinnerAdapter
    {
        private readonly List<object> items = new List<object>();
        private readonly Context context;

        public ArrayAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected ArrayAdapter(Context context, IEnumerable objects)
        {
            this.context = context;
            if (objects != null)
                foreach (var item in objects)
                    items.Add(item);
        }

        public int Count => items.Count;

        public int DropDownViewResource { get; private set; }

        public void SetDropDownViewResource(int resource)
        {
            DropDownViewResource = resource;
        }

        public Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(items[position]);

        public void Clear()
        {
            items.Clear();
        }

        public void AddAll(ICollection collection)
        {
            foreach (var item in collection)
                items.Add(Java.Lang.Object.Unwrap(item));
        }

        public void Insert(Java.Lang.Object @object, int index)
        {
            items.Insert(index, Java.Lang.Object.Unwrap(@object));
        }

        public void Remove(Java.Lang.Object @object)
        {
            items.Remove(Java.Lang.Object.Unwrap(@object));
        }

        protected void AddItem(object item)
        {
            items.Add(item);
        }

        public virtual View GetView(int position, View convertView, ViewGroup parent)
        {
            var row = convertView as TextView ?? new TextView(context);
            row.Text = items[position]?.ToString();
            return row;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        /// <summary>
        /// Every constructor here ignores its resource ids, so GetView always gives plain
        /// TextViews, while Android inflates the given layout.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId) : base(context, null)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId) : base(context, null)
        {
        }

        /// <summary>
        /// The array is copied, so Add, Insert and Remove work; Android's adapter wraps an array in
        /// a fixed-size list and throws UnsupportedOperationException on them.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, objects)
        {
        }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects) : base(context, objects)
        {
        }

        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList<T> objects) : base(context, objects)
        {
        }

        public void Add(T @object)
        {
            AddItem(@object);
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context)
        {
        }

        public AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }
    }

    // Setting an adapter with items selects position 0; SetSelection of another valid position raises ItemSelected (what a user's pick does).
    public class Spinner : AdapterView
    {
        private ISpinnerAdapter adapter;

        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ISpinnerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
            }
        }

        public string Prompt { get; set; }

        public int SelectedItemPosition { get; private set; } = -1;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            if (adapter != null && position >= 0 && position < adapter.Count)
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position));
        }
    }
}

namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings()
        {
        }

        public bool JavaScriptEnabled { get; set; }
    }

    // Has no script engine: EvaluateJavascript records the script (EvaluatedScripts) and prints it.
    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public List<string> EvaluatedScripts { get; } = new List<string>();

        /// <summary>
        /// resultCallback is never called in this stub; Android passes the script's result to it on
        /// the UI thread.
        /// </summary>
        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            EvaluatedScripts.Add(script);
            Console.WriteLine("javascript: " + script);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);
    }
}

namespace Android.Support.V7.Widget
{
    public class AppCompatSpinner : Android.Widget.Spinner
    {
        public AppCompatSpinner(Context context) : base(context)
        {
        }
    }
}
