/*
 * Holds one scout's written report on an appointment: strengths, areas to improve and summary
 * texts, a timestamp, an integer status and a save flag.
 */
namespace EvreTix.Core.Entities
{
    public class Report
    {
        public long Id { get; set; }
        public long AppoinmentId { get; set; }
        public Appointment Appointment { get; set; }
        public long ScoutId { get; set; }
        public DateTime ReportDateTime { get; set; }
        public string StrengthsText { get; set; }
        public string AreasImproveText { get; set; }
        public string SummaryText { get; set; }
        public int Status { get; set; }
        public bool IsSave { get; set; }
    }
}
