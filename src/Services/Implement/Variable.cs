/*
 * Maps a variable table row: its type, key and value.
 */
namespace Repository.Services.Implement
{
    public class Variable
    {
        public string System_type { get; set; }
        public string System_key { get; set; }
        public string system_value { get; set; }
    }
}
