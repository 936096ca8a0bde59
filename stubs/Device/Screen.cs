// Device stand-in: the screen. Nothing is drawn; what a person would see on the page on view
// (and on what is shown above it) is written as plain lines, one element a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DLToolkit.Forms.Controls;
using MediaManager.Forms;
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfPdfViewer.XForms;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using ListView = Xamarin.Forms.ListView;

namespace DeviceStandIn
{
    /// <summary>One printed line: an element, a list row, or a line of a dialog.</summary>
    public sealed class Shown
    {
        public object Element, List, Item;
        public string Kind, Name, Text, Key; // Key: another text that finds it (a placeholder, a radio button's text)
        public int Group = -1, Row = -1;
        public string Line => Row >= 0 ? "  #" + (Group >= 0 ? Group + "." : "") + Row + " " + Text
            : "[" + Kind + (Name != null ? " " + Name : "") + "]" + (string.IsNullOrEmpty(Text) ? "" : " " + Text) + (Disabled ? " (disabled)" : "");
        public bool Disabled => Row < 0 && Element is VisualElement v && !v.IsEnabled;
    }

    /// <summary>What is on view: the lines in print order, the page first, the top layer last.</summary>
    public sealed class Screen
    {
        internal static readonly HashSet<Assembly> App = new HashSet<Assembly>();
        readonly Dictionary<object, string> names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        readonly StringBuilder text = new StringBuilder();
        public readonly List<Shown> Lines = new List<Shown>();
        /// <summary>The first line of the top layer (a popup or a dialog): what a touch can reach while it is open.</summary>
        public int LayerStart;

        public override string ToString() => text.ToString();

        /// <summary>A section's header; a top one (popup, dialog) starts the layer that takes the touches.</summary>
        public void Header(string h, bool top = false)
        {
            if (top) LayerStart = Lines.Count;
            text.Append("== ").Append(h).AppendLine(" ==");
        }
        public void Raw(string line) => text.AppendLine(line);
        public Shown Note(string kind, string line) => Add(new Shown { Kind = kind, Text = line });
        public Shown Add(Shown s, bool print = true)
        {
            Lines.Add(s);
            if (print) text.AppendLine(s.Line.Replace("\n", " "));
            return s;
        }

        /// <summary>The page on view: down through the menu page, navigation and tabs; path gets each page passed.</summary>
        public static Page OnView(Page p, List<Page> path = null)
        {
            for (; ; )
            {
                path?.Add(p);
                switch (p)
                {
                    case FlyoutPage f: p = f.IsPresented && !Split(f) ? f.Flyout : f.Detail; break;
                    case NavigationPage n: p = n.CurrentPage; break;
                    case TabbedPage t: p = t.CurrentPage; break;
                    default: return p;
                }
            }
        }

        /// <summary>A menu page shown beside its detail (a tablet's split view): both are on view.</summary>
        static bool Split(FlyoutPage f) => ((IFlyoutPageController)f).ShouldShowSplitMode;

        /// <summary>Prints a page as on view: its title, the toolbar items along the way, then its elements.</summary>
        public void PrintPage(Page root, string what, bool top = false)
        {
            var path = new List<Page>();
            var page = OnView(root, path);
            if (page == null) return;
            foreach (var f in path.OfType<FlyoutPage>().Where(Split))
            {
                Header("Menu: " + f.Flyout.Title);
                Walk(f.Flyout, null);
            }
            Header(what + ": " + (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title + " (" + page.GetType().Name + ")"), top);
            foreach (var pg in path)
            {
                Names(pg);
                foreach (var t in pg.ToolbarItems) Add(new Shown { Element = t, Kind = "ToolbarItem", Name = Name(t), Text = t.Text });
            }
            if (page.IsBusy) Note("Busy", null);
            Walk(page, null);
        }

        string Name(object e) => e != null && names.TryGetValue(e, out var n) ? n : null;

        /// <summary>x:Name is not kept on the element: the app's fields that the XAML or the code assigned name it.</summary>
        void Names(object o)
        {
            for (var t = o.GetType(); t != null && App.Contains(t.Assembly); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(o) is object v && v != o && !names.ContainsKey(v))
                        names[v] = f.Name;
        }

