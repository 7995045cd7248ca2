using System.Collections.Generic;

namespace JalveTo.Models
{
    /// <summary>
    /// Answer of Config.GetEmpBasicInfoUrl: the basic details of the employee asked for.
    /// </summary>
    public class EmployeeBasicInfoResp
    {
        public EmployeeBasicInfo employeeBasicInfo { get; set; }
    }

    public class EmployeeBasicInfo
    {
        public List<EmpDetail> empDetails { get; set; }
    }

    /// <summary>
    /// Which time modules the employee may use.
    /// </summary>
    public class EmpDetail
    {
        public bool isTimesheetEnabled { get; set; }
        public bool isCompOffEnabled { get; set; }
    }
}
