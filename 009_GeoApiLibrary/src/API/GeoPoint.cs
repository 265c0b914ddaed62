/*
 * Result of a forward lookup: coordinates and raw reply text, set only by subclasses.
 */
namespace GeoApiLibrary.API
{
    public class GeoPoint
    {
        public string Json { get; protected set; }
        public double Lat { get; protected set; }
        public double Long { get; protected set; }
    }
}
