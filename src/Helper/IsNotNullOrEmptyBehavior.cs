/*
 * Attached to an Entry, this behavior subscribes to the entry's text changes and sets IsValid to
 * whether the new text is non-empty. Detaching unsubscribes, so later changes no longer reach it.
 */
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// Tells whether the entry it is attached to holds any text: IsValid follows every change.
    /// </summary>
    public class IsNotNullOrEmptyBehavior : Behavior<Entry>
    {
        /// <summary>
        /// Starts false and changes only on a text change, so an entry with preset text reads
        /// invalid until it is edited.
        /// </summary>
        public static readonly BindableProperty IsValidProperty =
            BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(IsNotNullOrEmptyBehavior), false);

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            private set { SetValue(IsValidProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            // Whitespace counts as text: "  " makes IsValid true.
            IsValid = !string.IsNullOrEmpty(args.NewTextValue);
        }
    }
}
