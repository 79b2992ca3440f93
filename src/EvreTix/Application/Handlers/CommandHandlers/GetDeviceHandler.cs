/*
 * Returns every device record linked to the person in a GetDeviceQuery, as a list of entities with
 * no mapping to a response type.
 */
using MediatR;
using EvreTix.Application.Commands.Device;
using EvreTix.Application.Queries;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.CommandHandlers
{
    public class GetDeviceHandler : IRequestHandler<GetDeviceQuery, List<Core.Entities.Device>>
    {
        private readonly IDeviceRepository _deviceRepository;

        public GetDeviceHandler(IDeviceRepository deviceRepository)
        {
            _deviceRepository = deviceRepository;
        }
        public async Task<List<Core.Entities.Device>> Handle(GetDeviceQuery request, CancellationToken cancellationToken)
        {
            // The PersonId filter runs in the repository, and ToList copies the result into the
            // list type that the query contract returns.
            var response = await _deviceRepository.GetAsync(p => p.PersonId == request.PersonId);
            return response.ToList();
        }
    }
}
