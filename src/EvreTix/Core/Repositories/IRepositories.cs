/*
 * Per-entity repository contracts that add lookups to the generic IRepository. All are keyed by
 * long except people, who use a Guid. Several take an expression predicate, so the caller shapes
 * the filter while the implementation decides which related data to load. The paged lookups take a
 * PagedQueryRequest to select the page.
 */
using System.Linq.Expressions;
using EvreTix.Core.Base;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories.Base;

namespace EvreTix.Core.Repositories
{
    public interface IPersonRepository : IRepository<Person, Guid>
    {
        /// <summary>
        /// PersonRepository returns null when no person has this phone.
        /// </summary>
        Task<Person> GetPersonByPhoneNumber(string phone);
    }

    public interface IPlayerRepository : IRepository<Player, long>
    {
        Task<Player> GetByPersonIdAsync(Guid personId);
    }

    public interface IDeviceRepository : IRepository<Device, long>
    {
    }

    public interface IAppointmentRepository : IRepository<Appointment, long>
    {
        Task<IEnumerable<Appointment>> GetByPlayerIdAsync(Expression<Func<Appointment, bool>> predicate);
        Task<IEnumerable<Appointment>> GetByScoutAsync(Expression<Func<Appointment, bool>> predicate);
        Task<IEnumerable<Appointment>> GetByScoutIdAsync(long scoutId);
    }

    public interface IScoutRepository : IRepository<ScoutEntity, long>
    {
        /// <summary>
        /// personId is nullable to match ScoutEntity.PersonId.
        /// </summary>
        Task<ScoutEntity> GetByPersonIdAsync(Guid? personId);
        Task<ScoutEntity> GetScout(Expression<Func<ScoutEntity, bool>> expression);
        Task<IEnumerable<ScoutEntity>> GetScouts(Expression<Func<ScoutEntity, bool>> expression, PagedQueryRequest pagedQuery);
    }

    public interface IReportRepository : IRepository<Report, long>
    {
        Task<IEnumerable<Report>> GetByPlayer(Expression<Func<Report, bool>> expression);
        Task<Report> GetByAppointmentIdPlayer(long id);
        Task<Report> GetByIdScout(long id);
        Task<IEnumerable<Report>> GetReportAdminPaging(Expression<Func<Report, bool>> expression, PagedQueryRequest pagedQuery);
    }

    public interface ILocationScoutRepository : IRepository<LocationScout, long>
    {
        Task<IEnumerable<LocationScout>> GetByScoutId(long? scoutId);
        Task<IEnumerable<LocationScout>> GetByScoutIdInclude(long? scoutId);
        /// <summary>
        /// Takes a search centre and a maximum distance in addition to the paging parameters.
        /// </summary>
        Task<List<LocationScout>> GetAllSearchLocationScoutAsync(PagedQueryRequest pagingParam, double sLatitude, double sLongitude, double MaxDistance);
    }

    public interface IScoutTransactionRepository : IRepository<ScoutTransaction, long>
    {
        /// <summary>
        /// GetAllScoutTransactionScoutHandler passes its own request as pagingParam and a ScoutId
        /// filter as expression.
        /// </summary>
        Task<IEnumerable<ScoutTransaction>> GetScoutTransaction(PagedQueryRequest pagingParam, Expression<Func<ScoutTransaction, bool>> expression);
    }
}
