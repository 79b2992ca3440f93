/*
 * Generic data-access contract. Predicates are expressions so that a database-backed
 * implementation can translate them into queries.
 */
using System.Linq.Expressions;

namespace EvreTix.Core.Repositories.Base
{
    public interface IRepository<T, TId> where T : class
    {
        Task<IReadOnlyList<T>> GetAsync(Expression<Func<T, bool>> predicate);
        Task<T> GetByIdAsync(TId id);
        Task<T> AddAsync(T entity);
        Task UpdateAsync(T entity);
        Task DeleteAsync(T entity);
    }
}
