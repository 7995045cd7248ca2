/*
 * A form field that shows a read-only value box with an icon and lets the user pick a value from
 * LookupItems, either through a picker opened from code or, when IsSearchEnabled is true, through
 * a pushed LookupPage. Tapping the value box or the icon goes to OnTapped. Both selection paths
 * end in OnPickerItemSelected, which parses the chosen string into Value (and sometimes Status)
 * and then raises ItemSelected. OnPropertyChanged keeps the icon and the picker's items in step
 * with IsSearchEnabled and LookupItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JalveTo.Views.Controls;
using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    public class PickerFieldValueGrid : FieldValueGrid
    {
        protected RoundedPicker _picker;
        protected Image _image;
        public event Action<string> ItemSelected;

        public static BindableProperty LookupItemsProperty = BindableProperty
        .Create("LookupItems", typeof(ObservableCollection<string>),
                typeof(PickerFieldValueGrid), default(ObservableCollection<string>), BindingMode.OneWay);

        public ObservableCollection<string> LookupItems
        {
            get { return (ObservableCollection<string>)GetValue(LookupItemsProperty); }
            set { SetValue(LookupItemsProperty, value); }
        }
        private bool _isSearchEnabled;
        public bool IsSearchEnabled
        {
            get
            {
                return _isSearchEnabled;
            }
            set
            {
                // Change notification is raised only when the value really differs, so the icon
                // swap in OnPropertyChanged runs once per actual toggle.
                if (value != _isSearchEnabled)
                {
                    _isSearchEnabled = value;
                    OnPropertyChanged(nameof(IsSearchEnabled));
                }
            }
        }
        public PickerFieldValueGrid() : base()
        {
            Initialize();
        }
        object Getimage(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object result);
            return result;
        }
        protected virtual void Initialize()
        {
            ValueField.DisableKeyboard = true;
            _picker = new RoundedPicker();
            _picker.BindingContext = this;
            _image = new Image
            {
                HeightRequest = ImageEntry.ImageSize,
                WidthRequest = ImageEntry.ImageSize,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 5)
            };

             _image.Source = ImageSource.FromFile("dropdown_icon.png");

            // Focusing the value box is handled like a tap, and OnTapped unfocuses it straight
            // away, so together with DisableKeyboard no text input is taken.
            ValueField.Focused += OnTapped;
            var gesture = new TapGestureRecognizer();
            gesture.Tapped += OnTapped;
            _image.GestureRecognizers.Add(gesture);
            ValueField.ImagePosition = ImagePosition.Right;

            _picker.SelectedIndexChanged += (s, e) =>
            {
                // SelectedIndex is -1 when nothing is selected, so the handler skips that case and
                // never passes a null item to OnPickerItemSelected.
                if (_picker.SelectedIndex != -1)
                    OnPickerItemSelected(_picker.SelectedItem?.ToString());
            };
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            Grid.SetRow(_picker, 2);
            Grid.SetRow(_image, 1);
            Children.Add(_image);
            Children.Add(_picker);
        }

        public override View GetView()
        {
            return this;
        }


        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {

            // Both resource keys are looked up on every property change; a missing key leaves the
            // string null.
            var searchImage = (string)Getimage("searchdropdown");
            var downIcon = (string)Getimage("downIcon");
            if (propertyName == nameof(IsSearchEnabled))
            {
               

                if (IsSearchEnabled)
                {
                    _image.Source = ImageSource.FromFile(searchImage);
                }
                else
                {
                    _image.Source = ImageSource.FromFile(downIcon);
                }


            }
            if (propertyName == nameof(LookupItems))
            {
                // With search enabled, the picker's items are left as they are, because LookupPage
                // reads LookupItems directly when it is opened.
                if (!IsSearchEnabled)
                {
                    _picker.ItemsSource = LookupItems;
                }
            }

            base.OnPropertyChanged(propertyName);
        }
        protected virtual async void OnTapped(object sender, EventArgs e)
        {
            ValueField.Unfocus();
            // IsEnabled is checked only after the 100 ms delay, so a field disabled in that window
            // does not open.
            await Task.Delay(100);
            if (IsEnabled)
            {
                if (IsSearchEnabled)
                {
                    var LookTitle = Title;
                    if (IsFieldRequired)
                    {
                        // Required fields carry one leading character in Title, which is removed
                        // for the lookup page; for example "*Project" becomes "Project".
                        LookTitle = LookTitle.Remove(0, 1);
                    }
                    var lookupPage = new LookupPage(LookTitle, LookupItems, Value);
                    lookupPage.Selected += OnPickerItemSelected;
                    await Navigation.PushAsync(lookupPage);
                }
                else
                {
                    _picker.Focus();
                }
            }

        }

        protected virtual void OnPickerItemSelected(string selectedItem)
        {
            // A string with more than two comma parts that contains "Active" or "Inactive" is
            // split by position: "P1,Alpha,Active" gives Value "P1" and Status "Active", and
            // Status is also copied to App.Projectstatus.
            if ((selectedItem.Contains("Inactive") || selectedItem.Contains("Active")) && selectedItem.Split(',').Length > 2)
            {
                Value = selectedItem.Split(',')[0];
                Status = selectedItem.Split(',')[2];
                App.Projectstatus = Status;
            }
            else
            {
                switch (Type)
                {

                    case FieldValueType.Location:
                        // Location values take the second comma part, so "10,Main Site" gives
                        // "Main Site". Approver keeps the whole string, and every other type takes
                        // the first part.
                        Value = selectedItem.Split(',')[1];
                        break;
                    case FieldValueType.Approver:
                        Value = selectedItem;
                        break;
                    default:
                        Value = selectedItem.Split(',')[0];
                        break;

                }
            }

            // Subscribers get the parsed Value, not the raw selected string.
            OnItemSelected(Value);
        }
        protected void OnItemSelected(string selectedItem)
        {
            ItemSelected?.Invoke(selectedItem);
        }
    }
}
