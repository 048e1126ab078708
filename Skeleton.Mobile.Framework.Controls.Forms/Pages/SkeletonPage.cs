/*
 * Base content page that turns the platform's size-allocation callbacks into higher-level hooks:
 * OnViewLoad for the first layout, OnOrientationChanged and, on Android and UWP, OnKeyboardShown
 * and OnKeyboardHidden. OnSizeAllocated sends each allocation to one handler chosen by runtime
 * platform. Each handler compares the new size with the stored PageWidth and PageHeight, which
 * start at 0, so the first allocation that changes them counts as the initial load. Orientation
 * comes from the device display dimensions, not from the page size. On appearing, the page sets
 * IsActive, runs OnFirstAppearing once, and, while it is shown, passes the view model's
 * ErrorDialogClosed event to the page's IErrorDialogListener implementation.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Error.Log;
using Skeleton.Mobile.Framework.Controls.Assistant;
using Skeleton.Mobile.Framework.Device;

namespace Skeleton.Mobile.Framework.Controls.Forms.Pages
{
    public class SkeletonPage : ContentPage
    {
        private bool? lastOrientationPortrait;
        private uint numberOfOnSizeAllocatedCalls;

        /// <summary>
        /// Cleared on the first OnAppearing so OnFirstAppearing runs only once;
        /// ResetSkeletonPageState can set it back to true.
        /// </summary>
        private bool firstAppearing = true;

        /// <summary>
        /// True between OnAppearing and OnDisappearing; the UWP size handler ignores allocations
        /// while it is false.
        /// </summary>
        public bool IsActive { get; set; }
        /// <summary>
        /// Last size recorded by the platform size handlers; both stay 0 until the first
        /// allocation, and that zero is what selects the initial-load branch.
        /// </summary>
        protected double PageWidth { get; private set; }
        protected double PageHeight { get; private set; }
        protected double PageWidthOnOrientationChanged { get; private set; }
        protected double PageHeightOnOrientationChanged { get; private set; }
        protected bool OrientationPortraitOnOrientationChanged { get; private set; }
        /// <summary>
        /// Height last passed to SetKeyboardStateVisible; it is kept after the keyboard hides, and
        /// the UWP handler passes it back through OnKeyboardHidden.
        /// </summary>
        protected double KeyboardHeight { get; private set; }
        protected bool IsKeyboardVisible { get; private set; }
        protected bool? OrientationPortrait { get; private set; }
        protected OrientationMode Orientation { get; private set; }

        public SkeletonPage()
        {
            IsKeyboardVisible = false;
        }

        /// <summary>
        /// Hook for loading page data, called through OnFirstAppearing on platforms other than iOS;
        /// the default returns an already completed task.
        /// </summary>
        public virtual Task OnPageLoaded()
        {
            return Task.FromResult<object>(null);
        }

        /// <summary>
        /// Puts the appearing and size-tracking fields back to the given values; with the defaults
        /// the next OnAppearing runs OnFirstAppearing again.
        /// </summary>
        protected virtual void ResetSkeletonPageState(bool firstAppearing = true, uint numberOfOnSizeAllocatedCalls = 0, bool? lastOrientationPortrait = null)
        {
             this.lastOrientationPortrait = lastOrientationPortrait;
             this.firstAppearing = firstAppearing;
             this.numberOfOnSizeAllocatedCalls = numberOfOnSizeAllocatedCalls;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            IsActive = true;

            // OnAppearing is async void, so the caller resumes at the first await, and
            // OnFirstAppearing and the error-dialog subscription below may finish after the page
            // has already appeared.
            if (firstAppearing)
            {
                firstAppearing = false;
                await OnFirstAppearing();
            }

            // The handler is attached on every appearing and detached in OnDisappearing, so it is
            // connected only while the page is visible and is not added twice across repeated
            // appearances.
            if (BindingContext is ErrorDialogListenerViewModel viewModel)
            {
                if (this is IErrorDialogListener)
                {
                    viewModel.ErrorDialogClosed += OnErrorDialogClosedEventHandler;
                }
                else
                {
                    // A view model of this type on a page that does not implement
                    // IErrorDialogListener is rejected with an exception rather than ignored.
                    throw new MissingMemberException("Pokud ViewModel dědí od ErrorDialogListenerViewModel, tak stránka musí implementovat IErrorDialogListener.");
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            IsActive = false;

            // The interface check is repeated so this removes only a handler that OnAppearing
            // could have added.
            if (BindingContext is ErrorDialogListenerViewModel viewModel && this is IErrorDialogListener)
            {
                viewModel.ErrorDialogClosed -= OnErrorDialogClosedEventHandler;
            }
        }

        private void OnErrorDialogClosedEventHandler(object sender, EventArgs e)
        {
            if (this is IErrorDialogListener errorListenner)
            {
                errorListenner.OnErrorDialogClosed();
            }
        }

        /// <summary>
        /// Called once from the first OnAppearing; it forwards to OnPageLoaded except on iOS, where
        /// the default does nothing.
        /// </summary>
        [Obsolete("Lepší použít metodu OnPageLoaded(), která je ošetřena pro jednotlivé platformy.")]
        protected virtual async Task OnFirstAppearing()
        {
            if (Xamarin.Forms.Device.OS != TargetPlatform.iOS)
            {
                await OnPageLoaded();
            }
        }

        protected virtual async void OnOrientationChanged(double width, double height, OrientationMode orientation)
        {
            // These values are set only here, so an override that does not call the base method
            // leaves them at their previous values.
            PageHeightOnOrientationChanged = height;
            PageWidthOnOrientationChanged = width;
            OrientationPortraitOnOrientationChanged = orientation == OrientationMode.Portraint;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // After the base layout, the allocation goes to one platform handler chosen by
            // RuntimePlatform; on any other platform the size fields are never updated.
            base.OnSizeAllocated(width, height);

            //Operační systém v některých situacích volá metodu anebo událost OnSizeAllocated i v jiných případech, než pouze jako reakce na
            //změnu rozměrů okna. S tímto je však třeba počítat, protože výskyt a počet těchto volání je u jednotlivých operačních systémů 
            //zcela odlišný.
            //            
            //Proto není dobré na metodu / událost OnSizeAllocated připojovat převážnou většinu zpracovatelské logiky, aplikace.
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                OnSizeAllocatedAndroid(width, height);
            }
            else if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
            {
                OnSizeAllocatediOS(width, height);
            }
            else if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.UWP)
            {
                OnSizeAllocatedWindows(width, height);
            }
        }

        private void OnSizeAllocatedAndroid(double width, double height)
        {
            // Android looks only at height changes; an allocation that changes only the width
            // skips this block and leaves the stored size untouched.
            if (height != PageHeight)
            {
                if (PageHeight != height || PageWidth != width)
                {
                    // A zero stored size means no allocation has been recorded yet, so the else
                    // branch treats this one as the initial load.
                    if (PageHeight != 0 && PageWidth != 0)
                    {
                        // is keyboard open
                        if (width == PageWidth && CheckKeyboardHeighTolerance(height))
                        {
                            // Positive when the page shrank. Example: stored height 700 and new
                            // height 400 at the same width give 300 and OnKeyboardShown(300);
                            // going back from 400 to 700 gives -300 and OnKeyboardHidden(300).
                            double heightDifference = PageHeight - height;

                            // výška obrazovky se zmenšila = zobrazení klávesnice
                            if (PageHeight > height)
                            {
                                // The stored size is updated before the hook runs, so
                                // OnKeyboardShown sees the reduced PageHeight.
                                PageHeight = height;
                                PageWidth = width;
                                OnKeyboardShown(heightDifference);
                            }
                            // výška obrazovky se zvětšila = schování klávesnice
                            else
                            {
                                PageHeight = height;
                                PageWidth = width;
                                OnKeyboardHidden(-heightDifference);
                            }
                        }
                        else if (width != PageWidth)
                        {
                            // The orientation is read from the display before the comparison, and
                            // the stored size changes even when the orientation stays the same.
                            OrientationMode newOrientation = GetCurrentOrientation();

                            PageHeight = height;
                            PageWidth = width;

                            // Pokud se orientace změnila
                            //(Pokud dojde k otevření Toast-u může dojít i k OnSizeAllocated, ale orientace se nemění)
                            if (newOrientation != Orientation)
                            {
                                Orientation = newOrientation;
                                OnOrientationChanged(width, height, Orientation);
                            }
                        }
                    }
                    else
                    {
                        Orientation = GetCurrentOrientation();

                        PageHeight = height;
                        PageWidth = width;

                        OnViewLoad(width, height, Orientation);
                    }
                }
                // Reached for every height change, so the stored size follows the latest
                // allocation even when no hook ran.
                PageHeight = height;
                PageWidth = width;
            }
        }

        private void OnSizeAllocatediOS(double width, double height)
        {
            if (PageHeight != height || PageWidth != width)
            {
                if (PageHeight != 0 && PageWidth != 0)
                {
                    // On iOS every width change after the first layout raises OnOrientationChanged
                    // without comparing it with the previous Orientation; a height-only change
                    // raises no hook and only updates the stored size below.
                    if (width != PageWidth)
                    {
                        Orientation = GetCurrentOrientation();

                        PageHeight = height;
                        PageWidth = width;

                        OnOrientationChanged(width, height, Orientation);
                    }
                }
                else
                {
                    Orientation = GetCurrentOrientation();

                    PageHeight = height;
                    PageWidth = width;

                    OnViewLoad(width, height, Orientation);
                }
            }
            PageHeight = height;
            PageWidth = width;
        }

        private void OnSizeAllocatedWindows(double width, double height)
        {
            // UWP allocations are ignored while the page is not active, so sizes reported for a
            // hidden page never reach the stored size.
            if (IsActive)
            {
                if (PageHeight != height || PageWidth != width)
                {
                    if (PageHeight != 0 && PageWidth != 0)
                    {
                        //V případě že rodičovské okno obsahuje pouze tuto stránku, pak pokud je odkrytá klávesnice, tak 
                        //width == 0 a height == Delta((Výška Monitoru / Rozlišení) - visibleKeyboardHeight)
                        if (width == 0)
                        {
                            //Delta je záporný při zobrazení klávesnice
                            if (height < 0)
                            {
                                // The negative delta becomes a positive height. Example: stored
                                // height 800 and reported height -300 give OnKeyboardShown(300),
                                // which lays the page out 500 high.
                                OnKeyboardShown(-height);
                            }
                            //Delta je nulová při schování klávesnice
                            else if (height == 0)
                            {
                                // Hiding reports no height, so the last stored KeyboardHeight is
                                // passed on.
                                OnKeyboardHidden(KeyboardHeight);
                            }
                            // Returning here keeps PageWidth and PageHeight at the real page size,
                            // which the keyboard hooks use for their Layout rectangles; a zero
                            // width with a positive height also ends here without any hook.
                            return;
                        }
                        else
                        {
                            // Any other change of an already recorded size, including a
                            // height-only one, is reported as an orientation change.
                            Orientation = GetCurrentOrientation();

                            PageHeight = height;
                            PageWidth = width;

                            OnOrientationChanged(width, height, Orientation);
                        }
                    }
                    else
                    {
                        Orientation = GetCurrentOrientation();

                        PageHeight = height;
                        PageWidth = width;

                        OnViewLoad(width, height, Orientation);
                    }
                }
                PageHeight = height;
                PageWidth = width;
            }
        }

        private OrientationMode GetCurrentOrientation()
        {
            int displayWidth = Skeleton.Mobile.Framework.Device.Device.Instance.DisplayWidth;
            int displayHeight = Skeleton.Mobile.Framework.Device.Device.Instance.DisplayHeight;

            // Uses the device display dimensions, not the page size; equal width and height count
            // as Landscape.
            if (displayWidth >= displayHeight)
            {
                return OrientationMode.Landscape;
            }
            return OrientationMode.Portraint;
        }

        /// <summary>
        /// Called when a size arrives while the stored width or height is still 0, normally the
        /// first layout, with the orientation just read from the display.
        /// </summary>
        protected virtual void OnViewLoad(double width, double height, OrientationMode orientation)
        {
        }

        public virtual void OnKeyboardShown(double keyboardHeight)
        {
            SetKeyboardStateVisible(keyboardHeight);

            // On UWP the page is laid out again at its stored height minus the keyboard; on other
            // platforms only the keyboard state is recorded.
            if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
            {
                Layout(new Rectangle(0, 0, PageWidth, PageHeight - keyboardHeight));
            }
        }

        public virtual void OnKeyboardHidden(double lastkeyboardHeight)
        {
            SetKeyboardStateHidden();

            if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
            {
                // Restores the full stored size on UWP, which still holds the pre-keyboard size
                // because the UWP handler returns before updating it.
                Layout(new Rectangle(0, 0, PageWidth, PageHeight));
            }
        }

        protected void SetKeyboardStateVisible(double keyboardHeight)
        {
            KeyboardHeight = keyboardHeight;
            IsKeyboardVisible = true;
        }

        private void SetKeyboardStateHidden()
        {
            IsKeyboardVisible = false;
        }

        /// <summary>
        /// True when the height moved by more than 60 units; a smaller same-width change, such as
        /// 700 to 680, raises no keyboard hook and only updates the stored size at the end of the
        /// Android handler.
        /// </summary>
        private bool CheckKeyboardHeighTolerance(double height)
        {
            return Math.Abs(height - PageHeight) > 60;
        }
    }
}
