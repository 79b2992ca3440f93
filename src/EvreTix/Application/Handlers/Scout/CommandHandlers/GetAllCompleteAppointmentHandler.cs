/*
 * Lists a player's completed appointments that have already ended, mapped to AppointmentReponse.
 */
using MediatR;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Enums;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllCompleteAppointmentHandler : IRequestHandler<GetAllCompleteAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAllCompleteAppointmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllCompleteAppointmentCommand request, CancellationToken cancellationToken)
        {
            var response = await _appointmentRepository.GetByPlayerIdAsync(p => p.PlayerId == request.PlayerId && p.Status == (int)AppointmentStatus.Completed);
            // A Completed status alone is not enough: EndDateAndTime must also be at or before the
            // local DateTime.Now. A completed appointment ending later today is therefore left out
            // until its end time passes.
            return response.Where(p => p.EndDateAndTime() <= DateTime.Now).Select(p =>
            {
                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();
        }
    }
}
