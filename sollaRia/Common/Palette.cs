/*
 * Supplies the app's fixed colours as static read-only properties. Each getter builds a new
 * Xamarin.Forms Color on every read, from either a hex string or 0–255 RGB components, and nothing
 * is cached.
 */
using Xamarin.Forms;


namespace sollaRia.Common
{
    public static class Palette
    {
        public static Color MainTheme
        {
            get
            {
                return Color.FromHex("#284868");
            }
        }
        /// <summary>
        /// Returns the same hex value as MainTheme, but each getter has its own literal, so editing
        /// one leaves the other unchanged.
        /// </summary>
        public static Color AltTheme
        {
            get
            {
                return Color.FromHex("#284868");
            }
        }
        public static Color CustomGray
        {
            get
            {
                return Color.FromHex("#585555");
            }
        }
        public static Color CustomWhite
        {
            get
            {
                return Color.FromHex("#f5f5f5");
            }
        }


        public static Color NavyBlue
        {
            get
            {
                return Color.FromHex("#203864");
            }
        }

        public static Color GridGray
        {
            get
            {
                return Color.FromHex("#f0f0f1");
            }
        }

        /// <summary>
        /// The four vehicle colours use integer RGB components from 0 to 255 rather than hex
        /// strings.
        /// </summary>
        public static Color TotalVehicleColor
        {
            get
            {
                return Color.FromRgb(255, 168, 18);
            }
        }

        public static Color ActiveVehicleColor
        {
            get
            {
                return Color.FromRgb(0, 115, 183);
            }
        }

        public static Color MovingVehicleColor
        {
            get
            {
                return Color.FromRgb(0, 166, 90);
            }
        }

        public static Color IdlingVehicleColor
        {
            get
            {
                return Color.FromRgb(240, 24, 96);
            }
        }



        /// <summary>
        /// A writable field that holds AltTheme's hex as text; assigning it does not change
        /// AltTheme, whose getter uses its own literal.
        /// </summary>
        public static string AltThemeString = "#284868";
    }
}
