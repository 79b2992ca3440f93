using EvreTix.Core.Base;
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace EvreTix.infrastructure.Repository
{
    /// <summary>
    /// Repository for scout payment transactions with their appointment, scout and payment loaded.
    /// </summary>
    public class ScoutTransactionRepository : Repository<ScoutTransaction, long>, IScoutTransactionRepository
    {
        public ScoutTransactionRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }


        public async Task<IEnumerable<ScoutTransaction>> GetScoutTransaction(PagedQueryRequest pagingParam, Expression<Func<ScoutTransaction, bool>> expression)
        {
            // 1-based page: page 1 skips nothing. Paging is applied after the filter and an ordering
            // by Id, before includes, so pages neither overlap nor miss rows.
            int skip = (pagingParam.Page - 1) * pagingParam.Size;
            var result = await _dbContext.ScoutTransaction.Where(expression)
                .OrderBy(p => p.Id)
                .Skip(skip).Take(pagingParam.Size)
                .Include(p => p.Appointment)
                .ThenInclude(p => p.LocationScout)
                .Include(p => p.Scout)
                .Include(p => p.Payment)
                .ToListAsync();
            return result;
        }
    }
}
