/*
 * Creates or edits a scout's written report on an appointment and wraps the outcome in a
 * CommandResponse. With no Id, a new report is stored with status 1 and the local time. With an
 * Id, the stored report is loaded, guarded, given the new texts and moved to status 3 or 6. The
 * saved entity goes back in a Success response, and refusals come back as NoAcess.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Scout.Report;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using EvreTix.Core.Repositories.Base;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class AddReportScoutHanlder : IRequestHandler<AddReportScoutCommand, CommandResponse>
    {
        private readonly IReportRepository _reportRepository;

        public AddReportScoutHanlder(IReportRepository reportRepository)
        {
            _reportRepository = reportRepository;
        }

        public async Task<CommandResponse> Handle(AddReportScoutCommand request, CancellationToken cancellationToken)
        {
            Core.Entities.Report entity;

            // A missing Id selects the create path. AppoinmentId and ScoutId are set only here, so
            // later edits never move a report to another appointment or scout.
            if (!request.Id.HasValue)
            {
                entity = new Core.Entities.Report()
                {
                    AppoinmentId = request.AppoinmentId,
                    ReportDateTime = DateTime.Now,
                    StrengthsText = request.StrengthsText,
                    AreasImproveText = request.AreasImproveText,
                    SummaryText = request.SummaryText,
                    Status = 1, ScoutId = request.ScoutId,
                };

                entity = await _reportRepository.AddAsync(entity);
            }
            else
            {
                entity = await _reportRepository.GetByIdAsync(request.Id.Value);


                // The status 4 check runs before the ownership check, so any scout who edits a
                // status-4 report gets the "Report Accepted!" message rather than a plain NoAcess.
                if (entity.Status == 4)
                {
                    return new NoAcess() { Message = "Report Accepted!" };
                }


                if (entity.ScoutId != request.ScoutId)
                {
                    return new NoAcess();
                }


                entity.StrengthsText = request.StrengthsText;
                entity.AreasImproveText = request.AreasImproveText;
                entity.SummaryText = request.SummaryText;
                // Status 5 moves to 6, and every other status that reaches this point, including
                // 1, 2 and 3, moves to 3.
                if (entity.Status == 5)
                {
                    entity.Status = 6;
                }
                else
                {
                    entity.Status = 3;
                }


                await _reportRepository.UpdateAsync(entity);
            }




            return new Success()
            {
                Data = entity
            };
        }
    }
}
