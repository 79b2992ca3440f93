/*
 * Loads a single appointment by Id and maps it to AppointmentReponse.
 */
using MediatR;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAppointmentHandler : IRequestHandler<GetAppointmentCommand, AppointmentReponse>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAppointmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<AppointmentReponse> Handle(GetAppointmentCommand request, CancellationToken cancellationToken)
        {
            var result = await _appointmentRepository.GetByIdAsync(request.Id);
            
            // No existence check is made, and whatever GetByIdAsync returns for an unknown id goes
            // to the mapper.
            return AppointmentMapper.Mapper.Map<AppointmentReponse>(result);
        }
    }
}
