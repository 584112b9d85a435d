/*
 * Holds only the guid identifying a device kind.
 */
namespace Repository.Models
{
    public class device_kind
    {
        public string device_kind_guid { get; set; }
    }
}
