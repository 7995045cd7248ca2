/*
 * RMresult binds the JSON key rmchnageResponse to rmchnageResult, which carries a message, a
 * status code and a boolean success flag.
 */
namespace JalveTo.Models
{
	public class RMresult
	{
		[Newtonsoft.Json.JsonProperty("rmchnageResponse")]
		public rmchnageResult rmchnageResult { get; set; }
	}
	public class rmchnageResult
	{
		public string message { get; set; }
		public string statusCode { get; set; }
		public bool success { get; set; }
	}

}
