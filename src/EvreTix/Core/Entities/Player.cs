/*
 * Player profile tied to a Person by PersonId, with an optional wallet balance and the player's
 * appointments.
 */
namespace EvreTix.Core.Entities
{
    public class Player
    {
        public long Id { get; set; }
        public Guid PersonId { get; set; }
        public Person Person { get; set; }
        public double? Wallet { get; set; }
        public ICollection<Appointment> Appointment { get; set; }
    }
}
