using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;
using JalveTo.Services.DependencyServices;
using JalveTo.Tasks;
using Xamarin.Forms;

namespace JalveTo
{
    /// <summary>
    /// View model of HELP AND SUPPORT: the help document (a PDF the server sends as base64, kept on
    /// the phone as HelpNsupport.pdf) and the support mail address.
    /// </summary>
    public class HelpnSupportVM : BaseViewModel
    {
        private bool disMultiTap = true;
        private string oblelinDomain;

        /// <summary>
        /// True while the help document may be opened; a tap clears it until the open is done.
        /// </summary>
        public bool DisMultiTap
        {
            get { return disMultiTap; }
            set { disMultiTap = value; OnPropertyChanged(nameof(DisMultiTap)); }
        }

        /// <summary>
        /// The address the support mail goes to.
        /// </summary>
        public string OblelinDomain
        {
            get { return oblelinDomain; }
            set { oblelinDomain = value; OnPropertyChanged(nameof(OblelinDomain)); }
        }

        public HelpnSupportVM()
        {
            refreshAsync();
        }

        /// <summary>
        /// Shown again: the document may be opened and the support address is shown.
        /// </summary>
        public void refreshAsync()
        {
            DisMultiTap = true;
            OblelinDomain = Config.NorviRelDomain;
        }

        /// <summary>
        /// The help document from Config.HelpnSupportUrl as base64, or null when it cannot be had.
        /// With updateSavedCopy the copy kept on the phone is replaced by it.
        /// </summary>
        public async Task<string> GetHelpDocumentAsync(bool updateSavedCopy)
        {
            var result = await ServiceProvider.GetHttpService().GetAsync<PDFfromSharepoint>("", Config.HelpnSupportUrl, new StringBuilder(), true, true, false, false);
            var document = string.IsNullOrEmpty(result?.base64string) ? null : result.base64string;
            if (updateSavedCopy && document != null)
            {
                await DependencyService.Get<IFileViewer>().SaveFile("Attachment", "HelpNsupport.pdf", Common.ConvertBase64StringToMemoryStream(document));
            }
            return document;
        }
    }
}
