/*
 * All three list queries go through GetWithLocation, so they differ only in the filter they apply.
 * Each call runs a fresh database query and builds the list before returning.
 */
using System.Linq.Expressions;
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;

namespace EvreTix.infrastructure.Repository
{
    /// <summary>
    /// Repository for appointments; the list queries load each appointment's location.
    /// </summary>
    public class AppointmentRepository : Repository<Appointment, long>, IAppointmentRepository
    {
        public AppointmentRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }

        public Task<IEnumerable<Appointment>> GetByPlayerIdAsync(Expression<Func<Appointment, bool>> predicate)
        {
            return GetWithLocation(predicate);
        }

        public Task<IEnumerable<Appointment>> GetByScoutAsync(Expression<Func<Appointment, bool>> predicate)
        {
            return GetWithLocation(predicate);
        }

        public Task<IEnumerable<Appointment>> GetByScoutIdAsync(long scoutId)
        {
            // A scout with no appointments yields an empty list rather than null.
            return GetWithLocation(p => p.ScoutId == scoutId);
        }

        private async Task<IEnumerable<Appointment>> GetWithLocation(Expression<Func<Appointment, bool>> predicate)
        {
            // Include loads each appointment's LocationScout in the same query. Player and Report
            // are not loaded, so they stay null unless the context already tracks them.
            return await _dbContext.Appointment.Include(p => p.LocationScout).Where(predicate).ToListAsync();
        }
    }
}
