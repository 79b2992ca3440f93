/*
 * Response shapes filled from entities by name-matching mapping. The entities' navigation
 * properties are left out, except that the scout response nests a person response carrying only
 * the id.
 */
namespace EvreTix.Application.Responses
{
    public class PersonResponse
    {
        /// <summary>
        /// Nullable here while Person.Id is not, so a person mapped from an entity always has a
        /// value.
        /// </summary>
        public Guid? Id { get; set; }
    }

    public class PlayerResponse
    {
        public long Id { get; set; }
        public Guid PersonId { get; set; }
        /// <summary>
        /// Null when no wallet value is recorded. The account test sets 30 in the database and
        /// reads it back through the player profile.
        /// </summary>
        public double? Wallet { get; set; }
    }

    public class ScoutResponse
    {
        public long Id { get; set; }
        public Guid PersonId { get; set; }
        public PersonResponse Person { get; set; }
        public string Email { get; set; }
        public string TalentId { get; set; }
        public string ClubConnection { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public bool Accepted { get; set; }
    }

    /// <summary>
    /// Mirrors Appointment field for field, without its Player, LocationScout and Report
    /// navigations. StartTime and EndTime stay separate from Time, which carries the day.
    /// </summary>
    public class AppointmentReponse
    {
        public long Id { get; set; }
        public long ScoutId { get; set; }
        public long PlayerId { get; set; }
        public long? LocationScoutId { get; set; }
        public int Status { get; set; }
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
    }

    public class ReportResponse
    {
        public long Id { get; set; }
        public long AppoinmentId { get; set; }
        public long ScoutId { get; set; }
        public DateTime ReportDateTime { get; set; }
        public string StrengthsText { get; set; }
        public string AreasImproveText { get; set; }
        public string SummaryText { get; set; }
        public int Status { get; set; }
        public bool IsSave { get; set; }
    }

    /// <summary>
    /// Amount and PlayerAmount are both filled from the entity's Amount by LocationScoutMapper.
    /// </summary>
    public class LocationScoutResponse
    {
        public long Id { get; set; }
        public long? ScoutId { get; set; }
        public string Title { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public double Radius { get; set; }
        public double Amount { get; set; }
        public bool? Active { get; set; }
        /// <summary>
        /// The price the player pays for a visit at this location.
        /// </summary>
        public double PlayerAmount { get; set; }
    }
}
