/*
 * Plain data holder for a building guid, main and sub system guids and a device number.
 */
namespace Repository.Services.Implement
{
    public class DeviceSubscrip
    {
        public string building_guid { get; set; }
        public string main_system_guid { get; set; }
        public string sub_system_guid { get; set; }
        public string device_number { get; set; }
    }
}
