namespace EvreTix.FcmPusher
{
    /// <summary>
    /// The title and body of the push sent for a notification type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PushNotifAttribute : Attribute
    {
        public string Title { get; set; }
        public string Body { get; set; }
    }
}
