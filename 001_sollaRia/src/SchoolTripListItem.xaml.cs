using System;
using CardViewNetStandard;
using sollaRia.Pages;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace sollaRia
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SchoolTripListItem : Grid
	{
		public int index;
		public SchoolTripListItem(Models.DashboardListModel menuItems)
		{
			InitializeComponent();

			// Module flags are compared as strings: "0" hides the tile and collapses its column to
			// zero width so the remaining tiles share the row, while any other value shows it with
			// a star width.
			if (App.configInfo.exam.Equals("0"))
			{
				MyQuizView.IsVisible = false;
				// Column 4 holds the quiz tile; columns 0 to 2 hold agenda, homework and notices.
				// Column 3 is never resized here, so the attendance tile always stays visible.
				MainGrid.ColumnDefinitions[4].Width = 0;
			}
			else
			{
				MyQuizView.IsVisible = true;
				MainGrid.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Star);
				NoOfQuiz.Text = menuItems.QuizCount.ToString();
			}

			if(App.configInfo.agenda.Equals("0"))
			{
				MyAgendaView.IsVisible = false;
				MainGrid.ColumnDefinitions[0].Width = 0;
			}
			else
			{
				MyAgendaView.IsVisible = true;
				TotalStudents.Text = menuItems.MyAgendaCount.ToString();
				MainGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
			}

			if(App.configInfo.homework.Equals("0"))
			{
				MyHomeWorkView.IsVisible = false;
				MainGrid.ColumnDefinitions[1].Width = 0;
			}
			else
			{
				MyHomeWorkView.IsVisible = true;
				PickupStudents.Text = menuItems.MyHomeworkCount.ToString();
				MainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
			}

			if(App.configInfo.circular.Equals("0"))
			{
				MyCircularView.IsVisible = false;
				MainGrid.ColumnDefinitions[2].Width = 0;
			}
			else
			{
				MyCircularView.IsVisible = true;
				DroppedStudents.Text = menuItems.MyCircularCount.ToString();
				MainGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
			}

			// Appends a percent sign to the raw count, so a value of 85 displays as "85%".
			NotPickedStudents.Text = menuItems.PresentAttendanceCount.ToString()+"%";
		}

		/// <summary>
		/// Repeats the constructor layout using the menuItems property, so that property must be
		/// set before calling this or the count lookups throw.
		/// </summary>
		public void Reload()
		{
			if (App.configInfo.exam.Equals("0"))
			{
				MyQuizView.IsVisible = false;
				MainGrid.ColumnDefinitions[4].Width = 0;
			}
			else
			{
				MyQuizView.IsVisible = true;
				MainGrid.ColumnDefinitions[4].Width = new GridLength(1, GridUnitType.Star);
				NoOfQuiz.Text = menuItems.QuizCount.ToString();
			}

			if (App.configInfo.agenda.Equals("0"))
			{
				MyAgendaView.IsVisible = false;
				MainGrid.ColumnDefinitions[0].Width = 0;
			}
			else
			{
				MyAgendaView.IsVisible = true;
				TotalStudents.Text = menuItems.MyAgendaCount.ToString();
				MainGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
			}

			if (App.configInfo.homework.Equals("0"))
			{
				MyHomeWorkView.IsVisible = false;
				MainGrid.ColumnDefinitions[1].Width = 0;
			}
			else
			{
				MyHomeWorkView.IsVisible = true;
				PickupStudents.Text = menuItems.MyHomeworkCount.ToString();
				MainGrid.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
			}

			if (App.configInfo.circular.Equals("0"))
			{
				MyCircularView.IsVisible = false;
				MainGrid.ColumnDefinitions[2].Width = 0;
			}
			else
			{
				MyCircularView.IsVisible = true;
				DroppedStudents.Text = menuItems.MyCircularCount.ToString();
				MainGrid.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);
			}

			NotPickedStudents.Text = menuItems.PresentAttendanceCount.ToString() + "%";
		}

		public Models.DashboardListModel menuItems { get; set; }

		/// <summary>
		/// Opens the agenda only when the module flag is exactly "1"; any other value, including
		/// "0", does nothing, and no connection check is made first.
		/// </summary>
		async void OpenAll(object sender, EventArgs e)
		{
			if(App.configInfo.agenda.Equals("1"))
			{
				await Navigation.PushAsync(new AgendaPage());
			}
		}

		/// <summary>
		/// Falls back to a reachability probe of the service host on port 443 with a 5000 ms
		/// timeout when the device reports no connection; navigation happens only if the probe
		/// succeeds and the homework flag is "1".
		/// </summary>
		async void OpenPickup(object sender, EventArgs e)
		{
			bool isConnected = CrossConnectivity.Current.IsConnected;
			if (!isConnected)
			{
				isConnected = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, 443, 5000);
			}
			if(isConnected)
			{
				if(App.configInfo.homework.Equals("1"))
				{
					await Navigation.PushAsync(new HomeWorkPage());
				}
			}
		}

		async void OpenDropped(object sender, EventArgs e)
		{
			bool isConnected = CrossConnectivity.Current.IsConnected;
			if (!isConnected)
			{
				isConnected = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, 443, 5000);
			}
			if(isConnected)
			{
				if(App.configInfo.circular.Equals("1"))
				{
					await Navigation.PushAsync(new CircularPage());
				}
			}
		}

		/// <summary>
		/// Opens attendance with no connection or module check.
		/// </summary>
		async void OpenNotPicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new AttendancePage());
		}

		async void OpenQuiz(object sender, EventArgs e)
		{
			bool isConnected = CrossConnectivity.Current.IsConnected;
			if (!isConnected)
			{
				isConnected = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, 443, 5000);
			}
			if(isConnected)
			{
				if(App.configInfo.exam.Equals("1"))
				{
					await Navigation.PushAsync(new QuizPage());
				}
			}
		}
	}
}
