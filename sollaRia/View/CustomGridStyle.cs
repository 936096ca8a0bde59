/*
 * Styles a Syncfusion data grid with a theme-colored header, white header text, no grid lines and
 * light gray alternating rows.
 */
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace sollaRia.View
{
    public class CustomGridStyle : DataGridStyle
    {
        public CustomGridStyle()
        {
        }
        public override Color GetHeaderBackgroundColor()
        {
            // Specifies the header row background color 
            return Color.FromHex(Common.Palette.AltThemeString);
        }
        public override GridLinesVisibility GetGridLinesVisibility()
        {

            // With all grid lines hidden, the alternating row color is the only thing that
            // visually separates rows.
            return GridLinesVisibility.None;
        }
        public override Color GetAlternatingRowBackgroundColor()
        {
            return Color.FromHex("#f0f0f1");
        }
        public override Color GetHeaderForegroundColor()
        {
            return Color.White;
        }
    }
}
