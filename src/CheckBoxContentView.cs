/*
 * A check box that shows either the imgchecked or the imgunChecked image depending on the bindable
 * IsChecked value. Any change to IsChecked reaches OnPropertyChanged, which sets which image is
 * visible. Grid_Tapped toggles IsChecked only while AllowTap is true, then broadcasts the new
 * value through MessagingCenter under the message "Checked".
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBoxContentView : ContentView
    {
        #region Public Properties

        /// <summary>
        /// Defaults to false and binds two-way, so a toggle made by a tap flows back to the bound
        /// source.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create("IsChecked", typeof(bool),
            typeof(CheckBoxContentView), false, propertyChanged: null, defaultBindingMode: BindingMode.TwoWay);

        public bool IsChecked
        {
            get
            {
                try
                {
                    return (bool)GetValue(IsCheckedProperty);
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    SetValue(IsCheckedProperty, value);
                }
                catch (Exception ex)
                {
                }
            }
        }

        #endregion

        #region Life Cycle

        public CheckBoxContentView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The string argument is never read; this overload shows the unchecked image and turns
        /// tapping off, which leaves a display-only box.
        /// </summary>
        public CheckBoxContentView(string sIsCompOff)
        {
            try
            {
                InitializeComponent();

                imgchecked.IsVisible = false;
                imgunChecked.IsVisible = true;

                AllowTap = false;
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Methods

        protected override void OnPropertyChanged(string propertyName = null)
        {
            try
            {
                // The images are switched only for IsChecked; because SetValue raises no change
                // for an equal value, setting the current value leaves them as they are.
                if (propertyName == "IsChecked")
                {
                    imgchecked.IsVisible = IsChecked;
                    imgunChecked.IsVisible = !IsChecked;
                }

                base.OnPropertyChanged(propertyName);
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Defaults to false, so taps do nothing until AllowTap is set to true.
        /// </summary>
        public static readonly BindableProperty AllowTapProperty = BindableProperty.Create("AllowTap", typeof(bool),
            typeof(CheckBoxContentView), false, propertyChanged: null, defaultBindingMode: BindingMode.TwoWay);

        public bool AllowTap
        {
            get
            {
                try
                {
                    return (bool)GetValue(AllowTapProperty);
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    SetValue(AllowTapProperty, value);
                }
                catch (Exception ex)
                {
                }
            }
        }

        #endregion

        #region Methods

        private void Grid_Tapped(object sender, EventArgs e)
        {
            if (AllowTap)
            {
                IsChecked = !IsChecked;
                // Sent after the toggle, so subscribers get the new state; tapping an unchecked
                // box sends true.
                MessagingCenter.Send(this, "Checked", IsChecked);
            }
        }

        #endregion
    }
}
