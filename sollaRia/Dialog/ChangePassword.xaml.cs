/*
 * A popup page that takes old, new and confirm passwords, checks them in order, and raises
 * myClickEvent when every check passes. The old password must match SessionManager.getPassword().
 * The Completed handlers repeat the same checks early and move focus between fields. Cancel
 * removes the popup from the popup stack.
 */
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using sollaRia.Helpers;

using sollaRia.Manager;
using Plugin.Connectivity;

namespace sollaRia.Dialog
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChangePassword : PopupPage
	{
		/// <summary>
		/// Raised only by submit_Clicked, with the new password text as sender and null event args.
		/// </summary>
		public event EventHandler myClickEvent;

		public ChangePassword ()
		{
			InitializeComponent ();
		}


		//Hide popup


		private async void HidePopup()
		{
			try
			{
				// Removes the page only if it is still on the stack; any exception from removal is
				// swallowed.
				if (PopupNavigation.Instance.PopupStack.Contains(this))
				{
					await PopupNavigation.Instance.RemovePageAsync(this, true);
				}
			}
			catch (Exception)
			{

			}
		}

		void cancel_Clicked(object sender, EventArgs e)
		{
			HidePopup();

		}


		//submit the validation

		void submit_Clicked(object sender, System.EventArgs e)
		{

			// Each failed check shows an alert and returns, so later checks and the event run only
			// when earlier ones pass.
			if (Helpers.Helpers.VerifyEmptyField(OldPasswordField))

			{
				
				if (!SessionManager.getPassword().Equals (OldPasswordField.Text))
				{
					DisplayAlert("Alert!", "Invalid Old Password. Please enter correct password", "OK!");
					return;
				};
			}
			else {
				DisplayAlert("Alert!", "Please Enter Old Password", "OK!");
				return;
			}
			if (!Helpers.Helpers.VerifyEmptyField(NewPasswordField))
			{
				DisplayAlert("Alert!", "Please Enter New Password", "OK!");
				return;
			}
			if (Helpers.Helpers.VerifyEmptyField(ConfirmPasswordField))
			{

				// string.Equals is ordinal, so the two texts must match exactly, including case.
				if (!ConfirmPasswordField.Text.Equals(NewPasswordField.Text))
				{
					DisplayAlert("Alert!", "Password not matching. Please enter matching password", "OK!");
					return;
				}
			}
			else
			{
				DisplayAlert("Alert!", "Please Enter Confirm Password", "OK!");
				return;
			}


			// The popup stays open here; closing it is up to the subscriber.
			myClickEvent?.Invoke(NewPasswordField.Text, null);
		}

		void OldPasswordField_Completed(object sender, EventArgs e)
		{
			
			if (Helpers.Helpers.VerifyEmptyField(OldPasswordField))
			{
				// The focus moves on only when the old password matches.
				if (SessionManager.getPassword ().Equals (OldPasswordField.Text))
                {
					NewPasswordField.Focus();
				}else
				{
					DisplayAlert("Alert!", "Invalid Old Password. Please enter correct password", "OK!");
				}

				return;
			}


		}
		void NewPasswordField_Completed(object sender, EventArgs e)
		{
			if (Helpers.Helpers.VerifyEmptyField(NewPasswordField))
			{

				ConfirmPasswordField.Focus();

				return;
			}
			
		}
		void ConfirmPasswordField_Completed(object sender, EventArgs e)
		{
			if (Helpers.Helpers.VerifyEmptyField(ConfirmPasswordField))
			{
				// Only alerts here; the event is raised solely through submit.
				if (!ConfirmPasswordField.Text.Equals(NewPasswordField.Text))
				{
					DisplayAlert("Alert!", "Password not matching. Please enter matching password", "OK!");
				}

				return;
			}

		}
       

    }
}
