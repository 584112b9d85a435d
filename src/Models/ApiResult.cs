/*
 * Generic response envelope pairing a code and message with a typed payload.
 */
namespace Repository.Models
{
    public class ApiResult<T>
    {
        public string Code { get; set; }

        public string Msg { get; set; }

        public T Data { get; set; }
    }
}
