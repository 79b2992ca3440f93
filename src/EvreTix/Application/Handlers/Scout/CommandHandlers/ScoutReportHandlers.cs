/*
 * Handlers for a scout's reports: reading one report, setting its IsSave flag, and listing saved,
 * in-review and rejected reports. The single-report handlers load the report by id and compare its
 * ScoutId, replying null or NoAcess when it differs. The list handlers pass GetByPlayer a
 * predicate that reaches the scout through Appointment.LocationScout.ScoutId. Each result is then
 * mapped with ReportMapper, and the reply is an empty list when nothing matches.
 */
using MediatR;
using EvreTix.Application.Commands.Scout.Report;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetScoutReportHandler : IRequestHandler<GetScoutReportCommand, ReportResponse>
    {
        private readonly IReportRepository _reportRepository;

        public GetScoutReportHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }
        public async Task<ReportResponse> Handle(GetScoutReportCommand request, CancellationToken cancellationToken)
        {
            var entity = await _reportRepository.GetByIdScout(request.Id);
            // A missing report and another scout's report both give null.
            if (entity is null || entity.ScoutId != request.ScoutId)
            {
                return null;
            }
            return ReportMapper.Mapper.Map<ReportResponse>(entity);
        }
    }

    public class ChangeIsSaveHandler : IRequestHandler<ChangeIsSaveCommand, CommandResponse>
    {
        private readonly IReportRepository _reportRepository;

        public ChangeIsSaveHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }
        public async Task<CommandResponse> Handle(ChangeIsSaveCommand request, CancellationToken cancellationToken)
        {
            var entity = await _reportRepository.GetByIdAsync(request.Id);
            if (entity is null || entity.ScoutId != request.ScoutId)
            {
                return new NoAcess();
            }
            // Only IsSave changes. The report's texts and status are left as they are.
            entity.IsSave = request.IsSave;
            await _reportRepository.UpdateAsync(entity);
            return new Success() { Id = entity.Id };
        }
    }

    public class GetAllIsSaveHandler : IRequestHandler<GetAllIsSaveCommand, List<ReportResponse>>
    {
        private readonly IReportRepository _reportRepository;

        public GetAllIsSaveHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }
        public async Task<List<ReportResponse>> Handle(GetAllIsSaveCommand request, CancellationToken cancellationToken)
        {
            // In these lists a report counts as the scout's when its appointment's location
            // belongs to that scout, rather than by the report's own ScoutId.
            return (await _reportRepository.GetByPlayer(p => p.IsSave && p.Appointment.LocationScout.ScoutId == request.ScoutId))
                .Select(p => ReportMapper.Mapper.Map<ReportResponse>(p)).ToList();
        }
    }

    public class GetAllScoutReportInReviewHandler : IRequestHandler<GetAllScoutReportInReviewCommand, List<ReportResponse>>
    {
        private readonly IReportRepository _reportRepository;

        public GetAllScoutReportInReviewHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }
        public async Task<List<ReportResponse>> Handle(GetAllScoutReportInReviewCommand request, CancellationToken cancellationToken)
        {
            // For example, this scout's reports with statuses 3, 5 and 6 give two results: the
            // ones with 3 and 6.
            return (await _reportRepository.GetByPlayer(p => (p.Status == 3 || p.Status == 6) && p.Appointment.LocationScout.ScoutId == request.ScoutId))
                .Select(p => ReportMapper.Mapper.Map<ReportResponse>(p)).ToList();
        }
    }

    public class GetAllScoutRejectedHandler : IRequestHandler<GetAllScoutRejectedCommand, List<ReportResponse>>
    {
        private readonly IReportRepository _reportRepository;

        public GetAllScoutRejectedHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }
        public async Task<List<ReportResponse>> Handle(GetAllScoutRejectedCommand request, CancellationToken cancellationToken)
        {
            // Only Status 5 is matched, through the same appointment-location link to the scout.
            return (await _reportRepository.GetByPlayer(p => p.Status == 5 && p.Appointment.LocationScout.ScoutId == request.ScoutId))
                .Select(p => ReportMapper.Mapper.Map<ReportResponse>(p)).ToList();
        }
    }
}
