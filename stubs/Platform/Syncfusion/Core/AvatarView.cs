// Stands in for Syncfusion.XForms.AvatarView (SfAvatarView of Syncfusion.Core.XForms): holds what it is given; nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.AvatarView
{
    public enum ContentType { Default, Custom, Image, CustomImage, Initials, AvatarCharacter }
    /// <summary>
    /// Only SingleCharacter here; Syncfusion's InitialsType also has DoubleCharacter.
    /// </summary>
    public enum InitialsType { SingleCharacter }
    public enum AvatarShape { RoundedSquare }
    /// <summary>
    /// Only Avatar5 here; Syncfusion's AvatarCharacter offers Avatar1 through Avatar25.
    /// </summary>
    public enum AvatarCharacter { Avatar5 }

    public class SfAvatarView : View
    {
        public static readonly BindableProperty ContentTypeProperty = Bp.Create<SfAvatarView, ContentType>(nameof(ContentType));
        public static readonly BindableProperty InitialsTypeProperty = Bp.Create<SfAvatarView, InitialsType>(nameof(InitialsType));
        public static readonly BindableProperty AvatarShapeProperty = Bp.Create<SfAvatarView, AvatarShape>(nameof(AvatarShape));
        public static readonly BindableProperty AvatarCharacterProperty = Bp.Create<SfAvatarView, AvatarCharacter>(nameof(AvatarCharacter));
        public static readonly BindableProperty AvatarNameProperty = Bp.Create<SfAvatarView, string>(nameof(AvatarName));
        public static readonly BindableProperty ImageSourceProperty = Bp.Create<SfAvatarView, ImageSource>(nameof(ImageSource));
        public static readonly BindableProperty BorderColorProperty = Bp.Create<SfAvatarView, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty InitialsColorProperty = Bp.Create<SfAvatarView, Color>(nameof(InitialsColor), Color.Default);
        public static readonly BindableProperty ShadowColorProperty = Bp.Create<SfAvatarView, Color>(nameof(ShadowColor), Color.Default);
        public static readonly BindableProperty CornerRadiusProperty = Bp.Create<SfAvatarView, Thickness>(nameof(CornerRadius));
        public static readonly BindableProperty FontSizeProperty = Bp.Create<SfAvatarView, double>(nameof(FontSize));
        public static readonly BindableProperty FontAttributesProperty = Bp.Create<SfAvatarView, FontAttributes>(nameof(FontAttributes));

        public ContentType ContentType { get => (ContentType)GetValue(ContentTypeProperty); set => SetValue(ContentTypeProperty, value); }
        public InitialsType InitialsType { get => (InitialsType)GetValue(InitialsTypeProperty); set => SetValue(InitialsTypeProperty, value); }
        public AvatarShape AvatarShape { get => (AvatarShape)GetValue(AvatarShapeProperty); set => SetValue(AvatarShapeProperty, value); }
        public AvatarCharacter AvatarCharacter { get => (AvatarCharacter)GetValue(AvatarCharacterProperty); set => SetValue(AvatarCharacterProperty, value); }
        public string AvatarName { get => (string)GetValue(AvatarNameProperty); set => SetValue(AvatarNameProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color InitialsColor { get => (Color)GetValue(InitialsColorProperty); set => SetValue(InitialsColorProperty, value); }
        public Color ShadowColor { get => (Color)GetValue(ShadowColorProperty); set => SetValue(ShadowColorProperty, value); }
        public Thickness CornerRadius { get => (Thickness)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    }
}
