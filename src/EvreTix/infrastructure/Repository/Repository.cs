/*
 * Generic EF Core repository over one entity set of ScoutDBContext. The entity repositories
 * inherit it and reach the context through the protected field. Reads run a query each time, and
 * every write calls SaveChangesAsync itself, so each add, update or delete is its own save.
 */
using System.Linq.Expressions;
using EvreTix.Core.Caching;
using EvreTix.Core.Repositories.Base;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;

namespace EvreTix.infrastructure.Repository
{
    /// <summary>
    /// Base repository over one table of ScoutDBContext; every change is saved at once.
    /// </summary>
    public class Repository<T, TId> : IRepository<T, TId> where T : class
    {
        protected readonly ScoutDBContext _dbContext;

        public Repository(ScoutDBContext dbContext, Func<CacheTech, ICacheService> cacheService)
        {
            _dbContext = dbContext;
        }

        public async Task<IReadOnlyList<T>> GetAsync(Expression<Func<T, bool>> predicate)
        {
            return await _dbContext.Set<T>().Where(predicate).ToListAsync();
        }

        public async Task<T> GetByIdAsync(TId id)
        {
            // FindAsync returns an entity this context already tracks without querying; otherwise
            // it loads the entity by key, or returns null when none exists.
            return await _dbContext.Set<T>().FindAsync(id);
        }

        public async Task<T> AddAsync(T entity)
        {
            var entry = _dbContext.Set<T>().Add(entity);
            try
            {
                await _dbContext.SaveChangesAsync();
            }
            catch
            {
                // A failed add leaves the context clean for what the request does next.
                entry.State = EntityState.Detached;
                throw;
            }
            // The same instance is returned, now carrying any key EF Core wrote back after the
            // insert, which callers read as the new Id.
            return entity;
        }

        public async Task UpdateAsync(T entity)
        {
            // Marks every property as modified and attaches the entity if it is untracked, so all
            // columns are written, not only the changed ones.
            _dbContext.Entry(entity).State = EntityState.Modified;
            await _dbContext.SaveChangesAsync();
        }

        public async Task DeleteAsync(T entity)
        {
            _dbContext.Set<T>().Remove(entity);
            await _dbContext.SaveChangesAsync();
        }
    }
}
