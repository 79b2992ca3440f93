/*
 * Appointment between a scout and a player, with its location, report and the match details for
 * the visit.
 */
namespace EvreTix.Core.Entities
{
    public class Appointment
    {
        public long Id { get; set; }
        public long ScoutId { get; set; }
        public long PlayerId { get; set; }
        public Player Player { get; set; }
        public long? LocationScoutId { get; set; }
        public LocationScout LocationScout { get; set; }
        public Report Report { get; set; }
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

        /// <summary>
        /// Combines the day of Time with StartTime. For example, if Time is some day at 18:30 and
        /// StartTime is 10:00, the result is that day at 10:00, because the time of day in Time is
        /// dropped.
        /// </summary>
        public DateTime StartDateAndTime() => Time.Date.Add(StartTime.ToTimeSpan());
        /// <summary>
        /// Uses the same day as the start, so an EndTime earlier than StartTime does not move the
        /// end to the next day.
        /// </summary>
        public DateTime EndDateAndTime() => Time.Date.Add(EndTime.ToTimeSpan());
    }
}
