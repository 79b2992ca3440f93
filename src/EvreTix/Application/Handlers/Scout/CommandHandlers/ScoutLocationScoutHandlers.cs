/*
 * Lets a scout list, create, edit and delete their locations, each with coordinates, radius,
 * title, active flag and amount. Any change to an existing location first loads it and compares
 * its ScoutId with the requesting scout, returning NoAcess on a mismatch. Otherwise the repository
 * performs the delete, add or update, and a Success response carries the result. The list handler
 * maps every location of the scout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Commands.Scout.LocationScout;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class DeleteLocationScoutHandler  : IRequestHandler<DeleteLocationScoutCommand, CommandResponse>
    {
        private readonly ILocationScoutRepository _locationScoutRepository;

        public DeleteLocationScoutHandler(ILocationScoutRepository locationScoutRepository)
        {
            _locationScoutRepository = locationScoutRepository;
        }
        public async Task<CommandResponse> Handle(DeleteLocationScoutCommand request, CancellationToken cancellationToken)
        {
            var locationScout = (await _locationScoutRepository.GetByIdAsync(request.Id));
            // When no location is found, the null-conditional yields null. That does not equal a
            // ScoutId that has a value, so the request ends in NoAcess instead of a delete.
            if(locationScout?.ScoutId  == request.ScoutId)
            {
                await _locationScoutRepository.DeleteAsync(locationScout);
                return new Success() {Success = true, Message = "" };
            }

             return new NoAcess();


        }
    }

    public class GetAllLocationScoutHandler : IRequestHandler<GetLocationScoutCommand, List<LocationScoutResponse>>
    {
        private readonly ILocationScoutRepository _locationScoutRepository;

        public GetAllLocationScoutHandler(ILocationScoutRepository locationScoutRepository)
        {
            _locationScoutRepository = locationScoutRepository;
        }
        public async Task<List<LocationScoutResponse>> Handle(GetLocationScoutCommand request, CancellationToken cancellationToken)
        {
            // Maps every location of the scout whether active or not, and an empty result gives an
            // empty list.
            var entities = (await _locationScoutRepository.GetByScoutId(request.ScoutId)).Select(p =>
            {
              
                return LocationScoutMapper.Mapper.Map<LocationScoutResponse>(p);
            }).ToList();

            return entities;
           
        }
    }

    public class RegisterLocationScoutHandler : IRequestHandler<AddLocationScoutCommand, CommandResponse>
    {
        private readonly ILocationScoutRepository _locationScoutRepository;

        public RegisterLocationScoutHandler(ILocationScoutRepository locationScoutRepository)
        {
            _locationScoutRepository = locationScoutRepository;
        }

       

        public async Task<CommandResponse> Handle(AddLocationScoutCommand request, CancellationToken cancellationToken)
        {

           // The entity is built first for both paths. On an edit it only carries the new values,
           // which are then copied onto the stored record.
           var locationScoutEntity = new Core.Entities.LocationScout()
            {
                Lat = request.Lat,
                Long = request.Long,
                Radius = request.Radius,
                ScoutId = request.ScoutId,
                Title = request.Title,
                Active = request.Active,
                Amount = request.Amount,

            };

            Core.Entities.LocationScout locationScoutResult = null;
           // No Id means create, and the new entity is added with the request's ScoutId as its
           // owner.
           if(!request.Id.HasValue)
            {
              locationScoutResult = await _locationScoutRepository.AddAsync(locationScoutEntity);
            }
           else
            {
                var existing = await _locationScoutRepository.GetByIdAsync(request.Id.Value);
                // A missing record and one belonging to another scout both give NoAcess, so an
                // edit never creates a location.
                if (existing == null || existing.ScoutId != request.ScoutId)
                {
                    return new NoAcess();
                }

                // ScoutId is not copied, so an edit cannot hand a location to another scout.
                existing.Lat = locationScoutEntity.Lat;
                existing.Long = locationScoutEntity.Long;
                existing.Radius = locationScoutEntity.Radius;
                existing.Title = locationScoutEntity.Title;
                existing.Active = locationScoutEntity.Active;
                existing.Amount = locationScoutEntity.Amount;
               await _locationScoutRepository.UpdateAsync(existing);
               // The stored entity is returned rather than the carrier built above, which has no
               // Id set, so the response holds the record with its Id.
               locationScoutResult = existing;
            }

            return new Success() { Data = locationScoutResult};
        }
    }
}
