/*
 * SalaryInput wraps an employee id under the salarycertificate key; SalaryResponse reads back an
 * hrmsresponse.
 */
namespace JalveTo.Models
{
    public class salarycertificate
    {
        public string empid { get; set; }
    }

    public class SalaryInput
    {
        public salarycertificate salarycertificate { get; set; }
    }

    public class SalaryResponse
    {
        public hrmsresponse hrmsresponse { get; set; }
    }
}
