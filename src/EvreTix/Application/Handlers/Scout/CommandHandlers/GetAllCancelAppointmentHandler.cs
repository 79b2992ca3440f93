/*
 * Lists a player's canceled appointments, mapped to AppointmentReponse.
 */
using MediatR;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Enums;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllCancelAppointmentHandler : IRequestHandler<GetAllPlayerCanceledAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAllCancelAppointmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllPlayerCanceledAppointmentCommand request, CancellationToken cancellationToken)
        {
            // Status is stored as an int, so each enum value is cast. A row matches when its
            // Status equals the Canceled value of either AppoinmentStatus or AppointmentStatus,
            // which covers both enums' numbering.
            var response = await _appointmentRepository.GetByPlayerIdAsync(p=>p.PlayerId==request.PlayerId && (p.Status==(int)AppoinmentStatus.Canceled || p.Status == (int)AppointmentStatus.Canceled));
            // Mapping happens in memory, one appointment at a time, after the repository returns.
            return response.Select(p =>
            {
                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();
        }
    }
}
