/*
 * Behaviour that, while attached to an Entry, checks each text change and trims the text until it
 * holds only digits.
 */
using System.Linq;
using Xamarin.Forms;

namespace JalveTo.Helper
{
    public class NumericValidationBehavior : Behavior<Entry>
    {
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

        /// <summary>
        /// Only the last character is removed, but setting Text raises TextChanged again, so
        /// trimming repeats; "12a" becomes "12", while "a12" is cut down to empty. Whitespace-only
        /// text is skipped.
        /// </summary>
        static void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                bool isValid = args.NewTextValue.ToCharArray().All(x => char.IsDigit(x)); //Make sure all characters are numbers
                ((Entry)sender).Text = isValid ? args.NewTextValue : args.NewTextValue.Remove(args.NewTextValue.Length - 1);
            }
        }
    }
}
