/*
 * Holds bindable display state for one item, where the toolkit's generator turns each attributed
 * field into a public property that raises change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace NorleTor.Views
{
    public partial class ItemCollectionViewModel : ObservableObject
    {
        /// <summary>
        /// Set the generated PascalCase property, not the field, or bindings miss the change.
        /// </summary>
        [ObservableProperty]
        double doubleTapTimeoutMs;

        [ObservableProperty]
        string itemName;

        [ObservableProperty]
        double itemImageOpacity;

        [ObservableProperty]
        bool itemImageIsVisible;

        [ObservableProperty]
        Microsoft.Maui.Graphics.Color itemInnerBackgroundColor;

        [ObservableProperty]
        Microsoft.Maui.Graphics.Color itemBorderBackgroundColor;

        [ObservableProperty]
        Microsoft.Maui.Graphics.Color itemUnitBackgroundColor;

        /// <summary>
        /// Fields keep their defaults: null name and colors, zero opacity, image hidden.
        /// </summary>
        public ItemCollectionViewModel()
        {
        }
    }
}
