// Stand-in for the phone's screen and a person's fingers: shows the current page of the app as
// text (title, labels, entries, buttons, list rows, alerts) and does what a person does on it:
// tap TEXT, type FIELD TEXT, pick FIELD ITEM, back. The console host and the tests both use it.
// Typing focuses the field first and leaves it after (an entry is completed, as by the return key); a
// picker opened by the app (Focus()) is reachable while its dialog would be open; a link of a web
// page (its HTML, or the page at its http(s) address, loaded in the background) is tapped as on a phone
// (Navigating, then Navigated unless cancelled).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalveTo.Host
{
    public static class Screen
    {
        class Dialog { public string Text; public string[] Buttons; public Action<string> Answer; }
        class Target { public string Label; public Action Act; }
        class Field { public string[] Names; public Element Element; }

        class Scene
        {
            public List<string> Lines = new List<string>();
            public List<Target> Targets = new List<Target>();
            public List<Field> Fields = new List<Field>();
            public string LastLabel;
            public string Caption;   // the last label shown, however far before: what a field of a repeated control is called
            public void Tappable(string label, Action act) { if (!string.IsNullOrWhiteSpace(label)) Targets.Add(new Target { Label = label.Trim(), Act = act }); }
            public override string ToString() => string.Join(Environment.NewLine, Lines);
        }

        static readonly object gate = new object();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> notes = new List<string>();
        static Page shown;
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<WebView, object> scripted = new System.Runtime.CompilerServices.ConditionalWeakTable<WebView, object>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<WebView, Tuple<string, System.Threading.Tasks.Task<string>>> loads = new System.Runtime.CompilerServices.ConditionalWeakTable<WebView, Tuple<string, System.Threading.Tasks.Task<string>>>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, object> answered = new System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, object>();
        static readonly BindablePropertyKey focusedKey = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

        internal static void Listen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(gate, Page.AlertSignalName, (page, a) => Add(new Dialog
            {
                Text = $"ALERT {a.Title}: {a.Message}",
                Buttons = new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray(),
                Answer = b => a.SetResult(b == a.Accept)
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(gate, Page.ActionSheetSignalName, (page, a) => Add(new Dialog
            {
                Text = $"CHOOSE {a.Title}",
                Buttons = (a.Buttons ?? new string[0]).Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).ToArray(),
                Answer = a.SetResult
            }));
        }

        static void Add(Dialog dialog) { lock (gate) dialogs.Add(dialog); }

        /// <summary>A line shown under the page until the next command (a toast, an opened link).</summary>
        public static void Note(string text) { lock (gate) notes.Add(text); }

        /// <summary>For tests: shows a page as the main page of the app (HostPlatform.CreateApp).</summary>
        public static string Show(Page page) => OnMain(() =>
        {
            lock (gate) { dialogs.Clear(); notes.Clear(); }
            HostPlatform.CreateApp().MainPage = page;
            return Build().ToString();
        });

        public static string Text() => OnMain(() => Build().ToString());

        /// <summary>Runs f on the main loop, as a phone runs all UI work on its main thread, and waits for it.</summary>
        static T OnMain<T>(Func<T> f) => MainLoop.Running == null || MainLoop.Running.IsMainThread ? f() : MainLoop.Running.Invoke(f).GetAwaiter().GetResult();

        static void OnMain(Action a) => OnMain(() => { a(); return true; });

        /// <summary>For tests: the screen once it shows text (case ignored), or a TimeoutException with what it shows.</summary>
        public static string WaitFor(string text, int seconds = 10)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            string now;
            while (!(now = Text()).Contains(text, StringComparison.OrdinalIgnoreCase))
            {
                if (DateTime.Now > until)
                    throw new TimeoutException($"\"{text}\" is not shown after {seconds} s. The screen:\n{now}");
                Thread.Sleep(100);
            }
            return now;
        }

        /// <summary>Runs one command line: tap TEXT | type FIELD TEXT | pick FIELD ITEM | back | show.
        /// A FIELD with spaces is written in double quotes.</summary>
        public static void Run(string line)
        {
            var words = line.Trim().Split(' ', 2);
            var rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap": Tap(rest); break;
                case "type": { var (field, text) = Split(rest); Type(field, text); break; }
                case "pick": { var (field, item) = Split(rest); Pick(field, item); break; }
                case "back": Back(); break;
                case "show": case "": break;
                default: throw new InvalidOperationException("commands: tap TEXT, type FIELD TEXT, pick FIELD ITEM, back, show, quit");
            }
        }

        static (string, string) Split(string rest)
        {
            if (rest.StartsWith("\""))
            {
                int end = rest.IndexOf('"', 1);
                return (rest.Substring(1, end - 1), rest.Substring(end + 1).Trim());
            }
            var parts = rest.Split(' ', 2);
            return (parts[0], parts.Length > 1 ? parts[1] : "");
        }

        public static void Tap(string text) => OnMain(() =>
        {
            Dialog dialog;
            lock (gate) { dialog = dialogs.FirstOrDefault(); notes.Clear(); }
            if (dialog != null)
            {
                var button = Match(dialog.Buttons, b => b, text) ?? throw new InvalidOperationException($"the alert's buttons are: {string.Join(", ", dialog.Buttons)}");
                lock (gate) dialogs.Remove(dialog);
                dialog.Answer(button);
                return;
            }
            var scene = Build();
            var nth = Regex.Match(text.Trim(), @"^(.+)#(\d+)$");   // TEXT#2: the second target named TEXT, where none is named TEXT#2
            var target = Match(scene.Targets, t => t.Label, text) ?? (nth.Success ? Match(scene.Targets, t => t.Label, nth.Groups[1].Value, int.Parse(nth.Groups[2].Value)) : null) ?? throw new InvalidOperationException($"nothing to tap named \"{text}\" on:\n{scene}");
            target.Act();
        });

        public static void Type(string field, string text) => OnMain(() =>
        {
            lock (gate) notes.Clear();
            var view = Find(field, e => !(e is Picker)) as View;
            Focus(view, true);
            switch (view)
            {
                case SearchBar search: search.Text = text; search.OnSearchButtonPressed(); break;
                case Entry entry: entry.Text = text; ((IEntryController)entry).SendCompleted(); break;
                case InputView input: input.Text = text; break;
                case DatePicker date: date.Date = DateTime.Parse(text); break;
                case TimePicker time: time.Time = TimeSpan.Parse(text); break;
                default: throw new InvalidOperationException($"\"{field}\" takes no typing");
            }
            Focus(view, false);
        });

        public static void Pick(string field, string item) => OnMain(() =>
        {
            lock (gate) notes.Clear();
            var picker = (Picker)Find(field, e => e is Picker);
            var chosen = Match(picker.Items, i => i, item) ?? throw new InvalidOperationException($"\"{field}\" offers: {string.Join(", ", picker.Items)}");
            Focus(picker, true);
            picker.SelectedIndex = picker.Items.IndexOf(chosen);
            Focus(picker, false);
        });

        // What a renderer does when a field gains or loses focus: IsFocused changes, raising Focused or Unfocused.
        static void Focus(VisualElement view, bool focused)
        {
            if (view != null && view.IsFocused != focused)
                ((IVisualElementController)view).SetValueFromRenderer(focusedKey, focused);
        }

        /// <summary>The phone's back button: the top page handles it, or its navigation goes back.</summary>
        public static void Back() => OnMain(() =>
        {
            lock (gate) notes.Clear();
            var root = Application.Current.MainPage;
            var modal = root.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    root.Navigation.PopModalAsync();
            }
            else if (!root.SendBackButtonPressed())
                Note("(the app would close: nothing to go back to)");
        });

        static Element Find(string name, Func<Element, bool> kind)
        {
            var scene = Build();
            // A full match before a part, and a field's own (first) name before a caption it shares with others.
            int Rank(string[] names) => names.Select((n, i) => string.Equals(n.TrimStart('*'), name, StringComparison.OrdinalIgnoreCase) ? i
                : n.Contains(name, StringComparison.OrdinalIgnoreCase) ? 100 + i : int.MaxValue).Min();
            var field = scene.Fields.Where(f => kind(f.Element) && Rank(f.Names) < int.MaxValue).OrderBy(f => Rank(f.Names)).FirstOrDefault();
            return field?.Element ?? throw new InvalidOperationException($"no field named \"{name}\" on:\n{scene}");
        }

        static T Match<T>(IEnumerable<T> items, Func<T, string> label, string text, int nth = 1) where T : class
            => items.Where(i => string.Equals(label(i)?.Trim(), text.Trim(), StringComparison.OrdinalIgnoreCase)).Skip(nth - 1).FirstOrDefault()
            ?? items.Where(i => label(i)?.Contains(text.Trim(), StringComparison.OrdinalIgnoreCase) == true).Skip(nth - 1).FirstOrDefault();

        static Scene Build()
        {
            var scene = new Scene();
            var root = Application.Current?.MainPage;
            if (root == null)
            {
                scene.Lines.Add("(no page)");
                return scene;
            }
            // A renderer gives the main page the screen's size (pages size their pictures by it).
            if (root.Width <= 0)
                root.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize));
            // The page shown: the top modal page, or the main page, each down through its containers.
            var chain = new List<Page>();
            for (Page page = root.Navigation.ModalStack.LastOrDefault() ?? root; page != null; page = Inner(page, scene))
            {
                page.IsPlatformEnabled = true;
                chain.Add(page);
            }
            var top = chain.Last();
            if (top != shown)
            {
                shown?.SendDisappearing();
                shown = top;
            }
            foreach (var page in chain)
                page.SendAppearing();

            scene.Lines.Insert(0, $"== {top.Title} ==");
            // A tabbed page's own toolbar items show along with its current child's, as on a phone.
            foreach (var item in chain.Where(p => p == top || p is TabbedPage).SelectMany(p => p.ToolbarItems))
            {
                scene.Lines.Add($"[{item.Text}]");
                scene.Tappable(item.Text, ((IMenuItemController)item).Activate);
            }
            foreach (var child in ((IElementController)top).LogicalChildren.ToList())
                Render(child, scene);
            lock (gate)
            {
                foreach (var dialog in dialogs.Take(1))
                    scene.Lines.Add($"{dialog.Text} {string.Concat(dialog.Buttons.Select(b => $"[{b}]"))}");
                scene.Lines.AddRange(notes);
            }
            return scene;
        }

        // A web view's page at an http(s) address, fetched as a phone's web view loads it: once per view and
        // address, in the background; its HTML once it has arrived (none while loading or when the load failed).
        static string Load(WebView web, string address)
        {
            if (address == null || !Regex.IsMatch(address, "^https?://", RegexOptions.IgnoreCase))
                return null;
            if (!loads.TryGetValue(web, out var load) || load.Item1 != address)
                loads.AddOrUpdate(web, load = Tuple.Create(address, new System.Net.Http.HttpClient().GetStringAsync(address)));
            return load.Item2.IsCompletedSuccessfully ? load.Item2.Result : null;
        }

        // The page inside a container (navigation, shell, tabs), with the container's own lines.
        static Page Inner(Page page, Scene scene)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return navigation.CurrentPage;
                case Shell shell:
                    var controller = (IShellController)shell;
                    var items = controller.GenerateFlyoutGrouping().SelectMany(g => g).ToList();
                    var titles = items.Select(e => (e as BaseShellItem)?.Title ?? (e as Xamarin.Forms.MenuItem)?.Text).ToList();
                    scene.Lines.Add("menu: " + string.Join(" | ", titles));
                    for (int i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        scene.Tappable(titles[i], () => controller.OnFlyoutItemSelected(item));
                    }
                    var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
                    if (content != null)
                        ((IShellContentController)content).GetOrCreateContent();
                    return shell.CurrentPage;
                case MultiPage<Page> tabs:
                    scene.Lines.Add("tabs: " + string.Join(" | ", tabs.Children.Select(c => c.Title)));
                    foreach (var child in tabs.Children)
                        scene.Tappable(child.Title, () => tabs.CurrentPage = child);
                    return tabs.CurrentPage;
                default:
                    return null;
            }
        }

        static void Render(Element element, Scene scene, int above = -1)
        {
            if (element is VisualElement visual)
            {
                // A picker the app asks to focus opens its dialog on a phone (hidden or not): it is reachable while focused.
                if ((visual is Picker || visual is DatePicker || visual is TimePicker) && answered.TryAdd(visual, null))
                    visual.FocusChangeRequested += (s, e) => { Focus(visual, e.Focus); e.Result = true; };
                if (!visual.IsVisible && !visual.IsFocused)
                    return;
            }
            int start = scene.Lines.Count;
            string line = null;
            switch (element)
            {
                case Label label:
                    line = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(line))
                        scene.LastLabel = scene.Caption = line;
                    break;
                case Button button:
                    line = $"[{button.Text}]";
                    scene.Tappable(button.Text, ((IButtonController)button).SendClicked);
                    break;
                case ImageButton image:
                    var imageName = XName(image) ?? image.AutomationId ?? Pictures(image) ?? Names(image, scene).FirstOrDefault();
                    line = $"[{imageName}]";
                    scene.Tappable(imageName, ((IButtonController)image).SendClicked);
                    break;
                case InputView input:
                    line = Input(input, scene, input.Text);
                    break;
                case Picker picker:
                    line = Input(picker, scene, picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "");
                    break;
                case DatePicker date:
                    line = Input(date, scene, date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format));
                    break;
                case TimePicker time:
                    line = Input(time, scene, DateTime.Today.Add(time.Time).ToString(string.IsNullOrEmpty(time.Format) ? "t" : time.Format));
                    break;
                case CheckBox check:
                    var checkName = Names(check, scene).FirstOrDefault();
                    line = $"[{(check.IsChecked ? "x" : " ")}] {checkName}";
                    scene.Tappable(checkName, () => check.IsChecked = !check.IsChecked);
                    break;
                case Switch toggle:
                    var toggleName = Names(toggle, scene).FirstOrDefault();
                    line = $"[{(toggle.IsToggled ? "on" : "off")}] {toggleName}";
                    scene.Tappable(toggleName, () => toggle.IsToggled = !toggle.IsToggled);
                    break;
                case ActivityIndicator busy:
                    line = busy.IsRunning ? "(busy)" : null;
                    break;
                case WebView web:
                    var address = (web.Source as UrlWebViewSource)?.Url;
                    var html = (web.Source as HtmlWebViewSource)?.Html ?? Load(web, address);
                    scene.Lines.Add(("(web) " + (address ?? html)).Trim());
                    // No browser runs a page's script here: a script the app runs in it is shown as a note.
                    if (scripted.TryAdd(web, null))
                        ((IWebViewController)web).EvaluateJavaScriptRequested += script => { Note("(script) " + script); return System.Threading.Tasks.Task.FromResult<string>(null); };
                    // The page's links, tapped as on a phone: Navigating, then Navigated unless the app cancels it.
                    foreach (System.Text.RegularExpressions.Match link in Regex.Matches(html ?? "", "<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                    {
                        var url = address == null ? link.Groups[1].Value : new Uri(new Uri(address), link.Groups[1].Value).AbsoluteUri;
                        var text = Regex.Replace(link.Groups[2].Value, "<[^>]*>", "").Trim();
                        scene.Lines.Add($"(link) {text}: {url}");
                        scene.Tappable(text == "" ? url : text, () =>
                        {
                            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
                            ((IWebViewController)web).SendNavigating(navigating);
                            if (!navigating.Cancel)
                                ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
                        });
                    }
                    scene.LastLabel = null;
                    break;
                case ListView list:
                    if (list.HeaderElement is View header)
                        Render(header, scene);
                    Rows(list, scene);
                    return;
                case ItemsView items:
                    Rows(items, scene);
                    return;
            }
            if (!string.IsNullOrWhiteSpace(line))
            {
                scene.Lines.Add(line.Trim());
                if (!(element is Label))
                    scene.LastLabel = null;
            }
            if (element is SwipeView swipe)
                foreach (var item in new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.SelectMany(s => s).OfType<SwipeItem>())
                    scene.Tappable(item.Text, item.OnInvoked);
            int before = -1;   // where the child before rendered its lines
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                int at = scene.Lines.Count;
                Render(child, scene, before);
                before = at;
            }
            if (element is View view)
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                {
                    // A tapped view that shows no text: its pictures, its x:Name, or else what it lies over (the view before it: its lines, or its pictures).
                    if (scene.Lines.Count == start && (Pictures(view) ?? ((XName(view) ?? view.StyleId) is string id ? $"({id})" : null)
                        ?? (above == start ? Pictures(((IElementController)view.Parent).LogicalChildren.TakeWhile(c => c != view).Last()) : null)) is string name)
                        scene.Lines.Add(name);
                    var label = scene.Lines.Count > start || above < 0 ? string.Join(" | ", scene.Lines.Skip(start)) : string.Join(" | ", scene.Lines.Skip(above));
                    scene.Tappable(label, () => tap.SendTapped(view));
                }
        }

        // The file names of the pictures a view shows, e.g. "(bookmark_add.png)".
        static string Pictures(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return null;
            var source = (element as Image)?.Source ?? (element as ImageButton)?.Source;
            var file = (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.Segments.Last();
            var files = new[] { string.IsNullOrEmpty(file) ? null : $"({file})" }.Concat(((IElementController)element).LogicalChildren.Select(Pictures)).Where(f => f != null);
            return files.Any() ? string.Join(" ", files) : null;
        }

        static string Input(View view, Scene scene, string value)
        {
            var names = Names(view, scene);
            scene.Fields.Add(new Field { Names = names, Element = view });
            return $"[{names.FirstOrDefault()}: {value}]";
        }

        // What a field is called: its placeholder or title, its x:Name, its AutomationId, the label just before it, its caption.
        static string[] Names(Element element, Scene scene)
        {
            var own = (element as Entry)?.Placeholder ?? (element as Editor)?.Placeholder ?? (element as SearchBar)?.Placeholder ?? (element as Picker)?.Title;
            return new[] { own, XName(element), element.AutomationId, scene.LastLabel, scene.Caption }.Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToArray();
        }

        static string XName(Element element)
        {
            for (var owner = element.Parent; owner != null; owner = owner.Parent)
                foreach (var field in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.FieldType.IsInstanceOfType(element) && ReferenceEquals(field.GetValue(owner), element))
                        return field.Name;
            return null;
        }

        static void Rows(ListView list, Scene scene)
        {
            ITemplatedItemsList<Cell> cells = list.TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < cells.Count; g++)
                {
                    var group = cells.GetGroup(g);
                    if (group.HeaderContent != null)
                        Row(group.HeaderContent, scene, "");
                    for (int i = 0; i < group.Count; i++)
                    {
                        int groupIndex = g, index = i;
                        var cell = group[i];
                        scene.Tappable(Row(cell, scene, "- "), () => list.NotifyRowTapped(groupIndex, index, cell));
                    }
                }
            }
            else
            {
                for (int i = 0; i < cells.Count; i++)
                {
                    int index = i;
                    var cell = cells[i];
                    scene.Tappable(Row(cell, scene, "- "), () => list.NotifyRowTapped(index, cell));
                }
            }
        }

        static string Row(Cell cell, Scene scene, string mark)
        {
            int start = scene.Lines.Count;
            if (cell is TextCell text)
                scene.Lines.AddRange(new[] { text.Text, text.Detail }.Where(t => !string.IsNullOrWhiteSpace(t)));
            else if (cell is ViewCell viewCell && viewCell.View != null)
                Render(viewCell.View, scene);
            foreach (var action in cell.ContextActions)
                scene.Tappable(action.Text, ((IMenuItemController)action).Activate);
            return Collapse(scene, start, mark);
        }

        static void Rows(ItemsView items, Scene scene)
        {
            var groups = items is GroupableItemsView groupable && groupable.IsGrouped
                ? (items.ItemsSource ?? new object[0]).Cast<IEnumerable>()
                : new[] { items.ItemsSource ?? new object[0] };
            foreach (var item in groups.SelectMany(g => g.Cast<object>()))
            {
                int start = scene.Lines.Count;
                var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                var content = template?.CreateContent();
                var view = content as View ?? (content as ViewCell)?.View;
                if (view == null)
                    scene.Lines.Add(item?.ToString());
                else
                {
                    view.BindingContext = item;
                    view.Parent = items;
                    Render(view, scene);
                }
                var row = Collapse(scene, start, "- ");
                if (items is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                    scene.Tappable(row, () => selectable.SelectedItem = item);
            }
        }

        // The lines a row rendered, made one line.
        static string Collapse(Scene scene, int start, string mark)
        {
            var row = string.Join(" | ", scene.Lines.Skip(start).Where(l => !string.IsNullOrWhiteSpace(l)));
            scene.Lines.RemoveRange(start, scene.Lines.Count - start);
            scene.Lines.Add(mark + row);
            scene.LastLabel = null;
            return row;
        }
    }
}
