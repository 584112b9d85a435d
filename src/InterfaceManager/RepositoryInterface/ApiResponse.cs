using System.Net;
using Domain.Shared.Enums;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// What every repository call answers: status, success flag, message, message type and data.
    /// Data is an object because calls with nothing to return hand back an empty object.
    /// </summary>
    public class ApiResponse<T>
    {
        public HttpStatusCode StatusCode { get; }
        public bool IsSuccess { get; }
        public string Message { get; }
        public MessageType MessageType { get; }
        public object Data { get; }

        public ApiResponse(HttpStatusCode statusCode, bool isSuccess, string message, MessageType messageType, object data)
        {
            StatusCode = statusCode;
            IsSuccess = isSuccess;
            Message = message;
            MessageType = messageType;
            Data = data;
        }
    }
}
