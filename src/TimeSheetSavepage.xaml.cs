/*
 * Copies a picker's chosen category onto the view-model entry whose row id matches the picker's
 * bound TimeEntry.
 */
using System;
using System.Linq;
using JalveTo.Services;
using JalveTo.Views.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JalveTo
{
    public partial class TimeSheetSavepage : ContentPage
    {
        public async void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // Any exception, such as no matching row or no selection, is caught and discarded.
            try
            {
                var picker = sender as Picker;
                // Pickers not bound to a TimeEntry are ignored.
                var item = picker.BindingContext as TimeEntry;
                if (item != null)
                {
                    rowid= item.RowId;
                 var itemSource= viewModel.UICollection.Where(s => s.RowId == rowid).FirstOrDefault();
                    itemSource.SelectedCategory = picker.SelectedItem.ToString();
                }


            }
            catch (Exception)
            {
            }
        }
    }
}
