/*
 * Flat record of a point's area, building, system and name tags, its point name, parent path and
 * full name, and a check status string.
 */
namespace Repository.Models
{
    public class ImpNiaItem
    {
        public string device_area_tag { get; set; }
        public string device_building_tag { get; set; }
        public string device_system_tag { get; set; }
        public string device_name_tag { get; set; }
        public string device_point_name { get; set; }
        public string parent_path { get; set; }
        public string check_status { get; set; }
        public string full_name { get; set; }
    }
}
