using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia
{
    /// <summary>
    /// The menu of MainMenuPage. The list is static so MainMenuPage can reach the menu it was
    /// given; the newest menu page owns it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuMasterPage : ContentPage
    {
        public static ListView ListView;
        static List<MainMenuPageItems> items = new List<MainMenuPageItems>();

        public MainMenuMasterPage()
        {
            InitializeComponent();
            ListView = menuList;
            LoadList();
        }

        /// <summary>
        /// Rebuilds the entries, leaving out the modules config_info does not switch on ("1");
        /// the Ids are the ones MainMenuPage.OnItemSelected switches on.
        /// </summary>
        public static void LoadList()
        {
            var config = App.configInfo;
            items = new List<MainMenuPageItems>();
            void Add(int id, string title, bool shown = true)
            {
                if (shown)
                    items.Add(new MainMenuPageItems { Id = id, Title = title });
            }
            Add(0, "Home");
            Add(1, "Quiz", config?.exam == "1");
            Add(2, "Agenda", config?.agenda == "1");
            Add(3, "Homework", config?.homework == "1");
            Add(4, "Circular", config?.circular == "1");
            Add(5, "Attendance");
            Add(6, "Time Table");
            Add(7, "Library", config?.library == "1");
            Add(8, "Gallery");
            Add(9, "Policy");
            Add(10, "Profile");
            Add(11, "FAQs");
            Add(12, "Logout");
            LoadCount();
        }

        /// <summary>
        /// Puts App's unseen counts on the Quiz, Agenda, Homework and Circular entries as badges
        /// (none for "0") and shows the list again, as the items do not notify changes.
        /// </summary>
        public static void LoadCount()
        {
            foreach (var item in items)
            {
                switch (item.Id)
                {
                    case 1:
                        item.count = App.quizCount;
                        break;
                    case 2:
                        item.count = App.agendaCount;
                        break;
                    case 3:
                        item.count = App.homeworkCount;
                        break;
                    case 4:
                        item.count = App.circularCount;
                        break;
                    default:
                        item.count = null;
                        break;
                }
                item.badge = !string.IsNullOrEmpty(item.count) && item.count != "0";
            }
            ListView.ItemsSource = new List<MainMenuPageItems>(items);
        }
    }
}
