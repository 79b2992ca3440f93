/*
 * Reports whether a person has registered as a player, a scout or both. It looks up both
 * repositories with the same PersonId and folds the two results into one ClientStatusResponse.
 */
using MediatR;
using EvreTix.Application.Queries;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.QueryHandlers
{
    public class GetStatusQuery : IRequestHandler<GetAdminStatusQuery, ClientStatusResponse>
    {
        private readonly IPlayerRepository _playerRepository;
        private readonly IScoutRepository _scoutRepository;

        public GetStatusQuery(IPlayerRepository playerRepository, IScoutRepository scoutRepository)
        {
            _playerRepository = playerRepository;
            _scoutRepository = scoutRepository;
        }
        public async Task<ClientStatusResponse> Handle(GetAdminStatusQuery request, CancellationToken cancellationToken)
        {
            var Player = await _playerRepository.GetByPersonIdAsync(request.PersonId);
            var Scout = await _scoutRepository.GetByPersonIdAsync(request.PersonId);
            if(Player is not null || Scout is not null)
            {
                return new ClientStatusResponse()
                {
                    Accepted = Scout?.Accepted ?? true,
                    PlayerId = Player?.Id,
                    ScoutId = Scout?.Id,
                    RegisterType = Scout is not null ? "Scout" : "Player",
                    Registred = true
                };
            }
            // When neither record is found, only Registred is set to false and the other fields
            // keep their defaults.
            return new ClientStatusResponse()
            {
                Registred = false
            };
        }
    }
}
