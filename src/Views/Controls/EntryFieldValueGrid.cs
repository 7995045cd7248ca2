/*
 * Keeps the inherited Value in step with text typed into ValueField and rejects any edit longer
 * than MaxLength.
 */
using Xamarin.Forms;

namespace JalveTo.Views.Controls
{
    public class EntryFieldValueGrid : FieldValueGrid
    {
        public EntryFieldValueGrid()
        {
            Initialize();
        }
        void Initialize()
        {
            ValueField.TextChanged += (s, e) =>
            {
                if (Value != e.NewTextValue)
                {
                    // Restores the old text. Editing is false while ValueField.Text is rewritten,
                    // so the TextChanged raised by that write skips the copy into Value. For
                    // example, with MaxLength 10, an 11th character is undone.
                    if (e.NewTextValue.Length > MaxLength)
                    {
                        Editing = false;
                        Value = e.OldTextValue;
                        ValueField.Text = Value;
                        Editing = true;
                        return;
                    }
                }
                if (Editing)
                {
                    if (Value != e.NewTextValue)
                    {

                        Value = e.NewTextValue;
                        ValueField.Text = Value;
                    }
                }
                Editing = true;
            };
        }
        public override View GetView()
        {
            return this;
        }
    }
}
