// Device stand-in: the touch. Each command does what a finger, the hardware back key or the
// network switch would do, on the screen last printed.
using System;
using System.Globalization;
using System.Linq;
using DLToolkit.Forms.Controls;
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using ListView = Xamarin.Forms.ListView;

namespace DeviceStandIn
{
    static class Commands
    {
        /// <summary>Runs a command; returns an error line, or null.</summary>
        public static string Run(Session s, string line)
        {
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
            string rest = parts.Length > 1 ? parts[1] : "";
            var screen = s.Screen;
            string missing = "no element " + rest + (screen.LayerStart > 0 ? " on the popup or dialog on top" : "");
            (Shown el, string arg) Two()
            {   // NAME ARG, where NAME may hold spaces (a placeholder, a text): the longest prefix that names something
                var words = rest.Split(' ');
                for (int n = words.Length; n > 0; n--)
                    if (Find(screen, string.Join(" ", words.Take(n))) is Shown f)
                        return (f, string.Join(" ", words.Skip(n)));
                return (null, null);
            }
            string Touch(Shown el, Func<string> touch) => el == null ? missing : el.Disabled ? "disabled: " + el.Line.Trim() : touch();
            switch (verb)
            {
                case "": return null;
                case "type":
                    {
                        var (el, text) = Two();
                        return Touch(el, () =>
                        {
                            if (!(el.Element is InputView iv))
                                return "not a text field: " + el.Line.Trim();
                            // The whole text is set at once, so TextChanged fires once with the
                            // full text, where typing on a device fires it for each key.
                            iv.Text = text;
                            Android.Views.InputMethods.InputMethodManager.SoftInputShown = true;
                            return null;
                        });
                    }
                case "done":
                    {
                        var el = Find(screen, rest);
                        return Touch(el, () =>
                        {
                            switch (el.Element)
                            {
                                case SearchBar sb:
                                    sb.OnSearchButtonPressed();
                                    return null;
                                case Entry e:
                                    e.SendCompleted();
                                    return null;
                                default: return "not an entry: " + el.Line.Trim();
                            }
                        });
                    }
                case "tap":
                    {
                        var el = Find(screen, rest);
                        return Touch(el, () => Tap(el));
                    }
                case "pick":
                    {
                        var (el, v) = Two();
                        return Touch(el, () => Pick(el.List ?? el.Element, v, screen));
                    }
                case "answer": return Hooks.Answer(rest) ? null : "nothing to answer with " + rest;
                case "choose": return Hooks.Choose(rest) ? null : "no file pick waits for " + rest;
                case "back":
                    s.Activity.OnBackPressed();
                    return null;
                case "outside": return Hooks.TapOutside();
                case "menu":
                    for (var p = Application.Current?.MainPage; p != null; p = (p as NavigationPage)?.CurrentPage)
                        if (p is FlyoutPage f)
                        {
                            f.IsPresented = true;
                            return null;
                        }
                    return "no menu";
                case "offline":
                    Hooks.Connected(false);
                    return null;
                case "online":
                    Hooks.Connected(true);
                    return null;
                case "wait":
                    s.Do(() => { }, TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    return null;
                default: return "unknown command " + verb;
            }
        }

        /// <summary>An element of the top layer by x:Name, else by its text or placeholder, else a row by a text of it.</summary>
        public static Shown Find(Screen screen, string key)
        {
            if (string.IsNullOrEmpty(key)) return null;
            var order = screen.Lines.Skip(screen.LayerStart).Where(l => l.Element != null).ToList();
            return order.FirstOrDefault(l => l.Name == key && l.Row < 0)
                ?? order.FirstOrDefault(l => l.Text == key || l.Key == key)
                ?? order.FirstOrDefault(l => string.Equals(l.Text, key, StringComparison.OrdinalIgnoreCase))
                ?? order.FirstOrDefault(l => l.Row >= 0 && l.Text.Split(" | ").Contains(key))
                ?? order.FirstOrDefault(l => l.Row < 0 && l.Name == null && l.Kind == key); // an unnamed image button by its kind
        }

        static string Tap(Shown s)
        {
            if (s.Row >= 0) return Row(s.List, s, null);
            switch (s.Element)
            {
                case Button b:
                    b.SendClicked();
                    return null;
                case ImageButton ib:
                    ((IButtonController)ib).SendClicked();
                    return null;
                case MenuItem mi:
                    ((IMenuItemController)mi).Activate();
                    return null;
                case Switch sw:
                    sw.IsToggled = !sw.IsToggled;
                    return null;
                case Xamarin.Forms.CheckBox c:
                    c.IsChecked = !c.IsChecked;
                    return null;
                case ToggleButton r:
                    r.IsChecked = r is SfRadioButton || !r.IsChecked;
                    return null;
            }
            for (var e = s.Element as Element; e != null; e = e.Parent)
                if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer g)
                {
                    Hooks.Call(g, "SendTapped", v);
                    return null;
                }
            return "not tappable: " + s.Line.Trim();
        }

