/*
 * Loads one player by its id through the player repository and maps the entity to a PlayerResponse
 * with the shared PlayerMapper.
 */
using MediatR;
using EvreTix.Application.Commands.Player;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.CommandHandlers.Player
{
    public class GetPlayerHandler : IRequestHandler<GetPlayerCommand, PlayerResponse>
    {
        private readonly IPlayerRepository _playerRepository;

        public GetPlayerHandler(IPlayerRepository playerRepository)
        {
            _playerRepository = playerRepository;
        }
        public async Task<PlayerResponse> Handle(GetPlayerCommand request, CancellationToken cancellationToken)
        {
            var result = await _playerRepository.GetByIdAsync(request.PlayerId);
            // Whatever GetByIdAsync returns, including nothing for an unknown id, goes straight to
            // the mapper, and no separate not-found response is built here.
            return PlayerMapper.Mapper.Map<PlayerResponse>(result);
        }
    }
}
