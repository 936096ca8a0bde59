// Shared helper of the Syncfusion stand-ins (linked into each of their projects): creates bindable properties compactly.
using Xamarin.Forms;

namespace Syncfusion
{
    internal static class Bp
    {
        internal static BindableProperty Create<TOwner, T>(string name, T value = default, BindableProperty.BindingPropertyChangedDelegate changed = null)
            => BindableProperty.Create(name, typeof(T), typeof(TOwner), value, propertyChanged: changed);
    }
}
