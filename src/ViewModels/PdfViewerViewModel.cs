using System;
using System.Text;
using System.Threading.Tasks;
using JalveTo.Models;
using JalveTo.Services;

namespace JalveTo.ViewModels
{
    /// <summary>
    /// The document viewer's model: fetches a PDF that a document links to.
    /// </summary>
    public class PdfViewerViewModel : BaseViewModel
    {
        /// <summary>
        /// The linked PDF as base64 text from Config.GetPdfFileUrl; null when it can't be had.
        /// </summary>
        public async Task<string> getPdfFile(string url)
        {
            OperationInProgress = true;
            try
            {
                StringBuilder message = new StringBuilder();
                var result = await ServiceProvider.GetHttpService().GetAsync<PDFfromSharepoint>("?url=" + Uri.EscapeDataString(url ?? ""), Config.GetPdfFileUrl, message);
                return result != null && result.Issuccess ? result.base64string : null;
            }
            finally
            {
                OperationInProgress = false;
            }
        }
    }
}
