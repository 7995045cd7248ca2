using System.Collections.Generic;

namespace JalveTo.Models
{
    /// <summary>
    /// One asset issued to the employee, as the asset service lists it; IsVisible is the row's
    /// expanded state, kept only on the device.
    /// </summary>
    public class EmployeeAssetDetail
    {
        public string assetId { get; set; }
        public string assetDescription { get; set; }
        public string IssuedDate { get; set; }
        public string empProjectName { get; set; }
        public string empAccountName { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool IsVisible { get; set; }
    }

    public class AssetDetails
    {
        public List<EmployeeAssetDetail> employeeAssetDetails { get; set; }
    }
}
