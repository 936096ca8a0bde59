using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Model;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    public partial class LiveClassPage : ContentPage
    {
        /// <summary>
        /// Tick handler. It returns liveclass, so the result turns false once time is over and
        /// stays false after that.
        /// </summary>
        private bool si()
        {
            try
            {
                if(liveclass)
                {
                    try
                    {
                        DateTime now = DateTime.Now;
                        // Shifts the local clock by App.GlobalDuration seconds before comparing it
                        // with the timetable.
                        now = now.AddSeconds(App.GlobalDuration);
                        double sec = Helpers.Helpers.TimeConvertToSec(now.ToString("HH:mm:ss"));
                        // end_time carries no seconds, so ":00" is appended. For example, "10:30"
                        // gives 37800 s; at 10:28:45 (37725 s) dt is 75.
                        double dt = Helpers.Helpers.TimeConvertToSec(timeTableList.end_time + ":00") - sec;
                        if (dt > 0)
                        {
                            rt.Text = Helpers.Helpers.SecondsToTimeConvert(dt);
                            // Under 90 seconds left, the countdown turns dark red as a warning.
                            if (dt < 90)
                            {
                                rt.TextColor = Color.DarkRed;
                            }
                            else
                            {
                                rt.TextColor = Palette.AltTheme;
                            }
                        }
                        else
                        {
                            rt.Text = "Time Over";
                            liveclass = false;
                            DisplayAlert("Alert!", "Class Time is Over", "OK!");
                            webview.IsEnabled = false;
                            dataGrid.IsEnabled = false;
                            // Shows the loader overlay, which together with the disabled controls
                            // locks the page.
                            LoaderBackground.IsVisible = true;
                        }
                    }
                    catch(Exception)
                    {

                    }
                    sec++;
                    // Reloads the lesson list on every sixth tick, then resets the counter.
                    if (sec >= 6)
                    {
                        sec = 0;
                        loadLessonList();
                    }
                    return liveclass;
                }
            }
            catch(Exception)
            {
            }
            return liveclass;
        }
        private async void Btn_Click(object s, EventArgs e)
        {
            // Stops playback before opening the attachment page.
            StopVideo();
            await Navigation.PushAsync(new Attachment.AttachmentPage(videopath + timeTableList.videoLink, ""));
        }
        private async void Toogle_Click(object s, EventArgs e)
        {
            if (popupLayout != null)
            {
                popupLayout.Dismiss();
            }
            App.fileurl = filePath;
            await Navigation.PushAsync(new Attachment.AttachmentPage(filePath, ""));
        }
    }
}
