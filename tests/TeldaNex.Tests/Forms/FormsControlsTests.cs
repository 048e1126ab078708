/*
 * Tests framework Xamarin.Forms controls and view models in the Android environment that
 * TestDevice sets up. LoadingViewModel holds each load open on a TaskCompletionSource, so a test
 * can see the state in the middle of a load. TabPage hands that view model to a loading tab page.
 * The constructor selects the shared device and initialises Forms before any control is built.
 * Until checks a condition every 20 ms for up to 200 rounds, about four seconds, then asserts it,
 * so tests can wait for work that finishes on another continuation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Controls.Forms.Inputs;
using Skeleton.Mobile.Framework.Controls.Forms.Pages.TabPageLoading;
using Skeleton.Mobile.Framework.Controls.Forms.ProgressIndication;
using Skeleton.Mobile.Framework.Controls.Forms.Tools;
using Skeleton.Mobile.Framework.Controls.Forms.ViewModels;
using Skeleton.Mobile.Framework.Error.Log;
using TeldaNex.Tests.Support;
using Xamarin.Forms;
using Xunit;
using CheckBox = Skeleton.Mobile.Framework.Controls.Forms.Inputs.CheckBox;

namespace TeldaNex.Tests.Forms
{
    /// <summary>
    /// F12: the Xamarin.Forms controls and view models of the framework.
    /// </summary>
    public class FormsControlsTests
    {
        /// <summary>
        /// A view model whose load stays pending until Gate completes, so a test can cancel or
        /// inspect it while it runs.
        /// </summary>
        private class LoadingViewModel : CancellationViewModel
        {
            public TaskCompletionSource<bool> Gate = new TaskCompletionSource<bool>();
            public int Loads;

            /// <summary>
            /// CancelToken is captured before the wait, so a Cancel during the wait shows on that
            /// token even after the view model hands out a fresh one. The result is false exactly
            /// when the captured token was cancelled. Loads counts each load that got past the base
            /// call.
            /// </summary>
            protected override async Task<bool> LoadDataInternal()
            {
                await base.LoadDataInternal();
                Loads++;
                var token = CancelToken;
                await Gate.Task;
                return !token.IsCancellationRequested;
            }
        }

        /// <summary>
        /// Supplies two plain tabs, A and B, and the gated view model. OnDataLoaded records that
        /// the page reported the end of loading.
        /// </summary>
        private class TabPage : AbsLoadingTabPage
        {
            public readonly LoadingViewModel ViewModel = new LoadingViewModel();
            public bool Loaded;

            public override void OnDataLoaded() => Loaded = true;
            protected override List<Page> GetPages() => new List<Page> { new ContentPage { Title = "A" }, new ContentPage { Title = "B" } };
            protected override CancellationViewModel CreateLoadingViewModel() => ViewModel;
        }

        /// <summary>
        /// TestDevice.Shared is read first, so Device.Instance is set before Forms.Init or any
        /// control uses it.
        /// </summary>
        public FormsControlsTests()
        {
            _ = TestDevice.Shared;
            Xamarin.Forms.Forms.Init(Android.App.Application.Context, null);
        }

        /// <summary>
        /// The final assert turns a condition that never became true into a failure rather than a
        /// silent pass.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(20);
            }
            Assert.True(condition());
        }

        [Fact]
        public async Task LoadingTabbedPageShowsTheLoaderUntilItsViewModelHasLoaded()
        {
            var page = new TabPage();
            // SendAppearing starts the load. Until Gate is set, the only child is a LoadingPage
            // whose content is a running progress bar.
            page.SendAppearing();

            var loading = Assert.IsType<LoadingPage>(Assert.Single(page.Children));
            await Until(() => page.ViewModel.Loads == 1);
            Assert.True(((IndeterminateProgressBar)loading.Content).IsRunning);

            // Completing Gate lets the load return true. The loader is then replaced by the pages
            // from GetPages, and the first of them is selected.
            page.ViewModel.Gate.SetResult(true);
            await Until(() => page.Loaded);
            Assert.Equal(new[] { "A", "B" }, page.Children.Select(c => c.Title));
            Assert.Same(page.Children[0], page.SelectedItem);

            // Stopping an animation that was never started keeps the tabs.
            page.StopLoadingAnimation();
            Assert.Equal(new[] { "A", "B" }, page.Children.Select(c => c.Title));
        }

        /// <summary>
        /// Removes two adjacent items with one Remove event that carries both items, a change that
        /// ObservableCollection's own single-item removals never raise.
        /// </summary>
        private class Source : System.Collections.ObjectModel.ObservableCollection<Skeleton.Mobile.Framework.Data.Models.IDItem<int>>
        {
            public void RemoveTwo(int index)
            {
                // Both items are captured before removal, and removing at the same index twice
                // takes index and index + 1. Writing to Items directly raises no per-item events,
                // so only the one event below is raised. Example: from a, b, c, d, RemoveTwo(1)
                // removes b and c and leaves a, d.
                var removed = new System.Collections.Generic.List<object> { this[index], this[index + 1] };
                Items.RemoveAt(index);
                Items.RemoveAt(index);
                OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Remove, removed, index));
            }
        }

        [Fact]
        public void MultiselectPickerShowsBoundNamesAndFollowsItsSource()
        {
            var source = new Source();
            foreach (var name in new[] { "a", "b", "c", "d" })
            {
                source.Add(new Skeleton.Mobile.Framework.Data.Models.IDItem<int>(0, name));
            }
            // ItemDisplayBinding turns each item into the text shown. DisplayName resolves to the
            // name given to the IDItem constructor.
            var picker = new SkeletonMultiselectPicker { ItemDisplayBinding = new Binding("DisplayName"), ItemsSource = source };
            Assert.Equal(new[] { "a", "b", "c", "d" }, picker.Items);

            source.RemoveTwo(1);
            Assert.Equal(new[] { "a", "d" }, picker.Items);
        }

        [Fact]
        public void ValidatorRunsItsCommandWithTheNewValidity()
        {
            bool? seen = null;
            // The command's CanExecute always returns true, so the change of IsValid is the only
            // thing that decides whether the command runs.
            var validator = new Skeleton.Mobile.Framework.Controls.Forms.Behaviors.Validator<Entry> { ValidityChanged = new Command<bool>(v => seen = v, v => true) };
            validator.IsValid = true;
            Assert.True(seen);
        }

        [Fact]
        public async Task CanceledLoadGetsAFreshTokenAndRunsAgainOnReturn()
        {
            var viewModel = new LoadingViewModel();
            // LoadData is started without awaiting it. The load is parked on Gate, so Cancel
            // arrives while it is still running.
            var load = viewModel.LoadData();
            var first = viewModel.CancelToken;

            // Cancel marks the token that the running load captured. After the load ends,
            // CancelToken is a fresh token that is not cancelled.
            viewModel.Cancel();
            viewModel.Gate.SetResult(true);
            await load;
            Assert.True(first.IsCancellationRequested);
            Assert.False(viewModel.CancelToken.IsCancellationRequested);

            // The first call reruns the cancelled load, which finishes at once because Gate is
            // already complete. The second call finds nothing cancelled and does not load, so
            // there are two loads in all.
            await viewModel.CheckAndRefreshCanceledOperations();
            await viewModel.CheckAndRefreshCanceledOperations();
            Assert.Equal(2, viewModel.Loads);
        }

        [Fact]
        public async Task SafetyCommandRunsOnceAtATime()
        {
            var gate = new TaskCompletionSource<bool>();
            int runs = 0;
            var command = new SafetyCommand(async o => { runs++; await gate.Task; });

            // While the first run is parked on gate, the command reports that it cannot execute,
            // and the second Execute must not start another run, so runs stays at 1.
            command.Execute(null);
            Assert.False(command.CanExecute(null));
            command.Execute(null);
            gate.SetResult(true);
            await Until(() => command.CanExecute(null));
            Assert.Equal(1, runs);
        }

        [Fact]
        public void CheckBoxTextTapTogglesTheBoundValueAndImageCircleClipsToItsSize()
        {
            // A tap on the label toggles IsChecked. The binding carries the new value back to
            // ErrorLogToggle.Log, and the inner Xamarin.Forms CheckBox shows the same state.
            var source = new ErrorLogToggle();
            var checkBox = new CheckBox { BindingContext = source };
            checkBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ErrorLogToggle.Log));
            var label = ((StackLayout)checkBox.Content).Children.OfType<Label>().Single();

            ((TapGestureRecognizer)label.GestureRecognizers[0]).SendTapped(label);
            Assert.True(source.Log);
            Assert.True(((StackLayout)checkBox.Content).Children.OfType<Xamarin.Forms.CheckBox>().Single().IsChecked);

            // Laid out at 70 by 50, the clip is an ellipse centred at (35, 25) with radii 35 and
            // 25, which is half the width and half the height.
            var image = new ImageCircle();
            image.Layout(new Rectangle(0, 0, 70, 50));
            var clip = Assert.IsType<Xamarin.Forms.Shapes.EllipseGeometry>(image.Clip);
            Assert.Equal((35d, 25d, 35d, 25d), (clip.Center.X, clip.Center.Y, clip.RadiusX, clip.RadiusY));
        }

        /// <summary>
        /// A plain binding source that raises no change events, so the test checks only the value
        /// written back to it.
        /// </summary>
        public class ErrorLogToggle
        {
            public bool Log { get; set; }
        }
    }
}
