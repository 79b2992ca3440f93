/*
 * Reads ScoutEntity rows through the shared scout database context: one scout by person id, one
 * scout matching a caller's filter, or one page of matching scouts. The filtered lookups also load
 * club connections and the person; the lookup by person id loads neither.
 */
using EvreTix.Core.Base;
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using EvreTix.FcmPusher;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace EvreTix.infrastructure.Repository
{
    public class ScoutRepository : Repository<ScoutEntity, long>, IScoutRepository
    {
        public ScoutRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }
        public Task<ScoutEntity> GetByPersonIdAsync(Guid? personId)
        {
            // Returns null when no scout has this person id; if several match, the first one the
            // database returns is taken.
            return _dbContext.Scout.Where(p => p.PersonId == personId).FirstOrDefaultAsync();
        }
        public Task<ScoutEntity> GetScout( Expression<Func<ScoutEntity, bool>> expression)
        {
            // No ordering is applied, so when several scouts match, which one comes back is not
            // fixed by this query; null means no match.
            return _dbContext.Scout.Where(expression)
                 .Include(p => p.ClubConnections)
                  .Include(p => p.Person)
                 .FirstOrDefaultAsync();
        }

        public async Task<IEnumerable<ScoutEntity>> GetScouts(Expression<Func<ScoutEntity, bool>> expression, PagedQueryRequest pagedQuery)
        {
            // 1-based paging: page 2 with size 10 skips 10 rows. Rows are ordered by Id before Skip,
            // so pages neither overlap nor miss rows.
            int skip = (pagedQuery.Page - 1) * pagedQuery.Size;
            return await _dbContext.Scout
                 .Where(expression)
                  .OrderBy(p => p.Id)
                  .Skip(skip).Take(pagedQuery.Size)
                  .Include(p=>p.ClubConnections)
                 .Include(p=>p.Person)
                 .ToListAsync();
        }
    }
}
