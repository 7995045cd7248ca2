namespace JalveTo.Models
{
    /// <summary>
    /// A partner of the partner list (Partnerlist), named like a service of ServiceList.
    /// </summary>
    public class Partners
    {
        public string Name { get; set; }
    }
}
