/*
 * Lists a player's appointments, optionally narrowed to one status, mapped to AppointmentReponse.
 */
using MediatR;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllPlayerAppoinmentHandler : IRequestHandler<GetAllPlayerAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAllPlayerAppoinmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllPlayerAppointmentCommand request, CancellationToken cancellationToken)
        {
            // A null request.Status turns off the status filter; otherwise only rows whose int
            // Status equals it are kept. For example, Status null returns every appointment of the
            // player, and Status 2 returns only the rows with status 2.
            var appointment = await _appointmentRepository.GetByPlayerIdAsync(p => p.PlayerId == request.PlayerId && (request.Status == null || p.Status == request.Status));
            return appointment.Select(p =>
            {
                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();
        }
    }
}
