/*
 * Serves a player's view of the reports on their own appointments. Reports at status 4 are
 * returned in full. Reports at any other status come back with their strength, improvement and
 * summary texts cleared, both in the list query and in the single-report lookup by appointment.
 * Each handler loads through the report repository and maps with ReportMapper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Player.Report;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllPlayerReportCompleteHandler : IRequestHandler<GetAllPlayerReportCompleteCommand, List<ReportResponse>>
    {
        private readonly IReportRepository _reportRepository;

        public GetAllPlayerReportCompleteHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }

        public async Task<List<ReportResponse>> Handle(GetAllPlayerReportCompleteCommand request, CancellationToken cancellationToken)
        {
            // Matching is by the appointment's PlayerId, so only reports on this player's
            // appointments are returned.
            var entities = (await _reportRepository.GetByPlayer(p => p.Status == 4 && p.Appointment.PlayerId == request.PlayerId)).Select(p =>
            {

                return ReportMapper.Mapper.Map<ReportResponse>(p);
            }).ToList();

            return entities;
        }
    }


    public class GetAllPlayerReportInProgresHandler : IRequestHandler<GetAllPlayerInProgressCommand, List<ReportResponse>>
    {
        private readonly IReportRepository _reportRepository;

        public GetAllPlayerReportInProgresHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }
        public async Task<List<ReportResponse>> Handle(GetAllPlayerInProgressCommand request, CancellationToken cancellationToken)
        {
            // Everything not at status 4 counts as in progress. The three texts are set to null on
            // the loaded entities before mapping, so the player sees that the report exists but
            // not its content.
            var entities = (await _reportRepository.GetByPlayer(p => p.Status != 4 && p.Appointment.PlayerId == request.PlayerId)).Select(p =>
            {
                p.SummaryText = null;
                p.AreasImproveText = null;
                p.StrengthsText = null;
                return p;
            }).Select(p =>
            {

                return ReportMapper.Mapper.Map<ReportResponse>(p);
            }).ToList();

            return entities;

        }
    }

    public class GetPlayerReportHandler : IRequestHandler<GetPlayerReportCommand, ReportResponse>
    {
        private readonly IReportRepository _reportRepository;

        public GetPlayerReportHandler(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }

        public async Task<ReportResponse> Handle(GetPlayerReportCommand request, CancellationToken cancellationToken)
        {
            // Status is read directly below, so a report must exist for the given appointment.
            var entity = await _reportRepository.GetByAppointmentIdPlayer(request.AppointmentId);


            // The same rule as the lists applies: the texts reach the player only once the report
            // is at status 4.
            if(entity.Status != 4)
            {
                entity.SummaryText = null;
                entity.AreasImproveText = null;
                entity.StrengthsText = null;
            }


            return ReportMapper.Mapper.Map<ReportResponse>(entity);
        }
    }
}
