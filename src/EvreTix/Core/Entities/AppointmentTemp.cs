namespace EvreTix.Core.Entities
{
    /// <summary>
    /// A booking held while its PayPal order waits for the player's approval.
    /// </summary>
    public class AppointmentTemp
    {
        public long Id { get; set; }
        public long ScoutId { get; set; }
        public long PlayerId { get; set; }
        public long? LocationScoutId { get; set; }
        public DateTime Time { get; set; }
        public TimeOnly StartTime { get; set; }
        public TimeOnly EndTime { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public string Address { get; set; }
        public int Age { get; set; }
        public string Fixture { get; set; }
        public string PlayerName { get; set; }
        public string PlayerTeam { get; set; }
        public string Representative { get; set; }
        public int ShirtNumber { get; set; }
        public string Team { get; set; }
        public int Status { get; set; }
        public string Token { get; set; }
        public long PaymentId { get; set; }
        /// <summary>
        /// The part of the price taken from the player's wallet, given back if the payment is canceled.
        /// </summary>
        public double Wallet { get; set; }
    }
}
