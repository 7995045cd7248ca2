/*
 * Request body shaped {"PO":{...}} with consumer, oprid and showimg strings.
 */
namespace JalveTo.Models
{
    public class PO
    {
        public string consumer { get; set; }
        public string oprid { get; set; }
        public string showimg { get; set; }
    }
    public class PendingPO
    {
        public PO PO { get; set; }
    }
}
