/*
 * A tappable frame whose label shows the current item's text, or the title until an item is
 * chosen. It opens a popup picker of its items when IsDisplayPickerControl turns true. A tap only
 * runs OpenPickerCommand and raises OpenPickerEvent, so whoever handles those must set that flag
 * to open the popup. When the popup closes with a selection, CurrentItem is updated and the label
 * refreshes. The flag is then reset to false, and CurrentItemChanged fires only if a different
 * object was picked.
 */
using System;
using System.Collections;
using System.Windows.Input;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using NorleTor.Views.Controls;

using MauiPopup;
using MauiPopup.Views;

namespace NorleTor.Views.Controls
{
  public partial class DropDownButton : Frame
  {
		public static readonly BindableProperty CurrentItemProperty =
      BindableProperty.Create(nameof(CurrentItem), typeof(object), typeof(DropDownButton), null, BindingMode.TwoWay, propertyChanged: CurrentItemPropertyChanged);
    
    /// <summary>
    /// Shows the item's ToString, or, when DisplayMember is set, the named property read by
    /// reflection; with DisplayMember "Name" the label shows item.Name. A null value leaves the
    /// label unchanged, so the title does not come back.
    /// </summary>
    private static void CurrentItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      DropDownButton control = (DropDownButton) bindable;

      if (newValue == null)
      {
        return;
      }

      if (string.IsNullOrWhiteSpace(control.DisplayMember))
      {
        control.lblDropDown.Text = newValue.ToString();
      }
      else
      {
        control.lblDropDown.Text = newValue.GetType()
          .GetProperty(control.DisplayMember)
          .GetValue(newValue, null)
          .ToString();
      }
    }

    public object CurrentItem
    {
      get => GetValue(CurrentItemProperty);
      set => SetValue(CurrentItemProperty, value);
    }

		public static readonly BindableProperty TitleProperty =
			BindableProperty.Create(nameof(Title), typeof(String), typeof(DropDownButton), null, BindingMode.OneWay, null, TitlePropertyChanged);

    /// <summary>
    /// Title acts as a placeholder: it reaches the label only while no item is selected, so setting
    /// it after a selection keeps the selected text.
    /// </summary>
    private static void TitlePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      DropDownButton control = (DropDownButton)bindable;

      if (control.CurrentItem == null && newValue != null)
      {
        control.lblDropDown.Text = newValue.ToString();
      }
    }

    public String Title
    {
      get => (String) GetValue(TitleProperty);
      set => SetValue(TitleProperty, value);
    }

    public static readonly BindableProperty ItemsSourceProperty = 
      BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DropDownButton), null, BindingMode.OneWay);

    public IEnumerable ItemsSource
    {
      get => (IEnumerable)GetValue(ItemsSourceProperty);
      set => SetValue(ItemsSourceProperty, value);
    }

    public static readonly BindableProperty IsLoadingProperty =
      BindableProperty.Create(nameof(IsLoading), typeof(bool), typeof(DropDownButton), null, BindingMode.OneWay);

    public bool IsLoading
    {
      get => (bool)GetValue(IsLoadingProperty);
      set => SetValue(IsLoadingProperty, value);
    }

    public event EventHandler<EventArgs> OpenPickerEvent;

    public static readonly BindableProperty OpenPickerCommandProperty =
			BindableProperty.Create(nameof(OpenPickerCommand), typeof(ICommand), typeof(DropDownButton), null, BindingMode.TwoWay);

		public ICommand OpenPickerCommand {
			get => (ICommand) GetValue(OpenPickerCommandProperty);
			set => SetValue(OpenPickerCommandProperty, value);
    }
    
    public event EventHandler<EventArgs> CurrentItemChanged;

    public event EventHandler<EventArgs> PickerUnloaded;

    public static readonly BindableProperty IsDisplayPickerControlProperty =
      BindableProperty.Create(nameof(IsDisplayPickerControl), typeof(bool), typeof(DropDownButton), null, BindingMode.TwoWay, propertyChanged: IsDisplayPickerControlPropertyChanged);

    /// <summary>
    /// Only the change to true opens the popup; the reset to false at the end of this method passes
    /// through without doing anything.
    /// </summary>
    private static async void IsDisplayPickerControlPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      DropDownButton control = (DropDownButton)bindable;

      bool isCurrentItemChanged = false;

      if (newValue != null && (bool)newValue == true)
      {
        var pickerControl = new PickerControlView(control.ItemsSource, control.ItemTemplate, control.Title, control.PickerWidthRequest, control.PickerHeightRequest);

        // Forwards the popup page's Unloaded as PickerUnloaded, with this control as sender.
        pickerControl.Unloaded += (s, e) =>
        {
          control.PickerUnloaded?.Invoke(control, null);
        };
            
        // Waits until the popup closes. A null result, such as from the back button, leaves
        // CurrentItem untouched and raises no event.
        var selectedValue = await PopupAction.DisplayPopup<object>(pickerControl);
            
        if (selectedValue != null)
        {
          // Reference comparison: picking the same object again raises no CurrentItemChanged.
          isCurrentItemChanged = (control.CurrentItem != selectedValue);
          control.CurrentItem = selectedValue;
        }

        // Resetting the flag lets the next true assignment count as a change and open the popup
        // again. Without the reset, a second request would never reach this handler.
        control.IsDisplayPickerControl = false;
      }
      
      if (isCurrentItemChanged)
      {
        control.CurrentItemChanged?.Invoke(control, null);
      }
    }

    public bool IsDisplayPickerControl
    {
      get => (bool)GetValue(IsDisplayPickerControlProperty);
      set => SetValue(IsDisplayPickerControlProperty, value);
    }
    
    public static readonly BindableProperty TextColorProperty =
      BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DropDownButton), Colors.Black, BindingMode.TwoWay, propertyChanged: TextColorPropertyChanged);

    public Color TextColor
    {
      get => (Color)GetValue(TextColorProperty);
      set => SetValue(TextColorProperty, value);
    }

    private static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
      DropDownButton control = (DropDownButton)bindable;
      control.lblDropDown.TextColor = (Color)newValue;
    }
    
    /// <summary>
    /// Plain properties, read only when the popup is built; set them before opening.
    /// </summary>
    public DataTemplate ItemTemplate { get; set; }

    public double PickerWidthRequest { get; set; }
    
    public double PickerHeightRequest { get; set; }
    
    public string DisplayMember { get; set; }

    public DropDownButton ()
    {
      InitializeComponent ();
    }

    /// <summary>
    /// The command runs before the event, and the event passes the tapped view as sender.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
    {
			OpenPickerCommand?.Execute (null);
			OpenPickerEvent?.Invoke (sender, e);
    }
	}
}
