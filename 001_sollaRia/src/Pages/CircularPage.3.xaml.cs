using FFImageLoading;
using FFImageLoading.Work;
using sollaRia.Models;
using sollaRia.Views;
using LabelHtml.Forms.Plugin.Abstractions;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Cards;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    public partial class CircularPage : ContentPage
    {
        private void lr()
        {
            // Refreshing is cleared before reloading so the pull indicator stops even if
            // LoadCircular takes time or fails.
            CircularView.IsRefreshing = false;
            LoadCircular();
        }
        private async void picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(picker.SelectedIndex==0)
            {

                // The one-second margin lets a notice stamped at this instant count as past rather
                // than upcoming.
                DateTime dtime = DateTime.UtcNow.AddSeconds(1);
                var finalist = ilist.Where(x => x.sortDate <= dtime).OrderByDescending(x => x.sortDate).ToList();
                List<CircularGroup> grouping = new List<CircularGroup>();
                var distinctItems = finalist.Select(x => x.Date1).OrderByDescending(x => x).GroupBy(x => x);
                // Items with a null Date1 get no group and are left out of the grouped view.
                foreach (var item in distinctItems.Where(item => item.Key != null))
                {
                    string g = item.Key; // Get the date from each item
                    grouping.Add(new CircularGroup(g, finalist.Where(x => x.Date1 == g)));
                }
                CircularView.ItemsSource = grouping;
            }
            else if(picker.SelectedIndex==1)
            {
                DateTime dtime = DateTime.UtcNow.AddSeconds(1);
                // Unlike the grouped past view, this flat list keeps ilist's order and is not
                // re-sorted by sortDate.
                var finalist = ilist.Where(x => x.sortDate<= dtime).ToList();
                // Clearing ItemsSource first makes the view rebind when the new source is a list
                // of the same type.
                CircularView.ItemsSource = null;
                CircularView.ItemsSource = finalist;
            }
            else if(picker.SelectedIndex==2)
            {
                DateTime dtime = DateTime.UtcNow.AddSeconds(1);
                var finalist = ilist.Where(x => x.sortDate > dtime).OrderBy(x => x.sortDate).ToList();
                // Groups follow Date1 in descending string order even though items are sorted
                // ascending by sortDate, so upcoming groups may not run earliest first.
                var distinctItems = finalist.Select(x => x.Date1).OrderByDescending(x => x).GroupBy(x => x);
                List<CircularGroup> grouping = new List<CircularGroup>();
                foreach (var item in distinctItems.Where(item => item.Key != null))
                {
                    string g = item.Key; // Get the date from each item
                    grouping.Add(new CircularGroup(g, finalist.Where(x => x.Date1 == g)));
                }
                CircularView.ItemsSource = grouping;
            }
            else
            {
                DateTime dtime = DateTime.UtcNow.AddSeconds(1);
                var finalist = ilist.Where(x => x.sortDate > dtime).OrderBy(x => x.sortDate).ToList();
                CircularView.ItemsSource = null;
                CircularView.ItemsSource = finalist;
            }
        }
    }
}
