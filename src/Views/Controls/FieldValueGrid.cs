/*
 * Base of a form field: a Grid with two auto-sized rows, the title label above and an ImageEntry
 * below, both styled by dynamic resources. Title, Value and IsEditable push their values to these
 * children through property-changed callbacks, while HasErrors acts through OnPropertyChanged
 * instead. Marking the field required re-coerces the title so it gains a leading "*". Subclasses
 * supply their own view through GetView.
 */
using JalveTo.Resources;
using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    /// <summary>
    /// A titled field of the expense forms: the title above, the value entry below. A required
    /// field's title starts with "*". The kinds of field (text, date, list, currency) build on it.
    /// </summary>
    public abstract class FieldValueGrid : Grid
    {
        /// <summary>
        /// Coercion runs before the callback, so the label gets the starred text: a required
        /// "Amount" becomes "*Amount", "*Amount" stays as it is, and a null title stays null.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title), typeof(string), typeof(FieldValueGrid), default(string),
            propertyChanged: (b, o, n) => ((FieldValueGrid)b).TitleLabel.Text = (string)n,
            coerceValue: (b, v) => ((FieldValueGrid)b).IsFieldRequired && v is string s && !s.StartsWith("*") ? "*" + s : v);

        public static readonly BindableProperty ValueProperty = BindableProperty.Create(
            nameof(Value), typeof(string), typeof(FieldValueGrid), default(string), BindingMode.TwoWay,
            propertyChanged: (b, o, n) =>
            {
                var field = (FieldValueGrid)b;
                // Only a differing text is written, so a value equal to what the entry already
                // shows leaves the entry untouched.
                if (field.ValueField.Text != (string)n)
                    field.ValueField.Text = (string)n;
            });

        /// <summary>
        /// A read-only field stops taking touches by making the grid input-transparent.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(
            nameof(IsEditable), typeof(bool), typeof(FieldValueGrid), true,
            propertyChanged: (b, o, n) => ((FieldValueGrid)b).InputTransparent = !(bool)n);

        /// <summary>
        /// No callback here: the placeholder change is made in OnPropertyChanged.
        /// </summary>
        public static readonly BindableProperty HasErrorsProperty = BindableProperty.Create(
            nameof(HasErrors), typeof(bool), typeof(FieldValueGrid), false);

        private bool _isFieldRequired;

        public Label TitleLabel { get; }
        public ImageEntry ValueField { get; }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public bool HasErrors
        {
            get => (bool)GetValue(HasErrorsProperty);
            set => SetValue(HasErrorsProperty, value);
        }

        public bool IsFieldRequired
        {
            get => _isFieldRequired;
            set
            {
                _isFieldRequired = value;
                // Re-runs the title coercion so the star also appears when Title was set first;
                // clearing the flag leaves an existing star, since coercion only ever adds one.
                CoerceValue(TitleProperty);
            }
        }

        public FieldValueType Type { get; set; }

        /// <summary>
        /// The status part of a chosen project ("Active" or "Inactive").
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Defaults to int.MaxValue, i.e. no length limit unless one is set.
        /// </summary>
        public int MaxLength { get; set; } = int.MaxValue;

        /// <summary>
        /// Cleared while a too long edit is undone, so that the undo is not taken as an edit.
        /// </summary>
        protected bool Editing { get; set; } = true;

        protected FieldValueGrid()
        {
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            TitleLabel = new Label();
            TitleLabel.SetDynamicResource(StyleProperty, "Label_Normal");
            ValueField = new ImageEntry();
            ValueField.SetDynamicResource(StyleProperty, "Entry_Normal");
            Grid.SetRow(TitleLabel, 0);
            Grid.SetRow(ValueField, 1);
            Children.Add(TitleLabel);
            Children.Add(ValueField);
        }

        public abstract View GetView();

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // ValueField is null while the base constructor raises changes. When HasErrors turns
            // true the entry shows Constants.CanNotBeEmpty as its placeholder, and false clears
            // any placeholder.
            if (propertyName == nameof(HasErrors) && ValueField != null)
                ValueField.Placeholder = HasErrors ? Constants.CanNotBeEmpty : string.Empty;
        }
    }
}
