/*
 * Holds one expense attachment: its names, MIME type, owning expense ID, client and server paths,
 * and the file content as Base64.
 */
namespace JalveTo.Models
{
    public class ExpenseAttachment
    {
		public string Name { get; set; }

		public string MimeType { get; set; }

		public string ExpenseID { get; set; }

		public string ClientPath { get; set; }

		public string ServerPath { get; set; }

		public string FileBase64Data { get; set; }

		public string FileName { get; set; }
    }
}