        /// <summary>Prints an element (when visible) and what it holds.</summary>
        public void Walk(Element e, string hint)
        {
            if (e == null || e is VisualElement ve && !ve.IsVisible) return;
            Names(e);
            string name = Name(e), kind = e.GetType().Name;
            Shown Show(string v) => Add(new Shown { Element = e, Kind = kind, Name = name, Text = v });
            switch (e)
            {
                case Label l:
                    Show(l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text);
                    return;
                case Button b:
                    Show(b.Text);
                    return;
                case Entry en:
                    Show(Input(en.Text, en.Placeholder ?? hint, en.IsPassword)).Key = en.Placeholder ?? hint;
                    return;
                case Editor ed:
                    Show(Input(ed.Text, ed.Placeholder ?? hint, false)).Key = ed.Placeholder ?? hint;
                    return;
                case SearchBar s:
                    Show(Input(s.Text, s.Placeholder, false)).Key = s.Placeholder;
                    return;
                case Picker p:
                    Show((p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "(" + p.Title + ")") + " of [" + string.Join(", ", p.Items) + "]");
                    return;
                case Switch sw:
                    Show(sw.IsToggled ? "on" : "off");
                    return;
                case Xamarin.Forms.CheckBox c:
                    Show(c.IsChecked ? "[x]" : "[ ]");
                    return;
                case DatePicker d:
                    Show(d.Date.ToString("yyyy-MM-dd"));
                    return;
                case TimePicker tp:
                    Show(tp.Time.ToString(@"hh\:mm"));
                    return;
                case ActivityIndicator a:
                    if (a.IsRunning)
                        Show("(busy)");
                    return;
                case WebView w:
                    Show(w.Source is UrlWebViewSource u ? u.Url : (w.Source as HtmlWebViewSource)?.Html);
                    return;
                case VideoView v:
                    Show(v.Source?.ToString());
                    return;
                case FlowListView f:
                    Show(null);
                    Rows(f, f.FlowItemsSource, f.FlowColumnTemplate, -1);
                    return;
                case ListView lv:
                    Show(null);
                    Groups(lv);
                    return;
                case SfListView sl:
                    Show(null);
                    Rows(sl, sl.ItemsSource, sl.ItemTemplate, -1);
                    return;
                case SfDataGrid g:
                    Show(string.Join(" | ", g.Columns.Select(c => c.HeaderText ?? c.MappingName)));
                    int n = (g.ItemsSource as IEnumerable)?.Cast<object>().Count() ?? 0;
                    for (int r = 1; r <= n; r++)
                    {
                        Add(new Shown { Element = g, List = g, Row = r - 1, Text = string.Join(" | ", g.Columns.Select(c => g.GetCellDisplayValue(r, c.MappingName))) });
                        var coloured = g.Columns.Select(c => (c, st: g.GetCellStyle(r, c))).Where(x => x.st != null && x.st.BackgroundColor != Color.Default).ToList();
                        if (coloured.Count > 0) Raw("      (" + string.Join(", ", coloured.Select(x => (x.c.HeaderText ?? x.c.MappingName) + ": " + ColorName(x.st.BackgroundColor))) + ")"); // the cells' own colours
                    }
                    return;
                case SfSegmentedControl sc:
                    int i = 0;
                    Show(string.Join(" | ", (sc.ItemsSource ?? new object[0]).Cast<object>().Select(o => i++ == sc.SelectedIndex ? "[" + o + "]" : o.ToString())));
                    return;
                case ToggleButton tb:
                    Show((tb.IsChecked ? "(o) " : "( ) ") + tb.Text).Key = tb.Text;
                    return;
                case SfChart ch:
                    Show(ch.Title?.Text);
                    foreach (var se in ch.Series)
                        Add(new Shown { Element = se, Kind = se.GetType().Name, Name = se.Label, Text = string.Join("; ", (se.ItemsSource ?? new object[0]).Cast<object>().Select(p => Hooks.Get(p, se.XBindingPath) + "=" + Hooks.Get(p, se.YBindingPath))) });
                    return;
                case SfPdfViewer pdf:
                    Show(pdf.LoadedDocumentSize < 0 ? "(no document)" : pdf.LoadedDocumentSize + " bytes");
                    return;
                case SfCalendar cal: // the selected day, then the days its events mark (first..last)
                    Show((cal.SelectedDate?.ToString("yyyy-MM-dd") ?? "(no date)") + (cal.DataSource?.Count > 0 ? " marked: " + string.Join(", ", cal.DataSource.OrderBy(ev => ev.StartTime)
                        .Select(ev => ev.StartTime.ToString("yyyy-MM-dd") + (ev.EndTime.Date > ev.StartTime.Date ? ".." + ev.EndTime.ToString("yyyy-MM-dd") : ""))) : ""));
                    return;
                case Grid tg when tg.RowDefinitions.Count == 0 && tg.ColumnDefinitions.Count == 0 && tg.Children.Any(c => Grid.GetRow(c) > 0 && Grid.GetColumn(c) > 0):
                    // a table laid out cell by cell in code: its rows, each cell as the view on top there shows it
                    Show(null);
                    var cells = tg.Children.Where(c => c.IsVisible).GroupBy(c => (Grid.GetRow(c), Grid.GetColumn(c))).ToDictionary(x => x.Key, x => x.Last());
                    int rows = cells.Keys.Max(k => k.Item1), cols = cells.Keys.Max(k => k.Item2);
                    for (int r = 0; r <= rows; r++)
                        Add(new Shown { Element = tg, List = tg, Row = r, Text = string.Join(" | ", Enumerable.Range(0, cols + 1).Select(c => cells.TryGetValue((r, c), out var v) ? RowText(v).Replace(" | ", " / ") : "")) });
                    return;
                case SfBadgeView bv when !string.IsNullOrEmpty(bv.BadgeText): Show(bv.BadgeText); break;
                case View v when !(v is Layout) && !(v is ContentView):
                    if (name != null || v is ImageButton) Show(null); // an image or a control of no text: its name only (an image button, unnamed, too: it takes taps)
                    return;
                default:
                    if (name != null && e is View tv && tv.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) Show("(tap)");
                    else if (name != null) Add(new Shown { Element = e, Kind = kind, Name = name }, false); // found by name, not printed
                    break;
            }
            hint = (e as Syncfusion.XForms.TextInputLayout.SfTextInputLayout)?.Hint ?? hint;
            foreach (var c in e.LogicalChildren.ToList()) Walk(c, hint);
        }

