/*
 * Plain data holders: the content and routing of a push message, and the device identifier with
 * its FCM token that a client sends.
 */
namespace EvreTix.Application.Model
{
    public class PushMessageModel
    {
        public string Title { get; set; }
        public string MessageBody { get; set; }
        public object Data { get; set; }
        public int Type { get; set; }
        public string ClientType { get; set; }
    }

    public class InputDeviceModel
    {
        public string DeviceId { get; set; }
        public string FcmToken { get; set; }
    }
}
