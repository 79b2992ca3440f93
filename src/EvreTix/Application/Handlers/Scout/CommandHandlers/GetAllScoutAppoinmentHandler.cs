/*
 * Lists all appointments of one scout, mapped to AppointmentReponse.
 */
using MediatR;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAllScoutAppoinmentHandler : IRequestHandler<GetAllScoutAppointmentCommand,List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;
        

        public GetAllScoutAppoinmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository=appointmentRepository;
        }
        public async Task<List<AppointmentReponse>> Handle(GetAllScoutAppointmentCommand request, CancellationToken cancellationToken)
        {
            // Unlike the player lists, the scout lookup takes the id directly and applies no
            // status or time filter, so appointments of every status, past or upcoming, are
            // returned.
            var appointment= await _appointmentRepository.GetByScoutIdAsync(request.ScoutId);
            return appointment.Select(p =>
            {
                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();
        }
    }
}
