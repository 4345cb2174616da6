/*
 * A popup page listing the given items under a title at a fixed size. It closes itself through
 * PopupAction.ClosePopup with the first selected item, or with null when back is pressed.
 */
using System.Collections;
using System.Linq;

using Microsoft.Maui;
using Microsoft.Maui.Controls;

using MauiPopup;
using MauiPopup.Views;

namespace NorleTor.Views.Controls
{
	public partial class PickerControlView : BasePopupPage
	{
		public PickerControlView (IEnumerable itemsSource, DataTemplate itemTemplate, string title, double pickerControlWidth = 100, double pickerControlHeight = 200)
		{
			InitializeComponent ();

			clPickerView.ItemsSource = itemsSource;
			clPickerView.ItemTemplate = itemTemplate;
			clTitleLabel.Text = title;
			grv.WidthRequest = pickerControlWidth;
			grv.HeightRequest = pickerControlHeight;
		}

		protected override bool OnBackButtonPressed()
		{
			PopupAction.ClosePopup(null);
			// Returning true stops the system from handling back itself.
			return true;
		}

		private void clPickerView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			PopupAction.ClosePopup(e.CurrentSelection.FirstOrDefault());
		}
	}
}
