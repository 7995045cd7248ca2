// Stand-in for SegmentedControl.FormsPlugin.Abstractions (package SegmentedControl.FormsPlugin, not
// served here): a plain Forms row of options; tapping one selects its index, raises ValueChanged,
// and shows it in the selected colours.
using System;
using System.Linq;
using Xamarin.Forms;

namespace SegmentedControl.FormsPlugin.Abstractions
{
    /// <summary>
    /// The library control is drawn natively by a platform renderer; this stub lays its options out
    /// as Forms buttons in a horizontal StackLayout, giving the selected one TintColor as
    /// background and SelectedTextColor as text, and the others TintColor as text.
    /// </summary>
    public class SegmentedControl : StackLayout
    {
        public static readonly BindableProperty SelectedSegmentProperty = BindableProperty.Create(nameof(SelectedSegment), typeof(int), typeof(SegmentedControl), 0,
            propertyChanged: (b, o, n) => ((SegmentedControl)b).OnSelectedSegmentChanged((int)n));
        public static readonly BindableProperty TintColorProperty = BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(SegmentedControl), Color.Default,
            propertyChanged: (b, o, n) => ((SegmentedControl)b).ShowSelection());
        public static readonly BindableProperty SelectedTextColorProperty = BindableProperty.Create(nameof(SelectedTextColor), typeof(Color), typeof(SegmentedControl), Color.Default,
            propertyChanged: (b, o, n) => ((SegmentedControl)b).ShowSelection());

        public SegmentedControl()
        {
            Orientation = StackOrientation.Horizontal;
        }

        public int SelectedSegment { get => (int)GetValue(SelectedSegmentProperty); set => SetValue(SelectedSegmentProperty, value); }
        public Color TintColor { get => (Color)GetValue(TintColorProperty); set => SetValue(TintColorProperty, value); }
        public Color SelectedTextColor { get => (Color)GetValue(SelectedTextColorProperty); set => SetValue(SelectedTextColorProperty, value); }

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is SegmentedControlOption option)
                option.Clicked += (s, e) => SelectedSegment = Children.IndexOf(option);
            ShowSelection();
        }

        private void OnSelectedSegmentChanged(int newValue)
        {
            ShowSelection();
            ValueChanged?.Invoke(this, new ValueChangedEventArgs { NewValue = newValue });
        }

        private void ShowSelection()
        {
            foreach (var option in Children.OfType<SegmentedControlOption>())
            {
                bool selected = Children.IndexOf(option) == SelectedSegment;
                option.BackgroundColor = selected ? TintColor : Color.Default;
                option.TextColor = selected ? SelectedTextColor : TintColor;
            }
        }
    }

    /// <summary>One option of a SegmentedControl: a button showing its Text.</summary>
    public class SegmentedControlOption : Button
    {
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }
}
