// Stand-in for Xamarin.Forms.Platform.Android's renderer side: ExportRenderer, element-changed args, minimal view/box/web-view renderers (no layout or drawing pipeline), PlatformEffect and Color.ToAndroid.
using System;
using System.ComponentModel;
using Xamarin.Forms;
using AContext = Android.Content.Context;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    // SetElement raises OnElementChanged, then forwards the element's PropertyChanged to
    // OnElementPropertyChanged and attaches the element's effects (container = this renderer).
    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IEffectControlProvider where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        public void SetElement(TElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
                ((IElementController)oldElement).EffectControlProvider = null;
            }
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
            if (element != null)
            {
                element.PropertyChanged += OnElementPropertyChanged;
                ((IElementController)element).EffectControlProvider = this;
            }
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(EffectControl);
            }
        }

        internal virtual AView EffectControl => this;

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                ((IElementController)Element).EffectControlProvider = null;
            }
            base.Dispose(disposing);
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        internal override AView EffectControl => Control;

        protected virtual TNativeView CreateNativeControl() => default(TNativeView);

        /// <summary>
        /// This stub only stores the control; Forms' SetNativeControl also adds it to this view
        /// group as a child.
        /// </summary>
        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Control?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class BoxRenderer : VisualElementRenderer<BoxView>
    {
        public BoxRenderer(AContext context) : base(context)
        {
        }
    }

    // Like Forms' renderer, the native web view starts with JavaScript on.
    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(AContext context) : base(context)
        {
        }

        protected override global::Android.Webkit.WebView CreateNativeControl()
        {
            var webView = new global::Android.Webkit.WebView(Context);
            webView.Settings.JavaScriptEnabled = true;
            return webView;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
                SetNativeControl(CreateNativeControl());
        }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView>
    {
    }

    public static class ColorExtensions
    {
        // Color.Default has no value of its own; it becomes black, Android's default text colour.
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault)
                return global::Android.Graphics.Color.Black;
            // Channels are rounded here, so 0.5 gives 128, where Forms' ToAndroid casts 255 ×
            // channel to a byte and gives 127.
            int Byte(double c) => (int)Math.Round(c * 255);
            return new global::Android.Graphics.Color(Byte(self.A) << 24 | Byte(self.R) << 16 | Byte(self.G) << 8 | Byte(self.B));
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class ViewRenderer<TView, TNativeView> : Xamarin.Forms.Platform.Android.ViewRenderer<TView, TNativeView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
        }
    }
}
