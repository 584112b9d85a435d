/*
 * Plain property carriers for device point readings and for the mapping between database tags and
 * Niagara server tags. None of the classes holds logic. Every value, including readings and the
 * update time, is kept as a string; only NiagaraTags.id and is_used are ints.
 */
namespace Repository.Models
{
    /// <summary>
    /// One point reading. The value sits beside the tag and point names it belongs to, plus the
    /// building and a display name, all as text with no parsing.
    /// </summary>
    public class Device_value
    {
		public string value { get; set; }
		public string tag_name { get; set; }
		public string point_name { get; set; }
		public string building { get; set; }
		public string displayName { get; set; }
	}
    /// <summary>
    /// Carries the same value, tag_name and point_name fields as Device_value, plus a name and the
    /// device_*_tag parts also found in NiagaraTags. It has no building or displayName.
    /// </summary>
    public class Device_item8
    {
        public string name { get; set; }
        public string value { get; set; }
        public string tag_name { get; set; }
        public string device_area_tag { get; set; }
        public string device_building_tag { get; set; }
        public string device_system_tag { get; set; }
        public string device_name_tag { get; set; }
        public string device_floor_tag { get; set; }
        public string device_master_tag { get; set; }
        public string device_last_name_tag { get; set; }
        public string device_serial_tag { get; set; }
        public string point_name { get; set; }
    }
    /// <summary>
    /// Holds db_tags and niagara_tags side by side with the individual tag parts of the device.
    /// atDateTime is a string and is_used an int rather than a bool.
    /// </summary>
    public class NiagaraTags
    {
        /// <summary>
        /// niagara_tags
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 資料層tag
        /// </summary>
        public string db_tags { get; set; }

        /// <summary>
        /// niagara server的tag
        /// </summary>
        public string niagara_tags { get; set; }

        /// <summary>
        /// 區域
        /// </summary>
        public string device_area_tag { get; set; }

        /// <summary>
        /// 建物
        /// </summary>
        public string device_building_tag { get; set; }

        /// <summary>
        /// 系統
        /// </summary>
        public string device_system_tag { get; set; }

        /// <summary>
        /// 樓層
        /// </summary>
        public string device_floor_tag { get; set; }

        /// <summary>
        /// 設備
        /// </summary>
        public string device_name_tag { get; set; }

        /// <summary>
        /// 機號
        /// </summary>
        public string device_master_tag { get; set; }

        /// <summary>
        /// 主設備編號
        /// </summary>
        public string device_last_name_tag { get; set; }

        /// <summary>
        /// 設備編號
        /// </summary>
        public string device_serial_tag { get; set; }

        /// <summary>
        /// 設備名稱
        /// </summary>
        public string device_full_name { get; set; }

        /// <summary>
        /// 更新時間
        /// </summary>
        public string atDateTime { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public int is_used { get; set; }

    }
}
