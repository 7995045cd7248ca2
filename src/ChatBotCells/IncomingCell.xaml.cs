/*
 * A list cell whose layout comes from compiled XAML, with an async handler that reads the text of
 * the tapped button.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using Xamarin.Forms.Xaml;
using JalveTo.Models;

namespace JalveTo.ChatBotCells
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncomingCell : ViewCell
    {
        public IncomingCell()
        {
            InitializeComponent();

        }

        public async Task ButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // A sender that is not a Button gives null here, so reading Text throws
            // NullReferenceException.
            var answer = (sender as Button).Text;
        }
    }

}
