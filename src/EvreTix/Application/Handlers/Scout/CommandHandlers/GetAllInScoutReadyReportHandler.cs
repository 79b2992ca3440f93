/*
 * Lists a scout's reports that are still at status 1, and shows those whose appointment has
 * already ended as status 2. The repository filter picks reports by status and by the scout who
 * owns the appointment's location. Each result is then adjusted and mapped to ReportResponse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Scout.Report;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllInScoutReadyReportHandler : IRequestHandler<GetAllInScoutReadyReportCommand, List<ReportResponse>>
    {
        private readonly IReportRepository _reportRepository;

        public GetAllInScoutReadyReportHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }

        public async Task<List<ReportResponse>> Handle(GetAllInScoutReadyReportCommand request, CancellationToken cancellationToken)
        {


            var entities = (await _reportRepository.GetByPlayer(p => p.Status == 1 && p.Appointment.LocationScout.ScoutId == request.ScoutId)).Select(p =>
                {
                    // The status is changed on the loaded entity before mapping, so the response
                    // shows 2. For example, an appointment that ended at 09:00, checked at 10:00,
                    // is mapped with Status 2.
                    if(p.Appointment.EndDateAndTime() < System.DateTime.Now && p.Status == 1)
                {
                        p.Status = 2;
                    }
                    
                    return p;
                }).Select(p =>
            {

                return ReportMapper.Mapper.Map<ReportResponse>(p);
            }).ToList();

            return entities;

        }
    }
}
