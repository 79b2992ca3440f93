/*
 * Player repository that adds a lookup by the owning person's id.
 */
using EvreTix.Core.Caching;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using infrastructure.Data;
using Microsoft.EntityFrameworkCore;

namespace EvreTix.infrastructure.Repository
{
    public class PlayerRepository : Repository<Player, long>, IPlayerRepository
    {
        public PlayerRepository(ScoutDBContext context, Func<CacheTech, ICacheService> cacheService)
            : base(context, cacheService)
        {
        }

        public Task<Player> GetByPersonIdAsync(Guid personId)
        {
            // Returns null when the person has no player profile. A found player comes back
            // without its Person or appointments loaded.
            return _dbContext.Player.FirstOrDefaultAsync(p => p.PersonId == personId);
        }
    }
}
