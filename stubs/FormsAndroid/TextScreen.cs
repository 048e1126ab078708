// Stand-in for Xamarin.Forms.Platform.Android's renderers and the phone's touch screen: shows the current page as numbered text and performs typed commands on it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using AApplication = Android.App.Application;

namespace Xamarin.Forms.Platform.Android
{
    // Render() gives the top page as text (title, then every visible element numbered; an open dialog
    // instead of the page) and sends Appearing/Disappearing as pages become current or leave, as the
    // renderers do.
    // Execute(line) runs one command (see Help), waits until the app is idle and returns the new screen.
    public sealed class TextScreen : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public const string Help = "commands: tap N | type N text | pick N index | refresh N | menu | back | push key=value... | open-notification N | quit";

        private readonly object sync = new object();
        private readonly List<Page> shown = new List<Page>();
        private readonly HashSet<object> hooked = new HashSet<object>();
        private readonly HashSet<Cell> appearedCells = new HashSet<Cell>();
        private static readonly ConditionalWeakTable<ImageSource, Task<string>> images = new ConditionalWeakTable<ImageSource, Task<string>>();
        private List<object> targets = new List<object>();
        private bool syncing, dirty, closed, busy;
        private int requests;
        private string printed;

        private TextScreen()
        {
            // Requests in flight keep the app busy (HttpClient reports them to this listener).
            DiagnosticListener.AllListeners.Subscribe(this);
            FormsAppCompatActivity.ApplicationLoaded += (s, app) =>
            {
                closed = false;
                Print(Render());
            };
        }

        public static TextScreen Current { get; } = new TextScreen();

        // Reads commands from standard input after a "> " prompt (echoing them when piped) until it ends
        // or "quit", printing the screen whenever it changed.
        public void Run()
        {
            Print(WaitIdle());
            string line;
            while (true)
            {
                lock (Console.Out)
                    Console.Write("> ");
                if ((line = Console.ReadLine()) == null || line.Trim() == "quit")
                    break;
                if (Console.IsInputRedirected)
                    Console.WriteLine(line);
                try
                {
                    Print(Execute(line));
                }
                catch (CommandException e)
                {
                    // Anything else the app throws is unhandled, as on the phone: the app crashes.
                    Console.WriteLine("? " + e.Message);
                }
            }
            Console.WriteLine();
        }

