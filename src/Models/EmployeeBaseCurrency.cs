/*
 * Data shapes for an employee's base currency: EmployeeBaseResponseObject wraps
 * EmpBaseCurrencyresponse, which wraps the employee ID and currency pair, and derives from the
 * generic ServiceResponseObject typed to itself.
 */
namespace JalveTo.Models
{
    public class EmployeeBaseCurrency
    {
        public string EmployeeID { get; set; }
        public string BaseCurrency { get; set; }
    }

    public class EmpBaseCurrencyresponse
    {
        public EmployeeBaseCurrency EmployeeBaseCurrency { get; set; }
    }

    public class EmployeeBaseResponseObject : JalveTo.Models.Generics.ServiceResponseObject<EmployeeBaseResponseObject>
    {
        public EmpBaseCurrencyresponse EmpBaseCurrencyresponse { get; set; }
    }
}
