/*
 * Menu entry keyed by building, system and device name tag.
 */
namespace Repository.Models
{
    public class building_menu
    {
        public string building_tag { get; set; }
        public string device_system_tag { get; set; }
        public string device_name_tag { get; set; }
    }
}
