/*
 * Models the create-expense reply: GetObjectFromJson parses it, and response.CreateExpense carries
 * the returned value as one string.
 */
using Newtonsoft.Json;
using JalveTo.Models.Generics;
using Newtonsoft.Json.Converters;

namespace JalveTo.Models.APIRequestResponse.Response
{
    public class Response
    {
        public string CreateExpense { get; set; }
    }

    public class CreateExpenseReponse: ServiceResponseObject<CreateExpenseReponse>
    {
        public Response response { get; set; }
    }
}
