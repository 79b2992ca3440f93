/*
 * Registers a player record for an existing person and returns the stored player mapped to
 * PlayerResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Scout.Authenticate;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers;

public class RegisterPlayerHandler: IRequestHandler<RegisterPlayerCommand, PlayerResponse>
{
    private readonly IPlayerRepository _playerRepository;

    public RegisterPlayerHandler(IPlayerRepository playerRepository)
    {
        _playerRepository = playerRepository;
    }


    public async Task<PlayerResponse> Handle(RegisterPlayerCommand request, CancellationToken cancellationToken)
    {
        // PersonId is nullable and read with .Value, so a request without it throws
        // InvalidOperationException before anything is stored.
        var playerEntity = new Core.Entities.Player()
        {
            PersonId = request.PersonId.Value,
        };

        var playerResult = await _playerRepository.AddAsync(playerEntity);
        
        return PlayerMapper.Mapper.Map<PlayerResponse>(playerResult);

    }
}
