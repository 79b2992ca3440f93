/*
 * Fetches one scout by ScoutId and maps it to ScoutResponse through ScoutMapper.
 */
using MediatR;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.QueryHandlers
{
    public class ScoutHanlder: IRequestHandler<ScoutCommand, ScoutResponse>
    {
        private readonly IScoutRepository _scoutRepository;


        public ScoutHanlder(IScoutRepository scoutRepository)
        {
            _scoutRepository = scoutRepository; 
        }
        public async Task<ScoutResponse> Handle(ScoutCommand request, CancellationToken cancellationToken)
        {
            var result = await _scoutRepository.GetByIdAsync(request.ScoutId);
            // A missing scout is handed to the mapper unchanged, and no not-found response is
            // produced here.
            return ScoutMapper.Mapper.Map<ScoutResponse>(result);

        }
    }
}
