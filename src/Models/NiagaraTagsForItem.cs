/*
 * Same tag, path and name fields as ImpNiaItem but without check_status, describing one point.
 */
namespace Repository.Models
{
    public class NiagaraTagsForItem
    {
        public string device_area_tag { get; set; }
        public string device_building_tag { get; set; }
        public string device_system_tag { get; set; }
        public string device_name_tag { get; set; }
        public string device_point_name { get; set; }
        public string full_name { get; set; }
        public string parent_path { get; set; }
    }
}
