/*
 * Result shapes returned by handlers: a general response whose Success flag defaults to false,
 * subclasses that preset success or a no-access refusal, and the status of a registered client.
 */
namespace EvreTix.Application.Responses
{
    public class CommandResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Id { get; set; }
        public object Data { get; set; }
        public string StatusCode { get; set; }

        public bool IsSuccess() => Success;
    }

    /// <summary>
    /// Only sets the flag; Id and Data stay null unless the caller fills them, as the transaction
    /// handler does with the new key.
    /// </summary>
    public class Success : CommandResponse
    {
        public Success()
        {
            Success = true;
        }
    }

    public class NoAcess : CommandResponse
    {
        public NoAcess()
        {
            Success = false;
            Message = "You have no access to this item!";
        }
    }

    public class ClientStatusResponse
    {
        public bool Accepted { get; set; }
        public long? PlayerId { get; set; }
        public long? ScoutId { get; set; }
        public string RegisterType { get; set; }
        public bool Registred { get; set; }
    }
}
