/*
 * Shows a popup that collects a student ID and a school code for password recovery. The
 * constructor prefills the code from remembered storage or, in single-school mode, from the
 * selected unit, and hides the code field when that unit is found. checkcode compares the typed
 * code case-insensitively with the supplied list. On a match it saves the school's URL, system and
 * code to persistent storage and the App statics. Submit validates both fields, then raises
 * myClickEvent with the values.
 */
using System;
using System.Collections.Generic;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using sollaRia.Models;
using sollaRia.Helpers;
using sollaRia.Manager;
using System.Linq;

namespace sollaRia.Dialog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgetPassword : PopupPage
    {
        /// <summary>
        /// Subscribers receive a string array as the sender, student ID then school code, with null
        /// event args.
        /// </summary>
        public event EventHandler myClickEvent;
        /// <summary>
        /// Set by checkcode and reset to false at the start of each call.
        /// </summary>
        bool match;

        List<SchoolCode> schoolCodes = new List<SchoolCode>();
        public ForgetPassword(List<SchoolCode> sc)
        {
            InitializeComponent();
            schoolCodes = sc;

            // Prefills only when remember-me is "yes" and a saved code exists; the single-school
            // branch below may overwrite it.
            if (SessionManager.getIsRemember() != null && !string.IsNullOrEmpty(SessionManager.getIsRemember()) && SessionManager.getIsRemember().Equals("yes") && PersistentStorage.Load("SchoolCode") != null && !string.IsNullOrEmpty(PersistentStorage.Load("SchoolCode")))
            {

                SchoolCodeField.Text = PersistentStorage.Load("SchoolCode");
            }

            // An empty unit or "0" counts as no unit, so the code field stays visible for manual
            // entry.
            if ((!string.IsNullOrEmpty(App.SelectedUnitID)) && (!App.SelectedUnitID.Equals("0")) && (App.singleSchool))
            {
                var schoolCode = schoolCodes.FirstOrDefault(x => x.unit_id.Equals(App.SelectedUnitID));

                // A unit missing from the list leaves the code field to the user.
                if (schoolCode != null)
                    SchoolCodeField.Text = schoolCode.code;
                SchoolCodeHolder.IsVisible = schoolCode == null;
            }
            else
            {
                SchoolCodeHolder.IsVisible = true;
            }
        }

        private bool checkcode()
        { 
            match = false;
            if(Helpers.Helpers.VerifyEmptyField(SchoolCodeField))
            {
                string text = SchoolCodeField.Text;
                foreach (SchoolCode s in schoolCodes)
                {
                    // Case-insensitive, so "abc" matches "ABC"; the break makes the first matching
                    // entry win.
                    if (text.ToLower().Equals(s.code.ToLower()))
                    {
                        // These saves happen during validation, so SchoolCodeField_Completed alone
                        // already switches the active system.
                        PersistentStorage.Save("Selected_URL", s.url);
                        PersistentStorage.Save("Selected_System", s.system);
                        PersistentStorage.Save("SchoolCode", s.code);
                        App.systemURL = s.url;
                        App.systemType = s.system;
                        match = true;
                        break;
                    }
                }

                if (!match)
                {
                	// The alert is not awaited, so the method returns false while it is still
                	// showing.
                	DisplayAlert("Alert!", "Invalid School Code. Please Enter correct code in Unit ID", "OK!");
                }
            }

            return match;
        }

        private async void HidePopup()
        {
            try
            {
                // Removes the page only if it is on the popup stack; any exception from removal is
                // swallowed.
                if (PopupNavigation.Instance.PopupStack.Contains(this))
                {
                    await PopupNavigation.Instance.RemovePageAsync(this, true);
                }
            }
            catch (Exception) { }
        }

        void cancel_Clicked(object sender, EventArgs e)
        {
            HidePopup();
        }

        void submit_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(StudentIDField.Text))
            {
                DisplayAlert("Alert!", "Please Enter Student Id", "OK!");
                return;
            }

            if (Helpers.Helpers.VerifyEmptyField(StudentIDField) && checkcode())
            {
                // Subscribers depend on this order: index 0 is the student ID, index 1 the school
                // code.
                string[] parameter = new string[] { StudentIDField.Text, SchoolCodeField.Text };
                this.myClickEvent?.Invoke(parameter, null);
            }
        }

        void StudentIDField_Completed(object sender, EventArgs e)
        {
            if (Helpers.Helpers.VerifyEmptyField(StudentIDField))
            {
                // Passes null arguments to reuse the submit validation path.
                submit_Clicked(null, null);
            }
        }

        void SchoolCodeField_Completed(object sender, EventArgs e)
        {
            checkcode();
        }
    }
}
