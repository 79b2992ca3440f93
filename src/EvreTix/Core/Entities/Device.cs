/*
 * Push target of one app install. PersonId is nullable so a device can be stored without a person,
 * as an anonymous client does in the account test.
 */
namespace EvreTix.Core.Entities
{
    public class Device
    {
        public long Id { get; set; }
        public Guid? PersonId { get; set; }
        public string DeviceId { get; set; }
        public string FcmToken { get; set; }
    }
}
