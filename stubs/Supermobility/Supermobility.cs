// Stand-in for the Supermobility library: the reporting-change notification that RMDetailPage can
// be opened with, the Azure custom API it reports to, and its local store of mail flows and
// attachments. Only the members RMDetailPage calls. The store keeps each notification's status in
// memory and writes attachments to a folder under the temporary directory; the Azure service and
// the toast are interfaces that the phone registers (none is registered here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Supermobility.Models;

namespace Supermobility.Models
{
    public class ReportingChangeData
    {
        public string country { get; set; }
        public string employeeId { get; set; }
        public string displayName { get; set; }
    }

    /// <summary>
    /// A pending reporting-manager change as the notification carries it.
    /// </summary>
    public class ImcCurrentPendingDataInput
    {
        public string id { get; set; }
        public string message { get; set; }
        public string messageId { get; set; }
        public string messageStatus { get; set; }
        public string photo { get; set; }
        public string displayName { get; set; }
        public string employeeId { get; set; }
        public string supervisorName { get; set; }
        public string department { get; set; }
        public string location { get; set; }
        public string company { get; set; }
        public string extension { get; set; }
        public string faxNumber { get; set; }
        public string mobile { get; set; }
        public string minManagerName { get; set; }
        public string maxManagerName { get; set; }
        public string categoryManagerName { get; set; }
        public DateTime reportingChangeDate { get; set; }
        public string reportingChangeComment { get; set; }
        public List<ReportingChangeData> reportingChangeData { get; set; } = new List<ReportingChangeData>();
    }

    public class EmailAttachments
    {
        public string name { get; set; }
        /// <summary>
        /// The file's bytes as base64 text.
        /// </summary>
        public string Attachment { get; set; }
    }

    public static class NotificationStatus
    {
        public const string APPROVED = "APPROVED";
        public const string REJECTED = "REJECTED";
    }
}

namespace Supermobility.Services.API
{
    public interface IApiClient
    {
    }
}

namespace Supermobility.Services.AzureCustomService
{
    using Supermobility.Services.API;

    public interface IAzureCustomService
    {
        Task UpdateActionPerformed(string id, string status);
        Task<string> InvokedCustomApiPostAsync(string api, Dictionary<string, object> data);
        /// <summary>
        /// The message as JSON, with its attachments.
        /// </summary>
        Task<string> GetUnReadMessages(IApiClient apiClient, string messageId);
    }
}

namespace Supermobility.Helpers
{
    public interface IToast
    {
        void LongAlert(string message);
    }

    public class AuthUser
    {
        public string CinetsEmpId { get; set; }
        public string UserID { get; set; }
        public string DisplayName { get; set; }
    }

    public static class IMCConstants
    {
        public static readonly string attachmentPath = Path.Combine(Path.GetTempPath(), "OUTLOOK attachments") + Path.DirectorySeparatorChar;
    }

    public static class SemaphoreSlimSalesforceAttachmentCall
    {
        public static readonly SemaphoreSlim MyMobileSemaphore = new SemaphoreSlim(1, 1);
    }

    public static class JsonToObject
    {
        /// <summary>
        /// The attachments of a message given as JSON: {"attachments":[{"name":..,"Attachment":..}]}.
        /// </summary>
        public static List<EmailAttachments> AttachMsgConvert(string message)
        {
            var parsed = string.IsNullOrEmpty(message) ? null : JsonConvert.DeserializeAnonymousType(message, new { attachments = new List<EmailAttachments>() });
            return parsed?.attachments ?? new List<EmailAttachments>();
        }
    }

    /// <summary>
    /// The local store of mail flows: a status per notification id, the signed-in user, and the
    /// attachments kept per message.
    /// </summary>
    public static class DbHelperMethods
    {
        static readonly Dictionary<string, string> flows = new Dictionary<string, string>();
        static readonly Dictionary<string, List<EmailAttachments>> attachments = new Dictionary<string, List<EmailAttachments>>();

        public static AuthUser CurrentUser { get; set; } = new AuthUser();

        public static AuthUser GetCurrentUser() => CurrentUser;

        public static string GetStatus(string id) => flows.TryGetValue(id, out var status) ? status : null;

        public static void UpdatemailFlow(string id, string status, string type) => flows[id] = status;

        public static void UpdatemailFlowSTatus(string id, string status) => flows[id] = status;

        public static Task<bool> UpdateToServicenocw(string id, string status)
        {
            flows[id] = status;
            return Task.FromResult(true);
        }

        public static void AddAttachments(string messageId, List<EmailAttachments> list) => attachments[messageId] = list;

        public static Task<List<EmailAttachments>> GetAttachementsWithBLogs(string empId, string messageId) =>
            Task.FromResult(attachments.TryGetValue(messageId, out var list) ? list : new List<EmailAttachments>());

        public static Task<List<EmailAttachments>> GetEmailAttachmentsWithBLogs(string empId, string messageId) => Task.FromResult(new List<EmailAttachments>());

        public static Task<List<EmailAttachments>> GetValueEmailAttachmentsWithBLogs(string empId, string messageId) => Task.FromResult(new List<EmailAttachments>());

        public static Task<List<EmailAttachments>> GetAttachementsWithBLogsValue(string empId, string messageId) => Task.FromResult(new List<EmailAttachments>());

        /// <summary>
        /// Writes each attachment to its name under IMCConstants.attachmentPath.
        /// </summary>
        public static Task SaveAttachments(List<EmailAttachments> list)
        {
            Directory.CreateDirectory(IMCConstants.attachmentPath);
            foreach (var item in list)
                File.WriteAllBytes(IMCConstants.attachmentPath + item.name, Convert.FromBase64String(item.Attachment ?? ""));
            return Task.CompletedTask;
        }
    }
}
