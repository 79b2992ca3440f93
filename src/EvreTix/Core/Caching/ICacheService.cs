/*
 * Cache technology selector and an empty cache service contract, handed to repositories through a
 * factory.
 */
namespace EvreTix.Core.Caching
{
    public enum CacheTech
    {
        Memory,
    }

    public interface ICacheService
    {
    }
}
