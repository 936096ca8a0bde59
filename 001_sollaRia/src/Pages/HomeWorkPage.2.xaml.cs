using System;
using sollaRia.Models;
using Xamarin.Forms;
using Acr.UserDialogs;
using Xamarin.Essentials;
using LabelHtml.Forms.Plugin.Abstractions;

namespace sollaRia.Pages
{
    public partial class HomeWorkPage : ContentPage
    {
        private async void op()
        {
            // Clears the pull-down spinner first, so it is hidden while the list reloads.
            HomeWorkView.IsRefreshing = false;
            await LoadHomeWork();
        }
    }
}
