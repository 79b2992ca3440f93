/*
 * Creates a scout record for a person who already exists. The scout starts with Accepted set to
 * false and its profile fields taken from the command. The saved entity is then mapped to a
 * ScoutResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Authenticate;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers;

public class RegisterScoutHandler: IRequestHandler<RegisterScoutCommand, ScoutResponse>
{
    private readonly IScoutRepository _scoutRepository;

    public RegisterScoutHandler(IScoutRepository scoutRepository)
    {
      _scoutRepository = scoutRepository;
    }


    public async Task<ScoutResponse> Handle(RegisterScoutCommand request, CancellationToken cancellationToken)
    {
        // Reading PersonId.Value below throws InvalidOperationException when the command has no
        // PersonId.
        var scoutEntity = new Core.Entities.ScoutEntity()
        {
            PersonId = request.PersonId.Value,
            Email = request.Email,
            TalentId = request.TalentId,
            ClubConnection = request.ClubConnection,
            Long = request.Long,
            Lat = request.Lat,
            Accepted = false
        };

        var scout = await _scoutRepository.AddAsync(scoutEntity);

        // The reply is mapped from the entity that AddAsync returned.
        return ScoutMapper.Mapper.Map<ScoutResponse>(scout);
    }
}