        public string Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return WaitIdle();
            Render();
            var target = parts.Length > 1 && int.TryParse(parts[1], out var n) && n > 0 && n <= targets.Count ? targets[n - 1] : null;
            var rest = parts.Length > 2 ? parts[2] : "";
            switch (parts[0])
            {
                case "tap":
                    Tap(target ?? throw new CommandException("no element " + line));
                    break;
                case "type":
                    Type(target, rest);
                    break;
                case "pick" when target is Picker picker && int.TryParse(rest, out var index) && index >= -1 && index < picker.Items.Count:
                    ((IElementController)picker).SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                    break;
                case "refresh" when (target as ListView ?? (target as Row)?.List) is ListView list && list.IsPullToRefreshEnabled:
                    ((IListViewController)list).SendRefreshing();
                    break;
                case "menu" when Flyout() is FlyoutPage flyout && Dialog == null:
                    flyout.IsPresented = !flyout.IsPresented;
                    break;
                case "back":
                    Back();
                    break;
                case "push":
                    var data = Regex.Matches(line, "(\\S+?)=(\"([^\"]*)\"|\\S*)").Cast<Match>()
                        .ToDictionary(m => m.Groups[1].Value, m => m.Groups[3].Success ? m.Groups[3].Value : m.Groups[2].Value);
                    Firebase.Messaging.FirebaseMessagingService.Deliver(new Firebase.Messaging.RemoteMessage(data, null, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()));
                    break;
                case "open-notification" when int.TryParse(parts.ElementAtOrDefault(1), out var k) && k > 0 && k <= Notifications().Length:
                    var posted = Notifications()[k - 1];
                    if (posted.Notification.AutoCancel)
                        Manager.Cancel(posted.Tag, posted.Id);
                    posted.Notification.ContentIntent?.Send();
                    break;
                default:
                    throw new CommandException((Dialog != null ? "a dialog is open; " : "") + "cannot do \"" + line.Trim() + "\"; " + Help);
            }
            return WaitIdle();
        }

        // The screen once the app has started and it stopped changing for 500 ms with no loader shown and no
        // request in flight (at most 15 s).
        public string WaitIdle()
        {
            var watch = Stopwatch.StartNew();
            var last = Render();
            long since = 0;
            while (watch.ElapsedMilliseconds < 15000)
            {
                Thread.Sleep(50);
                var now = Render();
                var starting = !closed && FormsAppCompatActivity.CurrentApplication == null;
                if (now != last || starting || busy || Volatile.Read(ref requests) > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    last = now;
                    since = watch.ElapsedMilliseconds;
                }
                else if (watch.ElapsedMilliseconds - since >= 500)
                    break;
            }
            return last;
        }

        public string Render()
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return RenderOnce();
                }
                catch (Exception e) when (attempt < 3 && (e is InvalidOperationException || e is ArgumentOutOfRangeException))
                {
                    // The app changed a collection while it was being read.
                    Thread.Sleep(20);
                }
            }
        }

        private string RenderOnce()
        {
            var sheet = new Sheet();
            lock (sync)
            {
                Sync();
                var app = FormsAppCompatActivity.CurrentApplication;
                var page = closed || app?.MainPage == null ? null : Leaf(Top(app));
                var dialog = Dialog;
                if (page == null)
                    sheet.Line(closed ? "(home screen: the app is closed)" : "(splash)");
                else
                    sheet.Line("== " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title) + " ==");
                var posted = Notifications();
                for (int i = 0; i < posted.Length; i++)
                    sheet.Line("notification " + (i + 1) + ": " + posted[i].Notification.Title + " - " + posted[i].Notification.Text);
                if (dialog != null)
                {
                    sheet.Line("-- dialog: " + dialog.Title + " --");
                    if (!string.IsNullOrEmpty(dialog.Message))
                        sheet.Line(dialog.Message);
                    for (int i = 0; dialog.Items != null && i < dialog.Items.Length; i++)
                        sheet.Line("item: " + (dialog.CheckedItems == null ? "" : dialog.CheckedItems[i] ? "[x] " : "[ ] ") + dialog.Items[i], new DialogChoice(dialog, i, null));
                    foreach (var button in dialog.ButtonTexts)
                        sheet.Line("button: " + button, new DialogChoice(dialog, -1, button));
                }
                else if (page != null)
                {
                    for (Element e = page; e != null; e = e.Parent)
                        foreach (var item in (e as Page)?.ToolbarItems ?? Enumerable.Empty<ToolbarItem>())
                            sheet.Line("toolbar: " + item.Text + (item.IsEnabled ? "" : " (disabled)"), item);
                    if (page.IsBusy)
                        sheet.Line("(busy)", busy: true);
                    foreach (var view in ((IPageController)page).InternalChildren.OfType<View>().ToList())
                        View(view, sheet);
                }
                targets = sheet.Targets;
                busy = sheet.Busy;
            }
            foreach (var cell in sheet.Appearing)
                cell.Key.SendCellAppearing(cell.Value);
            return sheet.Text.ToString().Replace(AApplication.DeviceDirectory, "<device>");
        }

        private void View(View view, Sheet sheet)
        {
            if (view == null || !view.IsVisible)
                return;
            var tap = Tappable(view) != null ? " (tap)" : "";
            switch (view)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(Text(label)))
                        sheet.Line("label" + tap + ": " + Text(label), label);
                    return;
                case Button button:
                    sheet.Line("button: " + button.Text + (button.IsEnabled ? "" : " (disabled)"), button);
                    return;
                case Entry entry:
                    sheet.Line("entry \"" + entry.Placeholder + "\": " + (entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text), entry);
                    return;
                case Editor editor:
                    sheet.Line("editor \"" + editor.Placeholder + "\": " + editor.Text, editor);
                    return;
                case SearchBar search:
                    sheet.Line("search \"" + search.Placeholder + "\": " + search.Text, search);
                    return;
                case Picker picker:
                    sheet.Line("picker \"" + picker.Title + "\": " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "")
                        + " (" + string.Join(" | ", picker.Items.Select((x, i) => i + " " + x)) + ")", picker);
                    return;
                case Switch toggle:
                    sheet.Line("switch: " + (toggle.IsToggled ? "on" : "off"), toggle);
                    return;
                case CheckBox box:
                    sheet.Line("checkbox: " + (box.IsChecked ? "[x]" : "[ ]"), box);
                    return;
                case Image image:
                    if (image.Source != null)
                        sheet.Line("image" + tap + ": " + Source(image.Source), image);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        sheet.Line("(loading)", busy: true);
                    return;
                case WebView web:
                    Web(web, sheet);
                    return;
                case ListView list:
                    if (list.HeaderElement is View header)
                        View(header, sheet);
                    if (list.IsPullToRefreshEnabled)
                        sheet.Line("list (" + (list.IsRefreshing ? "refreshing" : "pull to refresh") + ")", list, list.IsRefreshing);
                    var cells = list.TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext);
                        sheet.Line("item" + (selected ? " (selected)" : "") + ": " + string.Join(" | ", CellTexts(cell)), new Row(list, i, cell));
                        // Every item of the list is rendered, and a cell raises Appearing only the
                        // first time, since appearedCells is never cleared; on a phone
                        // ItemAppearing comes again whenever a row scrolls back into view.
                        if (appearedCells.Add(cell))
                            sheet.Appearing.Add(new KeyValuePair<ListView, Cell>(list, cell));
                    }
                    if (list.FooterElement is View footer)
                        View(footer, sheet);
                    return;
            }
            var children = ((IElementController)view).LogicalChildren.OfType<View>();
            if (view is Grid)
                children = children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
            foreach (var child in children.ToList())
                View(child, sheet);
        }

        private static IEnumerable<string> CellTexts(Cell cell)
        {
            switch (cell)
            {
                case TextCell text:
                    return new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrEmpty(t));
                case ViewCell viewCell:
                    var texts = new List<string>();
                    void Collect(Element e)
                    {
                        if (e is VisualElement v && !v.IsVisible)
                            return;
                        if (e is Label label && !string.IsNullOrEmpty(Text(label)))
                            texts.Add(Text(label));
                        else if (e is Button button)
                            texts.Add("[" + button.Text + "]");
                        else if (e is Image image && image.Source != null)
                            texts.Add("image: " + Source(image.Source));
                        foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                            Collect(child);
                    }
                    Collect(viewCell.View);
                    return texts;
                default:
                    return new[] { cell.GetType().Name };
            }
        }

        private static string Text(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(span => span.Text)) : label.Text;

        private static string Source(ImageSource source)
        {
            switch (source)
            {
                case FileImageSource file:
                    return file.File;
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case StreamImageSource stream:
                    var loading = images.GetValue(stream, key => Load((StreamImageSource)key));
                    return loading.IsCompleted ? loading.Result : "(loading)";
                default:
                    return "(" + source.GetType().Name + ")";
            }
        }

        // What the image view shows of a stream: a PNG's size, else the byte count.
        private static async Task<string> Load(StreamImageSource source)
        {
            try
            {
                using (var stream = await source.Stream(CancellationToken.None))
                using (var bytes = new MemoryStream())
                {
                    await stream.CopyToAsync(bytes);
                    var b = bytes.ToArray();
                    return b.Length > 24 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G'
                        ? "png " + (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19]) + "x" + (b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23])
                        : b.Length + " bytes";
                }
            }
            catch (Exception e)
            {
                return "(" + e.GetType().Name + ")";
            }
        }

        // HTML as plain text, links as numbered lines; a file:// page is read from its file, another URL shown as it is.
        private static void Web(WebView web, Sheet sheet)
        {
            string html = null, baseUrl = null;
            if (web.Source is HtmlWebViewSource source)
            {
                html = source.Html;
                baseUrl = source.BaseUrl;
            }
            else if (web.Source is UrlWebViewSource url && url.Url != null)
            {
                if (Uri.TryCreate(url.Url, UriKind.Absolute, out var uri) && uri.IsFile && File.Exists(uri.LocalPath))
                {
                    html = File.ReadAllText(uri.LocalPath);
                    baseUrl = url.Url;
                }
                sheet.Line("web: " + url.Url);
            }
            if (html == null)
                return;
            html = Regex.Replace(html, "<!--.*?-->|<[!?][^>]*>|<(head|script|style)\\b.*?</\\1\\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            var text = new StringBuilder();
            string link = null;
            void Flush()
            {
                var t = Regex.Replace(text.ToString(), "\\s+", " ").Trim();
                text.Clear();
                if (t.Length > 0)
                    sheet.Line("  " + t);
            }
            foreach (Match m in Regex.Matches(html, "<(/?)(\\w+)([^>]*)>|[^<]+"))
            {
                var tag = m.Groups[2].Value.ToLowerInvariant();
                string Attribute(string name)
                {
                    var a = Regex.Match(m.Groups[3].Value, "\\b" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
                    return a.Success ? WebUtility.HtmlDecode(a.Groups[2].Success ? a.Groups[2].Value : a.Groups[3].Success ? a.Groups[3].Value : a.Groups[4].Value) : null;
                }
                if (!m.Groups[2].Success)
                    text.Append(WebUtility.HtmlDecode(m.Value));
                else if (tag == "a" && m.Groups[1].Value == "" && Attribute("href") is string href)
                {
                    // Relative links resolve against the base URL, as the web view does.
                    var url = baseUrl != null && !Uri.TryCreate(href, UriKind.Absolute, out _) && Uri.TryCreate(new Uri(baseUrl), href, out var full) ? full.AbsoluteUri : href;
                    text.Append(' ').Append(sheet.Mark(new Link(web, url)));
                    link = url;
                }
                else if (tag == "a" && link != null)
                {
                    text.Append(" <").Append(link).Append("> ");
                    link = null;
                }
                else if (tag == "img")
                    text.Append(" (image ").Append(Attribute("alt") ?? Attribute("src")).Append(") ");
                else if (Regex.IsMatch(tag, "^(p|div|br|h\\d|li|tr|ul|ol|table|section|article|header|footer|nav|hr|title|body)$"))
                    Flush();
            }
            Flush();
        }

        private static void Tap(object target)
        {
            switch (target)
            {
                case DialogChoice choice when choice.Button != null:
                    choice.Dialog.PressButton(choice.Button);
                    return;
                case DialogChoice choice:
                    choice.Dialog.ChooseItem(choice.Index);
                    return;
                case ToolbarItem item when item.IsEnabled:
                    ((IMenuItemController)item).Activate();
                    return;
                case Row row when row.List.IsEnabled:
                    row.List.NotifyRowTapped(row.Index, row.Cell);
                    return;
                case Link link:
                    var source = new UrlWebViewSource { Url = link.Url };
                    var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, link.Url);
                    ((IWebViewController)link.Web).SendNavigating(args);
                    if (!args.Cancel)
                    {
                        // Not taken over by the app: the web view loads the page itself.
                        ((IElementController)link.Web).SetValueFromRenderer(WebView.SourceProperty, source);
                        ((IWebViewController)link.Web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, link.Url, WebNavigationResult.Success));
                    }
                    return;
                case Button button when button.IsEnabled:
                    ((IButtonController)button).SendClicked();
                    return;
                case Switch toggle when toggle.IsEnabled:
                    ((IElementController)toggle).SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
                    return;
                case CheckBox box when box.IsEnabled:
                    ((IElementController)box).SetValueFromRenderer(CheckBox.IsCheckedProperty, !box.IsChecked);
                    return;
                case View view when Tappable(view) is View owner:
                    // Every tap recognizer of the owner fires, whatever its NumberOfTapsRequired;
                    // on a phone one that needs two taps fires only on a double tap.
                    foreach (var gesture in owner.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        gesture.SendTapped(owner);
                    return;
            }
            throw new CommandException("nothing happens on a tap there");
        }

        private static void Type(object target, string text)
        {
            switch (target)
            {
                case SearchBar search:
                    ((IElementController)search).SetValueFromRenderer(SearchBar.TextProperty, text);
                    ((ISearchBarController)search).OnSearchButtonPressed();
                    return;
                case Entry entry:
                    ((IElementController)entry).SetValueFromRenderer(InputView.TextProperty, text);
                    ((IEntryController)entry).SendCompleted();
                    return;
                case Editor editor:
                    ((IElementController)editor).SetValueFromRenderer(InputView.TextProperty, text);
                    ((IEditorController)editor).SendCompleted();
                    return;
            }
            throw new CommandException("type needs the number of an entry, an editor or a search bar");
        }

        // The view itself or the nearest layout around it with a tap gesture.
        private static View Tappable(Element element)
        {
            for (; element is View view; element = element.Parent)
                if (view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                    return view;
            return null;
        }

        // The back button: an open dialog is cancelled (if it can be) or an open drawer closes; else the top
        // page handles it; unhandled, a modal page is popped or the activity finishes and the app sleeps.
        private void Back()
        {
            var app = FormsAppCompatActivity.CurrentApplication;
            if (closed || app?.MainPage == null)
                throw new CommandException("the app is not shown");
            var top = Top(app);
            var main = app.MainPage;
            if (Dialog != null)
            {
                if (Dialog.Cancelable)
                    Dialog.Cancel();
            }
            else if (Flyout() is FlyoutPage flyout && flyout.IsPresented)
                flyout.IsPresented = false;
            else if (top.SendBackButtonPressed())
                return;
            else if (top != main)
                app.MainPage.Navigation.PopModalAsync();
            else
            {
                closed = true;
                app.SendSleep();
            }
        }

        private void Print(string screen)
        {
            lock (Console.Out)
            {
                if (screen != printed)
                    Console.Write(screen);
                printed = screen;
            }
        }

        private static global::Android.App.AlertDialog Dialog =>
            global::Android.App.AlertDialog.LastShown?.IsShowing == true ? global::Android.App.AlertDialog.LastShown : null;

        private static Page Top(Application app) => app.MainPage.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;

        // The page whose content is on the screen: the open drawer's page, else the detail, down to the current pages.
        private static Page Leaf(Page page)
        {
            while (true)
            {
                if (page is FlyoutPage flyout)
                    page = flyout.IsPresented || flyout.Detail == null ? flyout.Flyout : flyout.Detail;
                else if (page is IPageContainer<Page> container && container.CurrentPage != null)
                    page = container.CurrentPage;
                else
                    return page;
            }
        }

        private FlyoutPage Flyout()
        {
            var app = FormsAppCompatActivity.CurrentApplication;
            for (Page page = app?.MainPage == null || closed ? null : Top(app); page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                if (page is FlyoutPage flyout)
                    return flyout;
            return null;
        }

        private static global::Android.App.NotificationManager Manager =>
            (global::Android.App.NotificationManager)AApplication.Context.GetSystemService(global::Android.Content.Context.NotificationService);

        private static global::Android.Service.Notification.StatusBarNotification[] Notifications() => Manager.GetActiveNotifications();

        // Sends Disappearing to the pages that left the screen and Appearing to those that came on it
        // (the top page, a drawer's menu and detail, a navigation page's current page), parents first.
        private void Sync()
        {
            lock (sync)
            {
                if (syncing)
                {
                    dirty = true;
                    return;
                }
                syncing = true;
                try
                {
                    do
                    {
                        dirty = false;
                        var now = new List<Page>();
                        var app = FormsAppCompatActivity.CurrentApplication;
                        if (app != null && hooked.Add(app))
                        {
                            app.PropertyChanged += OnPropertyChanged;
                            app.ModalPushed += (s, e) => Sync();
                            app.ModalPopped += (s, e) => Sync();
                        }
                        void Add(Page page)
                        {
                            if (page == null)
                                return;
                            now.Add(page);
                            if (page is FlyoutPage flyout)
                            {
                                Add(flyout.Flyout);
                                Add(flyout.Detail);
                            }
                            else if (page is IPageContainer<Page> container)
                                Add(container.CurrentPage);
                        }
                        if (!closed && app?.MainPage != null)
                            Add(Top(app));
                        for (int i = shown.Count - 1; i >= 0; i--)
                        {
                            if (!now.Contains(shown[i]))
                            {
                                var page = shown[i];
                                shown.RemoveAt(i);
                                page.SendDisappearing();
                            }
                        }
                        foreach (var page in now)
                        {
                            if (dirty)
                                break;
                            if (shown.Contains(page))
                                continue;
                            shown.Add(page);
                            if (hooked.Add(page))
                                page.PropertyChanged += OnPropertyChanged;
                            page.SendAppearing();
                        }
                    }
                    while (dirty);
                }
                finally
                {
                    syncing = false;
                }
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainPage" || e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "Flyout")
                Sync();
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key.EndsWith("HttpRequestOut.Start"))
                Interlocked.Increment(ref requests);
            else if (e.Key.EndsWith("HttpRequestOut.Stop"))
                Interlocked.Decrement(ref requests);
        }

        void IObserver<DiagnosticListener>.OnCompleted()
        {
        }

        void IObserver<DiagnosticListener>.OnError(Exception error)
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnCompleted()
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnError(Exception error)
        {
        }

        // The screen's text and its numbered elements.
        private sealed class Sheet
        {
            public StringBuilder Text { get; } = new StringBuilder();

            public List<object> Targets { get; } = new List<object>();

            public List<KeyValuePair<ListView, Cell>> Appearing { get; } = new List<KeyValuePair<ListView, Cell>>();

            // A loader is shown.
            public bool Busy { get; private set; }

            public string Mark(object target)
            {
                Targets.Add(target);
                return "[" + Targets.Count + "] ";
            }

            // Icon-font glyphs show as their code; the lines of a text after the first are indented.
            public void Line(string text, object target = null, bool busy = false)
            {
                Busy |= busy;
                text = Regex.Replace((text ?? "").TrimEnd(), "[\uE000-\uF8FF]", m => "<" + ((int)m.Value[0]).ToString("x4") + ">");
                Text.Append(target == null ? "" : Mark(target)).Append(text.Replace("\r\n", "\n").Replace("\n", "\n    ")).Append('\n');
            }
        }

        // A command that cannot be done on this screen.
        public sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }

        private sealed record Row(ListView List, int Index, Cell Cell);

        private sealed record Link(WebView Web, string Url);

        private sealed record DialogChoice(global::Android.App.AlertDialog Dialog, int Index, string Button);
    }
}
