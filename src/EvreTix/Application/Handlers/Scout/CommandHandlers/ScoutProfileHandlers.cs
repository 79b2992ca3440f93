/*
 * Handlers for a scout's profile and club connections. A profile edit overwrites five fields and
 * replies with the updated scout. A club connection is a file on disk plus a database row that
 * holds its path. Adding one writes the file before the row, and deleting one removes the row
 * before the file. Deletes are allowed only for the scout whose ScoutEntityId matches.
 */
using MediatR;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using EvreTix.Core.Repositories.Base;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class EditScoutHandler : IRequestHandler<EditScoutCommand, ScoutResponse>
    {
        private readonly IScoutRepository _scoutRepository;

        public EditScoutHandler(IScoutRepository scoutRepository)
        {
            _scoutRepository = scoutRepository;
        }
        public async Task<ScoutResponse> Handle(EditScoutCommand request, CancellationToken cancellationToken)
        {
            var entity = await _scoutRepository.GetByIdAsync(request.ScoutId);
            // All five fields are overwritten, so a null in the request replaces a stored value.
            entity.Email = request.Email;
            entity.TalentId = request.TalentId;
            entity.ClubConnection = request.ClubConnection;
            entity.Lat = request.Lat;
            entity.Long = request.Long;
            await _scoutRepository.UpdateAsync(entity);
            // The reply is mapped from the same in-memory entity that was just saved.
            return ScoutMapper.Mapper.Map<ScoutResponse>(entity);
        }
    }

    public class GetAllClubConnectionsHandler : IRequestHandler<GetAllClubConnectionsCommand, List<ClubConnections>>
    {
        private readonly IRepository<ClubConnections, long> _clubConnectionsRepository;

        public GetAllClubConnectionsHandler(IRepository<ClubConnections, long> clubConnectionsRepository)
        {
            _clubConnectionsRepository = clubConnectionsRepository;
        }
        public async Task<List<ClubConnections>> Handle(GetAllClubConnectionsCommand request, CancellationToken cancellationToken)
        {
            return (await _clubConnectionsRepository.GetAsync(p => p.ScoutEntityId == request.ScoutEntityId)).ToList();
        }
    }

    public class AddClubConnectionsHandler : IRequestHandler<AddClubConnectionsCommand, CommandResponse>
    {
        private readonly IRepository<ClubConnections, long> _clubConnectionsRepository;

        public AddClubConnectionsHandler(IRepository<ClubConnections, long> clubConnectionsRepository)
        {
            _clubConnectionsRepository = clubConnectionsRepository;
        }
        public async Task<CommandResponse> Handle(AddClubConnectionsCommand request, CancellationToken cancellationToken)
        {
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(request.BaseVirtualPath);
            // GetExtension keeps the leading dot. For example, an upload named report.pdf becomes
            // a name like <guid>.pdf, and a name with no extension becomes the bare GUID. The
            // client's file name is not kept.
            var filePath = Path.Combine(request.BaseVirtualPath, Guid.NewGuid() + Path.GetExtension(request.File.FileName));
            // The stream is closed at the end of this block, so the file is complete before its
            // row is added.
            using (var stream = File.Create(filePath))
            {
                await request.File.CopyToAsync(stream, cancellationToken);
            }
            var entity = await _clubConnectionsRepository.AddAsync(new ClubConnections
            {
                ScoutEntityId = request.ScoutEntityId,
                Title = request.Title,
                FilePath = filePath
            });
            // The new row, including the path it was saved under, goes back to the caller in Data.
            return new Success() { Id = entity.Id, Data = entity };
        }
    }

    public class DeleteClubConnectionsHandler : IRequestHandler<DeleteClubConnectionsCommand, CommandResponse>
    {
        private readonly IRepository<ClubConnections, long> _clubConnectionsRepository;

        public DeleteClubConnectionsHandler(IRepository<ClubConnections, long> clubConnectionsRepository)
        {
            _clubConnectionsRepository = clubConnectionsRepository;
        }
        public async Task<CommandResponse> Handle(DeleteClubConnectionsCommand request, CancellationToken cancellationToken)
        {
            var entity = await _clubConnectionsRepository.GetByIdAsync(request.Id);
            // A missing connection and one belonging to another scout both give NoAcess, so the
            // caller cannot tell the two apart.
            if (entity is null || entity.ScoutEntityId != request.ScoutEntityId)
            {
                return new NoAcess();
            }
            await _clubConnectionsRepository.DeleteAsync(entity);
            // File.Delete does nothing when the file is already gone, but it throws when the
            // folder itself is missing.
            File.Delete(entity.FilePath);
            return new Success();
        }
    }
}
