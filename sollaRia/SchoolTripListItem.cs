/*
 * Builds a dashboard row of five tappable summary cards in code, one per grid column: agenda,
 * homework, circular, attendance and quiz. InitializeComponent creates the cards and their count
 * labels. The model constructor and Reload then fill the counts from a DashboardListModel and
 * collapse the columns whose App.configInfo flag equals "0". Each card's tap handler pushes its
 * page, three of them only after a connectivity check.
 */
using System;
using CardViewNetStandard;
using sollaRia.Pages;
using sollaRia.Views;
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
		/// <summary>
		/// Count labels, one per card: TotalStudents shows the agenda count, PickupStudents
		/// homework, DroppedStudents circular, NotPickedStudents attendance and NoOfQuiz the quiz
		/// count.
		/// </summary>
		ResizeableFontLabel TotalStudents, PickupStudents, DroppedStudents, NotPickedStudents, NoOfQuiz;
		CardView MyAgendaView, MyHomeWorkView, MyCircularView, MyQuizView;
		Grid MainGrid;
		public SchoolTripListItem()
		{
			// Creates the child elements built in code; named elements are null
			// until this runs.
			InitializeComponent();
		}

		/// <summary>
		/// The model fills the labels but is not stored in menuItems, so Reload has data only once
		/// that property has been assigned.
		/// </summary>
		public SchoolTripListItem(Models.DashboardListModel menuItems)
		{
			InitializeComponent();

			// A flag of "0" hides the card and sets its column width to 0, so the remaining star
			// columns share the row; any other value shows it at one star. Column 3, attendance,
			// is never hidden.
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

			// Attendance is shown as a percentage, so a count of 92 displays as "92%".
			NotPickedStudents.Text = menuItems.PresentAttendanceCount.ToString()+"%";
		}

		/// <summary>
		/// Repeats the constructor's visibility, width and count logic but reads the menuItems
		/// property, so later changes to configInfo or menuItems appear when this is called.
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
		/// Agenda and attendance taps skip the connectivity check. Pages open only when the flag is
		/// exactly "1", so a flag other than "0" or "1" shows a card whose tap does nothing.
		/// </summary>
		async void OpenAll(object sender, EventArgs e)
		{
			if(App.configInfo.agenda.Equals("1"))
			{
				await Navigation.PushAsync(new AgendaPage());
			}
		}

		async void OpenPickup(object sender, EventArgs e)
		{
			// When the device reports no connection, falls back to probing the service host and
			// port with a 5000 ms timeout; if that also fails, the tap is ignored without a
			// message.
			bool isConnected = CrossConnectivity.Current.IsConnected;
			if (!isConnected)
			{
				isConnected = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000);
			}
			if(isConnected)
			{
				if(App.configInfo.homework.Equals("1"))
				{
					await Navigation.PushAsync(new HomeWorkPage());
				}
			}
		}

		/// <summary>
		/// Same connectivity check as OpenPickup, then opens the circular page only when circular
		/// is "1".
		/// </summary>
		async void OpenDropped(object sender, EventArgs e)
		{
			bool isConnected = CrossConnectivity.Current.IsConnected;
			if (!isConnected)
			{
				isConnected = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000);
			}
			if(isConnected)
			{
				if(App.configInfo.circular.Equals("1"))
				{
					await Navigation.PushAsync(new CircularPage());
				}
			}
		}

		async void OpenNotPicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new AttendancePage());
		}

		/// <summary>
		/// Same connectivity check, gated on the exam flag rather than a quiz flag.
		/// </summary>
		async void OpenQuiz(object sender, EventArgs e)
		{
			bool isConnected = CrossConnectivity.Current.IsConnected;
			if (!isConnected)
			{
				isConnected = await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000);
			}
			if(isConnected)
			{
				if(App.configInfo.exam.Equals("1"))
				{
					await Navigation.PushAsync(new QuizPage());
				}
			}
		}

		/// <summary>
		/// Builds the visual tree and assigns every named field, so constructors must call it
		/// before touching them. Size(14, 8) gives 14 on tablets and other idioms and 8 on phones;
		/// the count size is cast to double once, fixing it for the current idiom.
		/// </summary>
		private void InitializeComponent()
		{
			T Resource<T>(string key) => (T)Application.Current.Resources[key];

			OnIdiom<double> Size(double value, double phone) =>
				new OnIdiom<double> { Default = value, Tablet = value, Phone = phone };

			CardView CreateCard(int column, EventHandler tapped, string title, string subtitle, string colorKey,
				OnIdiom<double> titleSize, OnIdiom<double> subtitleSize, ResizeableFontLabel countLabel, OnIdiom<double> countSize)
			{
				var color = Resource<Color>(colorKey);

				var titleLabel = new Label
				{
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					Style = Resource<Style>("SelectSchoolLable"),
					Text = title,
					TextColor = color,
					FontSize = titleSize
				};

				var subtitleLabel = new Label
				{
					FontAttributes = FontAttributes.None,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					Style = Resource<Style>("SelectSchoolLable"),
					Text = subtitle,
					TextColor = color,
					VerticalOptions = LayoutOptions.Start,
					FontSize = subtitleSize
				};

				var textStack = new StackLayout
				{
					Padding = new Thickness(0),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Orientation = StackOrientation.Vertical,
					Spacing = 0,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Children = { titleLabel, subtitleLabel }
				};
				Grid.SetRow(textStack, 1);

				Grid.SetRow(countLabel, 0);
				countLabel.HorizontalOptions = LayoutOptions.Fill;
				countLabel.HorizontalTextAlignment = TextAlignment.Center;
				countLabel.LineNumber = 1;
				countLabel.Style = Resource<Style>("SelectSchoolValue");
				countLabel.TextColor = color;
				countLabel.VerticalOptions = LayoutOptions.Fill;
				countLabel.VerticalTextAlignment = TextAlignment.Center;
				countLabel.SetValue(Label.FontSizeProperty, (double)countSize);

				var content = new Grid
				{
					Padding = new Thickness(5),
					BackgroundColor = Color.White,
					RowDefinitions =
					{
						new RowDefinition { Height = new GridLength(30) },
						new RowDefinition { Height = GridLength.Auto }
					},
					Children = { textStack, countLabel }
				};

				var card = new CardView
				{
					CardViewHasShadow = true,
					CardViewHorizontalOptions = LayoutOptions.Fill,
					CardViewInnerFrameOutlineColor = Color.White,
					BackgroundColor = Color.White,
					CardViewInnerFrameOutlineColorThickness = new Thickness(5)
				};
				Grid.SetColumn(card, column);

				var tap = new TapGestureRecognizer();
				tap.Tapped += tapped;
				card.GestureRecognizers.Add(tap);

				card.CardViewContent = content;
				Children.Add(card);
				return card;
			}

			MainGrid = this;
			TotalStudents = new ResizeableFontLabel();
			PickupStudents = new ResizeableFontLabel();
			DroppedStudents = new ResizeableFontLabel();
			NotPickedStudents = new ResizeableFontLabel();
			NoOfQuiz = new ResizeableFontLabel();

			InputTransparent = false;
			for (int column = 0; column < 5; column++)
			{
				ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			}

			MyAgendaView = CreateCard(0, OpenAll, "My Agenda", "New Agenda", "pickupcolor",
				Size(14, 8), Size(10, 6), TotalStudents, Size(20, 16));

			MyHomeWorkView = CreateCard(1, OpenPickup, "My Homework", "New Homework", "droppedcolor",
				Size(14, 8), Size(10, 6), PickupStudents, Size(20, 16));

			MyCircularView = CreateCard(2, OpenDropped, "My Circular", "New Circular", "totalstudentcolor",
				Size(14, 8), Size(10, 6), DroppedStudents, Size(20, 16));

			CreateCard(3, OpenNotPicked, "Attendance", "Current Month", "inbuscolor",
				Size(13, 8), Size(10, 8), NotPickedStudents, Size(20, 18));

			MyQuizView = CreateCard(4, OpenQuiz, "Quiz", "New Quiz", "MainTheme",
				Size(14, 10), Size(10, 6), NoOfQuiz, Size(20, 18));
		}
	}
}