        /// <summary>A tap on a list row, or on a grid cell (col).</summary>
        static string Row(object list, Shown row, string col)
        {
            switch (list)
            {
                case FlowListView f when col != null: return RowButton(f, f.FlowColumnTemplate, row, col);
                case FlowListView f:
                    f.TapItem(row.Item);
                    return null;
                case SfListView l when col != null: return RowButton(l, l.ItemTemplate, row, col);
                case SfListView l:
                    l.TapItem(row.Item);
                    return null;
                case SfDataGrid g:
                    g.TapCell(row.Row + 1, int.Parse(col ?? "0"));
                    return null;
                case ListView lv when col != null: return RowButton(lv, lv.ItemTemplate, row, col);
                case ListView lv when row.Group >= 0:
                    lv.NotifyRowTapped(row.Group, row.Row, null);
                    return null;
                case ListView lv:
                    lv.NotifyRowTapped(row.Row, null);
                    return null;
            }
            return "not a list";
        }

        /// <summary>A tap on a button of a list row ("pick LIST ROW BUTTON-TEXT", an unnamed image button by "ImageButton"): the row's cell realised, as the list shows it.</summary>
        static string RowButton(Element list, DataTemplate t, Shown row, string text)
        {
            if (t is DataTemplateSelector sel)
                t = sel.SelectTemplate(row.Item, list);
            var cell = (Element)t.CreateContent(); // a cell, or a row's view
            cell.Parent = list;
            cell.BindingContext = row.Item;
            var s = new Screen();
            s.Walk((cell as ViewCell)?.View ?? cell as View, null);
            var b = s.Lines.FirstOrDefault(l => l.Element is Button && l.Text == text || l.Element is ImageButton && (l.Name ?? l.Kind) == text);
            return b == null ? "no button " + text + " in row " + row.Line.Trim() : Touch(b);
            string Touch(Shown el) => el.Disabled ? "disabled: " + el.Line.Trim() : Tap(el);
        }

        static string Pick(object el, string v, Screen screen)
        {
            bool isNum = int.TryParse(v, out int n);
            switch (el)
            {
                case Picker p:
                    p.SelectedIndex = p.Items.IndexOf(v) is int i && i >= 0 ? i : isNum ? n : throw new ArgumentException("no item " + v);
                    return null;
                case DatePicker d:
                    d.Date = Date(v);
                    return null;
                case SfCalendar c:
                    c.PickDate(Date(v));
                    return null;
                case SfSegmentedControl sc:
                    var segs = (sc.ItemsSource ?? new object[0]).Cast<object>().Select(o => o.ToString()).ToList();
                    sc.SelectedIndex = segs.IndexOf(v) is int k && k >= 0 ? k : isNum ? n : throw new ArgumentException("no segment " + v);
                    return null;
            }
            var rows = screen.Lines.Where(l => l.List == el && l.Row >= 0).ToList();
            if (rows.Count > 0)
            {   // "ROW", "GROUP.ROW", "ROW COL", or a row's text (whole, or one of its texts)
                var w = v.Split(' ');
                var r = rows.FirstOrDefault(l => (l.Group >= 0 ? l.Group + "." : "") + l.Row == w[0])
                    ?? rows.FirstOrDefault(l => l.Text == v) ?? rows.FirstOrDefault(l => l.Text.Split(" | ").Contains(v));
                if (r == null && w.Length > 1 && rows.FirstOrDefault(l => l.Text.Split(" | ").Contains(string.Join(" ", w.SkipLast(1)))) is Shown cellRow)
                    return Row(el, cellRow, w[^1]); // "TEXT COL": column COL of the row that has a cell TEXT
                if (r == null)
                    return "no row " + v;
                var byText = r.Text == v || r.Text.Split(" | ").Contains(v); // found by a text: no column
                return Row(el, r, byText || w.Length < 2 ? null : string.Join(" ", w.Skip(1))); // a column, or a button's text
            }
            if (el is Layout group)
            {   // a radio group: its button with that text
                var sub = new Screen();
                sub.Walk(group, null);
                if (sub.Lines.Select(l => l.Element).OfType<SfRadioButton>().FirstOrDefault(b => b.Text == v) is SfRadioButton rb)
                {
                    rb.IsChecked = true;
                    return null;
                }
            }
            return "cannot pick " + v;
        }

        static DateTime Date(string v) => DateTime.ParseExact(v, "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }
}
