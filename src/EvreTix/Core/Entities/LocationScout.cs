/*
 * Stores a scout's named location as a centre point with radius, amount, optional active flag and
 * appointments, and measures how far any point lies from that centre.
 */
namespace EvreTix.Core.Entities
{
    public class LocationScout
    {
        public long Id { get; set; }
        public long? ScoutId { get; set; }
        public ScoutEntity Scout { get; set; }
        public string Title { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public double Radius { get; set; }
        public double Amount { get; set; }
        public bool? Active { get; set; }
        public ICollection<Appointment> Appointments { get; set; }

        /// <summary>
        /// Great-circle distance in kilometres from this location to the given point.
        /// </summary>
        public double Distance(double lat, double lng)
        {
            double ToRadians(double degrees) => degrees * Math.PI / 180;
            var dLat = ToRadians(lat - Lat);
            var dLng = ToRadians(lng - Long);
            // Haversine term: the squared sine of half the latitude gap plus the longitude gap
            // weighted by both latitudes' cosines.
            var a = Math.Pow(Math.Sin(dLat / 2), 2)
                    + Math.Cos(ToRadians(Lat)) * Math.Cos(ToRadians(lat)) * Math.Pow(Math.Sin(dLng / 2), 2);
            // 6371 km is the mean Earth radius, so points exactly one degree of latitude apart
            // give about 111.2 km.
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }
    }
}
