/*
 * A terms text entry with its id and type label.
 */
namespace Repository.Models
{
    public class Terms
    {
        public int termsId { get; set; }
        public string type { get; set; }
        public string content { get; set; }
    }
}
