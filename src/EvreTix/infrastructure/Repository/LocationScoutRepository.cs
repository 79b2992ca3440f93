/*
 * Reads LocationScout rows through the shared scout database context, either filtered by scout id
 * or together with their scout, person, club connections and appointments. The search method
 * builds on the private include query, loads every row into memory, then keeps active ones, sorts
 * them by distance from the given point and pages the result there.
 */
using EvreTix.Core.Base;
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;

namespace EvreTix.infrastructure.Repository
{
    public class LocationScoutRepository : Repository<LocationScout, long>, ILocationScoutRepository
    {
        public LocationScoutRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }


        public async Task<IEnumerable<LocationScout>> GetByScoutId(long? scoutId)
        {
            return await _dbContext.LocationScout.Where(p => p.ScoutId == scoutId).ToListAsync();
        }

        public async Task<IEnumerable<LocationScout>> GetByScoutIdInclude(long? scoutId)
        {
            return await _dbContext.LocationScout
                .Where(p => p.ScoutId == scoutId)
                .Include(p => p.Scout)
                .ThenInclude(p => p.Person)
                .Include(p => p.Appointments)
                .ToListAsync();
        }

        /// <summary>
        /// Scout is included twice so that both its ClubConnections and its Person paths are
        /// loaded.
        /// </summary>
        private IQueryable<LocationScout> GetSearchLocationScoutQuery()
        {
            return _dbContext.LocationScout
               .Include(p => p.Scout)
               .ThenInclude(p => p.ClubConnections)
               .Include(p => p.Scout)
               .ThenInclude(p => p.Person)
               .Include(p => p.Appointments);
        }

        public async Task<List<LocationScout>> GetAllSearchLocationScoutAsync(PagedQueryRequest pagingParam, double sLatitude, double sLongitude, double MaxDistance)
        {
            var locations = await GetSearchLocationScoutQuery().ToListAsync();
            // Pages are 1-based, so page 1 skips nothing and page 3 with size 20 skips 40 rows.
            int skip = (pagingParam.Page - 1) * pagingParam.Size;
            // Rows at equal distance are ordered by descending Id, so their order stays the same
            // between pages.
            var result = locations.Where(p => p.Active == true)
                .OrderBy(p => p.Distance(sLatitude, sLongitude))
                .ThenByDescending(p => p.Id)
                .Skip(skip)
                .Take(pagingParam.Size)
                .ToList();
            return result;


        }
    }
}
