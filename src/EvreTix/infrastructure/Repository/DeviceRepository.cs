/*
 * Device repository that adds nothing to the generic create, read, update and delete operations of
 * Repository.
 */
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using infrastructure.Data;

namespace EvreTix.infrastructure.Repository
{
    public class DeviceRepository : Repository<Device, long>, IDeviceRepository
    {
        public DeviceRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }
    }
}
