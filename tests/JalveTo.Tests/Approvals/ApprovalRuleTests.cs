/*
 * Checks the rules behind the approval jobs directly on view models, pages and models, without
 * going through the screens. The tests cover which approval types the menu hides, the field checks
 * of an office access request, the visitor phone and weekend checks, the supervisor rule of a
 * reporting change, and how service order codes become words. Several tests set static state
 * (App.GetMenuItems, RMDetailsSet.SupervisorName, DbHelperMethods.CurrentUser) before building the
 * object they check; the menu list is put back in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalveTo.Host;
using JalveTo.Models;
using JalveTo.ViewModels;
using Xunit;

namespace JalveTo.Tests.Approvals
{
    /// <summary>
    /// The rules the approval jobs rest on: which approvals are listed, the checks of a request
    /// before it is sent, and how the server's codes are shown.
    /// </summary>
    public class ApprovalRuleTests : IClassFixture<Api>
    {
        /// <summary>
        /// No canned answers are loaded here; the tests call the rules directly.
        /// </summary>
        public ApprovalRuleTests(Api api)
        {
            api.Clear();
            HostPlatform.CreateApp();
        }

        [Fact]
        public void Approval_types_that_the_menu_hides_are_not_listed()
        {
            // The menu names differ in case from the listed types (Purchase Request against
            // PURCHASE REQUEST), so the hidden types are expected to be matched regardless of
            // case. Types not named, such as PO APPROVAL, stay in the list.
            App.GetMenuItems = new List<ExternalMenus>
            {
                new ExternalMenus { ParentTile = "My Approvals", MenuName = "Purchase Request" },
                new ExternalMenus { ParentTile = "My Approvals", MenuName = "eSettlement Approval" },
            };
            try
            {
                var types = new ApprovalsViewModel().GetApprovals().Select(a => a.type).ToList();

                Assert.DoesNotContain("PURCHASE REQUEST", types);
                Assert.DoesNotContain("eSETTLEMENT APPROVAL", types);
                Assert.Contains("PO APPROVAL", types);
                Assert.Contains("SO FINANCE APPROVAL", types);
            }
            finally
            {
                // App.GetMenuItems is static, so it is reset to null for the other tests.
                App.GetMenuItems = null;
            }
        }

        [Fact]
        public void Office_access_request_flags_each_missing_field_and_dates_out_of_order()
        {
            var vm = new OARVM();
            // With no values at all, each required field raises its own flag and the submit popup
            // stays hidden.
            vm.StartDate = vm.EndDate = null;
            vm.SubmitPopCommand.Execute(null);
            Assert.True(vm.IsErrorPhoneNumber && vm.IsErrorLocation && vm.IsErrorApprover && vm.IsErrorProject
                && vm.IsErrorReason && vm.IsErrorStartDate && vm.IsErrorEndDate);
            Assert.False(vm.IsSubmitVisible);

            // Every field is now set, but the end date (2 May) is a day before the start date (3
            // May), which flags both dates. Both the text dates and the Actual dates are set.
            vm = new OARVM { PhoneNumber = "9876543210", StartDate = "2024-05-03", EndDate = "2024-05-02" };
            vm.SelectedLocation = new OARFacility { facilityId = "F1" };
            vm.SelectedItemForReason = new OARReason { value = "R1" };
            vm.projectSelectedItem = new AllocationDetail { projectId = "P7" };
            vm.selectedApproverItem = new OARProjectManager { approverId = "M1" };
            vm.ActualStartDate = new DateTime(2024, 5, 3);
            vm.ActualEndDate = new DateTime(2024, 5, 2);
            vm.SubmitPopCommand.Execute(null);
            Assert.True(vm.IsErrorStartDate && vm.IsErrorEndDate);
            Assert.False(vm.IsSubmitVisible);

            // A one-day range, with the start equal to the end, passes.
            vm.ActualEndDate = vm.ActualStartDate;
            vm.SubmitPopCommand.Execute(null);
            Assert.True(vm.IsSubmitVisible);

            // Another project: the approver of the first is no longer picked.
            vm.ProjectSelectedItem = new AllocationDetail { projectId = "P8" };
            // The capitalized ProjectSelectedItem is assigned here, unlike the lowercase
            // projectSelectedItem above, and changing it drops the chosen approver, so the
            // approver flag is raised again.
            vm.SubmitPopCommand.Execute(null);
            Assert.True(vm.IsErrorApprover);
        }

        [Fact]
        public void Visitor_phone_numbers_and_personal_visit_days_are_checked()
        {
            var page = new VMTReqCreateDetails("sam@visitor.com");

            // Digits may come with a plus sign, spaces, parentheses and hyphens; letters or null
            // fail.
            Assert.True(page.ValidatePhone("+1 555 123 4567"));
            Assert.True(page.ValidatePhone("(555) 123-4567"));
            Assert.False(page.ValidatePhone("12ab"));
            Assert.False(page.ValidatePhone(null));
            // 9 March 2024 is a Saturday and 11 March 2024 is a Monday, so CheckWeekend is true
            // only for the first.
            Assert.True(page.CheckWeekend(new DateTime(2024, 3, 9)));
            Assert.False(page.CheckWeekend(new DateTime(2024, 3, 11)));
            // An address with a subdomain and a four-letter ending passes.
            Assert.True(new VMTCreateRequest().CheckEmail("sam@mail.visitor.info"));
        }

        [Fact]
        public void Reporting_change_needs_a_supervisor_and_sends_the_picked_date()
        {
            // A supervisor name of only whitespace counts as none: the placeholder is shown and
            // the button stays off.
            RMDetailsSet.SupervisorName = " ";
            var vm = new RMDetailPageViewModel();
            vm.refresh();
            // Both forms of the name carry two leading spaces.
            Assert.Equal("  --Select--", vm.ManagerName);
            Assert.False(vm.ButtonVal);

            vm.Date = new DateTime(2024, 6, 17);
            RMDetailsSet.SupervisorName = "Omar Haddad";
            vm.refresh();
            Assert.Equal("  Omar Haddad", vm.ManagerName);
            Assert.True(vm.ButtonVal);
            // The picked date, 17 June 2024, is sent in yyyy-MM-dd form.
            Assert.Equal("2024-06-17", vm.effectiveDateConverted);
        }

        [Fact]
        public void Reporting_change_notification_lets_only_its_supervisor_submit()
        {
            // The supervisor is given as id-name, with E900 first.
            var notice = new Supermobility.Models.ImcCurrentPendingDataInput
            {
                id = "N1", message = "Reporting change for E300", supervisorName = "E900-Omar Haddad",
                reportingChangeDate = DateTime.Today,
            };
            // The user's CinetsEmpId, E900, matches the id before the hyphen, so the submit button
            // is on.
            Supermobility.Helpers.DbHelperMethods.CurrentUser = new Supermobility.Helpers.AuthUser { CinetsEmpId = "E900", UserID = "Omar Haddad", DisplayName = "Omar Haddad" };

            Assert.True(new RMDetailPage(notice, true, null).ButtonVal);

            // Another user, though the message names U10006, is only told who may accept it.
            Xamarin.Forms.DependencyService.Register<Supermobility.Helpers.IToast, Toasts>();
            notice.message = "Reporting change for E300, raised by U10006";
            Supermobility.Helpers.DbHelperMethods.CurrentUser = new Supermobility.Helpers.AuthUser { CinetsEmpId = "E401", UserID = "Mia Wong", DisplayName = "Mia Wong" };
            // E401 is not the supervisor, so the button stays off whatever the message says.
            Assert.False(new RMDetailPage(notice, true, null).ButtonVal);
        }

        class Toasts : Supermobility.Helpers.IToast
        {
            /// <summary>
            /// Does nothing, so no alert appears during the test.
            /// </summary>
            public void LongAlert(string message) { }
        }

        [Theory]
        [InlineData("AP", "O O", "Approval Pending", "Open")]
        [InlineData("SB", "C", "Submitted", "C")]
        public void Service_order_codes_are_shown_as_words(string approval, string status, string approvalShown, string statusShown)
        {
            // AP and SB become words, and the status O O becomes Open, while C, which has no word
            // here, is shown as it is.
            var order = new Models.SO_HDR { AprovalStatus = approval, SOStatus = status };

            Assert.Equal(approvalShown, order.ApprovalStatus);
            Assert.Equal(statusShown, order.SO_Status);
        }
    }
}
