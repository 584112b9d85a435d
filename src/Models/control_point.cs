/*
 * Pairs a point's name with the text displayed for it.
 */
namespace Repository.Models
{
    public class control_point
    {
        public string name { get; set; }

        public string displayName { get; set; }
    }
}
