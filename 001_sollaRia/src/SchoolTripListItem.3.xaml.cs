using Xamarin.Forms;

namespace sollaRia
{
    public partial class SchoolTripListItem : Grid
    {
        public SchoolTripListItem()
        {
            // Creates the child elements declared in the paired XAML; named elements are null
            // until this runs.
            InitializeComponent();
        }
    }
}