        /// <summary>A colour by its Color field's name (DarkGreen), else its hex value.</summary>
        static string ColorName(Color c) =>
            typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.FieldType == typeof(Color) && (Color)f.GetValue(null) == c)?.Name ?? c.ToHex();

        static string Input(string t, string hint, bool password) =>
            !string.IsNullOrEmpty(t) ? (password ? new string('*', t.Length) : t) : "(" + hint + ")";

        /// <summary>The texts of a realised row (a cell or a view), on one line.</summary>
        public static string RowText(object content)
        {
            switch (content)
            {
                case TextCell tc: return tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail);
                case ViewCell vc: content = vc.View; break;
            }
            if (!(content is Element el)) return content?.ToString();
            var s = new Screen();
            s.Walk(el, null);
            return string.Join(" | ", s.Lines.Where(l => l.Row < 0 && !string.IsNullOrEmpty(l.Text) && l.Text != "(tap)").Select(l => l.Text.Replace("\n", " ").Trim()));
        }

        /// <summary>Realises an item through a template (or a selector) in its list, as the list does, and reads its texts.</summary>
        public static string RowText(DataTemplate t, object item, Element owner)
        {
            if (t is DataTemplateSelector sel) t = sel.SelectTemplate(item, owner);
            if (t == null) return item?.ToString();
            var c = t.CreateContent();
            if (c is Element ce) ce.Parent = owner;
            if (c is BindableObject b) b.BindingContext = item;
            try { return RowText(c); }
            finally { if (c is Element e) e.Parent = null; } // printed, not kept: let go of the list
        }

        void Groups(ListView lv)
        {
            if (!lv.IsGroupingEnabled)
            {
                Rows(lv, lv.ItemsSource, lv.ItemTemplate, -1);
                return;
            }
            int g = 0;
            foreach (var grp in lv.ItemsSource ?? new object[0])
            {
                string head = lv.GroupHeaderTemplate != null ? RowText(lv.GroupHeaderTemplate, grp, lv) : null;
                if (head == null && lv.GroupDisplayBinding != null)
                {
                    var tc = new TextCell();
                    tc.SetBinding(TextCell.TextProperty, lv.GroupDisplayBinding);
                    tc.BindingContext = grp;
                    head = tc.Text;
                }
                Add(new Shown { Element = lv, Kind = "Group", Text = head ?? grp?.ToString() });
                Rows(lv, grp as IEnumerable, lv.ItemTemplate, g++);
            }
        }

        void Rows(Element list, IEnumerable items, DataTemplate template, int g)
        {
            int i = 0;
            foreach (var it in items ?? new object[0])
                Add(new Shown { Element = list, List = list, Item = it, Group = g, Row = i++, Text = RowText(template, it, list) });
        }
    }
}
