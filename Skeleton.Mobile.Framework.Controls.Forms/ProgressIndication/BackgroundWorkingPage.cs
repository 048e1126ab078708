/*
 * A SkeletonPage that lays a loader (IndeterminateProgressBar and the LoadingText) over its
 * content while its BackgroundViewModel IsBackgroundWorking. While the page is shown the view model
 * is IsActive, and its ClosePage leaves the page (popped from the navigation or modal stack).
 */
using System;
using System.Linq;
using Skeleton.Mobile.Framework.Controls.Forms.Pages;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Xamarin.Forms;

namespace Skeleton.Mobile.Framework.Controls.Forms.ProgressIndication
{
    public class BackgroundWorkingPage : SkeletonPage
    {
        private BackgroundViewModel viewModel;

        public BackgroundWorkingPage()
        {
            // The template wraps whatever Content the page gets: the ContentPresenter shows it,
            // and the loader, added later to the same Grid cell, is drawn on top of it.
            ControlTemplate = new ControlTemplate(CreateLayout);
        }

        private static object CreateLayout()
        {
            var progressBar = new IndeterminateProgressBar { HorizontalOptions = LayoutOptions.Center };
            // IndeterminateProgressBar runs only while enabled, so this binding makes it spin only
            // while work is going on.
            progressBar.SetBinding(IsEnabledProperty, WorkingBinding());
            var text = new Label { HorizontalOptions = LayoutOptions.Center, TextColor = Color.White };
            // The template is built by a static method with no page at hand, so every binding
            // reaches the view model through the templated page's BindingContext.
            text.SetBinding(Label.TextProperty, new Binding("BindingContext." + nameof(BackgroundViewModel.LoadingText), source: RelativeBindingSource.TemplatedParent));
            var loader = new StackLayout
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.5),
                Padding = 20,
                Children = { new StackLayout { VerticalOptions = LayoutOptions.CenterAndExpand, Children = { progressBar, text } } }
            };
            // The whole overlay, half-transparent black, is shown only while the view model
            // reports background work.
            loader.SetBinding(IsVisibleProperty, WorkingBinding());
            return new Grid { Children = { new ContentPresenter(), loader } };
        }

        private static Binding WorkingBinding()
        {
            // FallbackValue and TargetNullValue keep the loader hidden when the BindingContext is
            // not a BackgroundViewModel or is null, where the path cannot be read.
            return new Binding("BindingContext." + nameof(BackgroundViewModel.IsBackgroundWorking), source: RelativeBindingSource.TemplatedParent)
            {
                FallbackValue = false,
                TargetNullValue = false
            };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (viewModel != null)
            {
                // The old view model is unsubscribed first, so its ClosePage can no longer pop
                // this page once another context is set.
                viewModel.CloseRequested -= ViewModel_CloseRequested;
            }
            viewModel = BindingContext as BackgroundViewModel;
            if (viewModel != null)
            {
                // A view model set while the page is already shown takes the page's current state
                // instead of waiting for the next OnAppearing.
                viewModel.IsActive = IsActive;
                viewModel.CloseRequested += ViewModel_CloseRequested;
            }
        }

        protected override void OnAppearing()
        {
            if (viewModel != null)
            {
                viewModel.IsActive = true;
            }
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (viewModel != null)
            {
                viewModel.IsActive = false;
            }
            base.OnDisappearing();
        }

        private async void ViewModel_CloseRequested(object sender, EventArgs e)
        {
            // The modal stack is checked first; the page pops itself only when it is the top page
            // of one stack, so a close request while another page lies above it does nothing.
            if (Navigation.ModalStack.LastOrDefault() == this)
            {
                await Navigation.PopModalAsync();
            }
            else if (Navigation.NavigationStack.LastOrDefault() == this)
            {
                await Navigation.PopAsync();
            }
        }
    }
}
