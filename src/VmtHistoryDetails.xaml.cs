/*
 * Shows one visitor request: the page creates its own view model, asks it for the request by id,
 * and writes fixed captions and the request's fields into named labels. Loading starts from the
 * constructor without being awaited, so the labels fill in after the page exists.
 */
using JalveTo.Services;
using JalveTo.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JalveTo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VmtHistoryDetails : ContentPage
    {
        VMTLIstViewModel vm;
        public VmtHistoryDetails(string requestId)
        {
            InitializeComponent();
            // The same instance is stored in vm and used as the binding context, so LoadRequest
            // queries the object the page binds to.
            BindingContext = this.vm = new VMTLIstViewModel();
            // The constructor returns before the request data arrives.
            LoadRequest(requestId);
        }

        /// <summary>
        /// Fetches the request and writes its captions and values into the page's labels.
        /// </summary>
        async void LoadRequest(string requestId)
        {
            // When GetRequestData yields null, an empty RequestDetailsById stands in so every
            // assignment below runs on its default fields.
            var r = await vm.GetRequestData(requestId) ?? new Models.VMTRequest.RequestDetailsById();
            Visitorname.Text = r.visitor_first_name + " " + r.visitor_last_name;
            Visitorid.Text = r.visitor_id.ToString();
            VisitoremailValue.Text = r.visitor_email;
            // For example, request_id 42 shows "Request #42".
            ReqIdValue.Text = "Request #" + r.request_id;
            StatusLbl.Text = "Status"; StatusValue.Text = r.request_status;
            CompanyLbl.Text = "Company"; CompanyValue.Text = r.visitor_company;
            FacilityLbl.Text = "Facility"; FacilityValue.Text = r.facility_desc;
            ToMeetLbl.Text = "To Meet"; ToMeetValue.Text = r.to_meet_person_emp_name;
            VisitorTypeLbl.Text = "Visitor Type"; TypeValue.Text = r.visitor_type;
            DateFromLbl.Text = "From"; DateFromValue.Text = r.visit_date_from_label;
            DateToLbl.Text = "To"; DateToValue.Text = r.visit_date_to_label;
            ContactNumberLbl.Text = "Contact Number"; ContactValue.Text = r.visitor_contact_number.ToString();
            RefmLbl.Text = "Workplace Management"; RefmValue.Text = r.refm_approver_emp_name;
            IsmsLbl.Text = "ISMS"; IsmsValue.Text = r.isms_approver_emp_name;
        }
    }
}
