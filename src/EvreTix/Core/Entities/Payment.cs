/*
 * Payment records and the scout transactions that tie a payment to one appointment and one scout.
 * A payment links to its appointment only by a nullable id, while a ScoutTransaction holds both
 * ids and navigations for its appointment, scout and payment.
 */
using EvreTix.Core.Enums;

namespace EvreTix.Core.Entities
{
    public class Payment
    {
        public long Id { get; set; }
        public int Action { get; set; }
        public double Amount { get; set; }
        public long? LocationScoutId { get; set; }
        public Guid PersonId { get; set; }
        public string Token { get; set; }
        public PaymentStatus Status { get; set; }
        public long? AppointmentId { get; set; }
    }

    public class ScoutTransaction
    {
        public long Id { get; set; }
        public long AppointmentId { get; set; }
        public Appointment Appointment { get; set; }
        public long ScoutId { get; set; }
        public ScoutEntity Scout { get; set; }
        public long PaymentId { get; set; }
        public Payment Payment { get; set; }
    }
}
