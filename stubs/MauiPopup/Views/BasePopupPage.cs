// Stands in for MauiPopup's BasePopupPage: a page shown modally over the current one by PopupAction.
namespace MauiPopup.Views
{
    /// <summary>
    /// ポップアップとして表示するページ
    /// </summary>
    public class BasePopupPage : ContentPage
    {
        /// <summary>
        /// ポップアップの外側の余白
        /// </summary>
        public static readonly BindableProperty MarginProperty =
            BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(BasePopupPage), default(Thickness));

        /// <summary>
        /// ポップアップの縦位置
        /// </summary>
        public static readonly BindableProperty VerticalOptionsProperty =
            BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(BasePopupPage), LayoutOptions.Fill);

        /// <summary>
        /// ポップアップの外側の余白
        /// </summary>
        public Thickness Margin
        {
            get => (Thickness)GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        /// <summary>
        /// ポップアップの縦位置
        /// </summary>
        public LayoutOptions VerticalOptions
        {
            get => (LayoutOptions)GetValue(VerticalOptionsProperty);
            set => SetValue(VerticalOptionsProperty, value);
        }
    }
}
