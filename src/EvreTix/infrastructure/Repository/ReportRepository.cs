/*
 * Loads Report rows with their appointment and, through it, the location scout, scout and person,
 * or the player and person. Callers can pass a filter expression, look a report up by appointment
 * id or by report id, or read one page of filtered reports ordered by Id. Every query reads
 * through the shared scout database context from the base repository.
 */
using EvreTix.Core.Base;
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;

namespace EvreTix.infrastructure.Repository
{
    public class ReportRepository : Repository<Report, long>, IReportRepository
    {
        public ReportRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }
        public async Task<IEnumerable<Report>> GetByPlayer(Expression<Func<Report, bool>> expression)
        {
            // Appointment is included a second time to start the path through location scout and
            // scout down to person; the filter applies before the rows are loaded.
            return await _dbContext.Report.Include(p => p.Appointment)
                                            .Where(expression)
                                            .Include(p => p.Appointment)
                                            .ThenInclude(p => p.LocationScout)
                                            .ThenInclude(p => p.Scout)
                                            .ThenInclude(p => p.Person)
                                            .ToListAsync();
        }

        public async Task<Report> GetByAppointmentIdPlayer(long id)
        {
            // SingleAsync throws when no report or more than one report matches the appointment
            // id, so callers get an exception rather than null.
            return await _dbContext.Report.Where(p => p.AppoinmentId == id)
                                          .Include(p => p.Appointment)
                                          .ThenInclude(p => p.LocationScout)
                                          .ThenInclude(p => p.Scout)
                                          .ThenInclude(p => p.Person)
                                          .SingleAsync();
        }

        public async Task<Report> GetByIdScout(long id)
        {
            // SingleOrDefaultAsync returns null when no report has this id and throws if more than
            // one matches; both the location scout path and the player-to-person path are loaded.
            return await _dbContext.Report.Where(p=>p.Id == id)
                                          .Include(p => p.Appointment)
                                          .ThenInclude(p => p.LocationScout)
                                          .Include(p => p.Appointment)
                                          .ThenInclude(p => p.Player)
                                          .ThenInclude(p => p.Person)
                                          .SingleOrDefaultAsync();
        }

        public async Task<IEnumerable<Report>> GetReportAdminPaging(Expression<Func<Report, bool>> expression, PagedQueryRequest pagedQuery)
        {
            // Pages are 1-based: page 1 skips nothing, and page 4 with size 25 skips 75 rows.
            int skip = (pagedQuery.Page - 1) * pagedQuery.Size;
            // Rows are ordered by Id before Skip and Take, so pages neither overlap nor miss rows.
            return await _dbContext.Report.Include(p => p.Appointment)
                .ThenInclude(p => p.Player)
                .Where(expression)
                .OrderBy(p => p.Id)
                .Skip(skip).Take(pagedQuery.Size)
                .Include(p => p.Appointment)
                .ThenInclude(p => p.LocationScout)
                .ThenInclude(p => p.Scout)
                .ThenInclude(p => p.Person)
                                            .ToListAsync();
        }
    }
}
