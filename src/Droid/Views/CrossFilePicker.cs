/*
 * Implements ICrossFilePicker by awaiting FilePicker's plugin-based picker and returning its
 * result unchanged.
 */
using System;
using System.Threading.Tasks;
using JalveTo.Views.ViewUtilities;

namespace JalveTo.Droid.Views
{
    public class CrossFilePicker : ICrossFilePicker
    {
        public async Task<FilePickedResult> PickFile()
        {
            return await FilePicker.PickFileUsingPlugin();
        }
    }
}
