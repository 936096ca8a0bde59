/*
 * Shows the signed-in student's profile from the shared App.studentInfo record and lets the
 * student change their password. While the list is built, blank fields in that shared record are
 * overwritten with "Not Available" and the birth date is reformatted in place, so other code
 * reading App.studentInfo sees these changes. The change-password button opens a popup dialog, and
 * the popup's click event passes the new password to ChangePassword. That method checks
 * connectivity in two stages, calls the password service and, on success, closes the popup and
 * stores the password both in App state and through SessionManager.
 */
using Acr.UserDialogs;
using sollaRia.Common;
using sollaRia.Dialog;
using sollaRia.Helpers;
using sollaRia.Manager;
using sollaRia.Models;
using sollaRia.Services;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProfilePage : ContentPage
	{
		/// <summary>
		/// Blocks a second popup from being pushed while an earlier push is still in progress; it
		/// is cleared once PushAsync completes.
		/// </summary>
		bool forget = true;
		ObservableCollection<ProfileListModel> profileListModels = new ObservableCollection<ProfileListModel>();
		/// <summary>
		/// Kept as a field so ChangePassword can later find this dialog on the popup stack and
		/// remove it.
		/// </summary>
		ChangePassword changePasswordDialog = new ChangePassword();
		public ProfilePage()
		{
			InitializeComponent();
			UserName.Text = App.studentInfo.name;
			LoadProfile();
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true consumes the hardware back press, so the back button does not leave
			// this page.
			return true;
		} 
		
		void LoadProfile()
		{
			if (string.IsNullOrEmpty(App.studentInfo.school_id))
			{
				App.studentInfo.school_id = "Not Available";
			}
			if (string.IsNullOrEmpty(App.studentInfo.gender))
			{
				App.studentInfo.gender = "Not Available";
			}
			if (string.IsNullOrEmpty(App.studentInfo.birth_date))
			{
				App.studentInfo.birth_date= "Not Available";
			}
			else {
                try
                {
					// Turns "2005-03-14" into "14 Mar, 2005"; if the stored text does not match
					// yyyy-MM-dd, the exception is swallowed and the raw value is shown.
					App.studentInfo.birth_date = System.DateTime.ParseExact(App.studentInfo.birth_date, "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("dd MMM, yyyy");
				}
                catch (Exception)
                {
                }
			}
			
			if (string.IsNullOrEmpty(App.studentInfo.blood))
			{
				App.studentInfo.blood = "Not Available";
			}
			if (string.IsNullOrEmpty(App.studentInfo.nationality))
			{
				App.studentInfo.nationality = "Not Available";
			}
			// A photo value of exactly "avatar.jpg" leads to the initials branch; any other value
			// is loaded as a remote image.
			if (!App.studentInfo.photo.Equals("avatar.jpg"))
			{
				UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Custom;
				// For "renlelio" systems the photo lives under a per-unit folder, e.g. base + photo
				// path + "12/" + file; other systems omit the unit segment.
				if (App.systemType.Equals("renlelio"))
				{
					// The downloaded image is cached for one day, so a changed photo can show the
					// old picture until then.
					UserImage.ImageSource = new UriImageSource
					{
						Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID +"/"+ App.studentInfo.photo),
						CachingEnabled = true,
						CacheValidity = TimeSpan.FromDays(1)
					};
				} else {
					UserImage.ImageSource = new UriImageSource {
						Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo),
						CachingEnabled = true,
						CacheValidity = TimeSpan.FromDays(1)
					};
				}
			}
			else {
				// Shows the first character of the student's name in place of a photo.
				UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Initials;
				UserImage.InitialsType = Syncfusion.XForms.AvatarView.InitialsType.SingleCharacter;
				UserImage.AvatarName = App.studentInfo.name;
			}
			profileListModels.Add(new ProfileListModel
			{
				Title = "Student ID:",
				Value = App.studentInfo.school_id,
				IconSource = Helpers.Helpers.GetImageFromResource("Assets/id.png")
			});
			profileListModels.Add(new ProfileListModel
			{
				Title = "School:",
				Value = App.studentInfo.school_name,
				IconSource = Helpers.Helpers.GetImageFromResource("Assets/company.png")
			});
			// Joins class and section with a space, for example "7" and "B" give "7 B".
			profileListModels.Add(new ProfileListModel
			{
				Title = "Grade:",
				Value = App.studentInfo.classs+" "+ App.studentInfo.section,
				IconSource = Helpers.Helpers.GetImageFromResource("Assets/presentation.png")
			});
			profileListModels.Add(new ProfileListModel
			{
				Title = "Gender:",
				Value = App.studentInfo.gender,
				IconSource = Helpers.Helpers.GetImageFromResource("Assets/gender.png")
			});
			profileListModels.Add(new ProfileListModel
			{
				Title = "Date of Birth:",
				Value = App.studentInfo.birth_date,
				IconSource = Helpers.Helpers.GetImageFromResource("Assets/birthday.png")
			});
			profileListModels.Add(new ProfileListModel
			{
				Title = "Blood Group:",
				Value = App.studentInfo.blood,
				IconSource = Helpers.Helpers.GetImageFromResource("Assets/blood.png")
			});
			profileListModels.Add(new ProfileListModel
			{
				Title = "Nationality:",
				Value = App.studentInfo.nationality,
				IconSource = Helpers.Helpers.GetImageFromResource("Assets/nationality.png")
			});
			// The list view is bound only after all seven rows have been added.
			listView.ItemsSource = profileListModels;
		}

		async void changePassword_Clicked(object sender, EventArgs e)
		{
			try
			{
				if(forget)
				{
					forget = false;
					changePasswordDialog = new ChangePassword();
					// Removing the handler before adding it keeps exactly one subscription on the
					// dialog.
					changePasswordDialog.myClickEvent -= changePasswordDialog_myClickEvent;
					changePasswordDialog.myClickEvent += changePasswordDialog_myClickEvent;
					await PopupNavigation.Instance.PushAsync(changePasswordDialog);
					forget = true;
				}
			}
			catch (Exception)
			{
			}
		}

		void changePasswordDialog_myClickEvent(object sender, EventArgs e)
		{
			// The dialog raises its event with the new password as the sender; if the sender is
			// not a string, password becomes null.
			string password = sender as string;
			ChangePassword(password);
		}

		async void ChangePassword(string password)
		{
			// First stage: if there is no connection, NetworkHost is probed on port 443 with a
			// 5000 ms timeout. If that also fails, DataErrorMessage is shown.
			bool checkInternet = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
			if (!checkInternet)
			{
				checkInternet = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
			}
			if (checkInternet)
			{
				// Second stage: connectivity is checked again, then RemoteHost is probed on its
				// configured port. If that fails, ServerErrorMessage is shown.
				checkInternet = Plugin.Connectivity.CrossConnectivity.Current.IsConnected;
				if (!checkInternet)
				{
					checkInternet = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
				}
				if (checkInternet)
				{
					// The loading mask is hidden on every exit path, both after the service call
					// and inside the catch.
					UserDialogs.Instance.ShowLoading("Please Wait ... ", MaskType.Black);
					try
					{
						var res = await Services.Services.ChangePasswordService(password);
						UserDialogs.Instance.HideLoading();
						if (res != null)
						{
							// Status is matched case-insensitively, so "Success" and "SUCCESS"
							// both count as success.
							if (res.Status.ToLower().Equals("success"))
							{
								try
								{
									// The dialog is removed only if it is still on the popup
									// stack; any error while removing it is ignored, and the
									// password is still saved.
									if (PopupNavigation.Instance.PopupStack.Contains(changePasswordDialog))
									{
										await PopupNavigation.Instance.RemovePageAsync(changePasswordDialog);
									}
								}
								catch { }
								App.studentInfo.password = password;
								SessionManager.setPassword(password);
							}
							// For any non-null response, successful or not, the alert shows the
							// server's own status and message.
							await DisplayAlert(res.Status, res.Message, "OK!");
						}
						else
						{
							await DisplayAlert("Alert!", "Unable to reset password due to Null Exception. Please Contact Administration.", "OK!");
						}
					}
					catch (Exception ex)
					{
						UserDialogs.Instance.HideLoading();
						await DisplayAlert("Alert!", "Unable to reset password due to Exception " + ex.Message + ". Please Contact Administration.", "OK!");
					}
				}
				else
				{
					UserDialogs.Instance.HideLoading();
					await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
				}
			}
			else
			{
				UserDialogs.Instance.HideLoading();
				await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
			}
		}
	}
}
