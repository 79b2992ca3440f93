/*
 * Entities that carry only a long key: an admin, a config row and billing information.
 */
namespace EvreTix.Core.Entities
{
    public class Admin
    {
        public long Id { get; set; }
    }

    public class Config
    {
        public long Id { get; set; }
    }

    public class BillingInformation
    {
        public long Id { get; set; }
    }
}
