/*
 * Person repository that adds a lookup by phone number.
 */
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;

namespace EvreTix.infrastructure.Repository
{
    public class PersonRepository : Repository<Person, Guid>, IPersonRepository
    {
        public PersonRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }

        public Task<Person> GetPersonByPhoneNumber(string phone)
        {
            // Returns the first person whose Phone equals phone exactly, or null. The value is not
            // trimmed or reformatted first.
            return _dbContext.Person.FirstOrDefaultAsync(p => p.Phone == phone);
        }
    }
}
