/*
 * Returns all status-4 reports on appointments at locations owned by the requesting scout, each
 * mapped to ReportResponse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Scout.Report;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllScoutAcceptedHandler : IRequestHandler<GetAllScoutAcceptedCommand, List<ReportResponse>>
    {
        private readonly IReportRepository _reportRepository;

        public GetAllScoutAcceptedHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }
        public async Task<List<ReportResponse>> Handle(GetAllScoutAcceptedCommand request, CancellationToken cancellationToken)
        {
            // The scout match goes through Appointment.LocationScout, so a report counts for the
            // scout who owns the location rather than through the report's own ScoutId field.
            var entities = (await _reportRepository.GetByPlayer(p => p.Status == 4 && p.Appointment.LocationScout.ScoutId == request.ScoutId)).Select(p =>
            {

                return ReportMapper.Mapper.Map<ReportResponse>(p);
            }).ToList();

            return entities;
        }
    }
}
