// Stand-in for src/Droid's CrossFilePicker: picks a file as the phone does, through the app's own
// FilePicker (which uses the file picker plug-in's stand-in).
using System.Threading.Tasks;
using JalveTo.Views.ViewUtilities;
using Xamarin.Forms;

[assembly: Dependency(typeof(JalveTo.Host.CrossFilePicker))]

namespace JalveTo.Host
{
    public class CrossFilePicker : ICrossFilePicker
    {
        public Task<FilePickedResult> PickFile() => FilePicker.PickFileUsingPlugin();
    }
}
