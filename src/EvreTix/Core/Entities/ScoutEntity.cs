/*
 * Scout profile tied to an optional Person, with a position, an approval flag, club connection
 * files and the locations the scout serves. Accepted is false for a newly registered scout, as the
 * account test checks.
 */
namespace EvreTix.Core.Entities
{
    public class ScoutEntity
    {
        public long Id { get; set; }
        public Guid? PersonId { get; set; }
        public Person Person { get; set; }
        public string Email { get; set; }
        public string TalentId { get; set; }
        public string ClubConnection { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public bool Accepted { get; set; }
        public ICollection<ClubConnections> ClubConnections { get; set; }
        public ICollection<LocationScout> LocationScouts { get; set; }
    }

    public class ClubConnections
    {
        public long Id { get; set; }
        public long ScoutEntityId { get; set; }
        public string Title { get; set; }
        public string FilePath { get; set; }
    }
}
