// The resource ids a Xamarin.Android build generates from Resources/ (layout Tabbar and Toolbar).
#pragma warning disable 1591

namespace sollaRia.Droid
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource
    {
        public partial class Layout
        {
            // aapt resource value: 0x7F010000
            public const int Tabbar = 2130771968;

            // aapt resource value: 0x7F010001
            public const int Toolbar = 2130771969;

            private Layout()
            {
            }
        }
    }
}
