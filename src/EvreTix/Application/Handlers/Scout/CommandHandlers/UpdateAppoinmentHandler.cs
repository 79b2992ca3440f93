/*
 * Changes an appointment's status after checking that the caller's scout or player id matches the
 * stored one.
 */
using MediatR;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Responses;
using EvreTix.Core.Enums;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class UpdateAppoinmentHandler : IRequestHandler<UpdateAppointmentCommand, CommandResponse>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public UpdateAppoinmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<CommandResponse> Handle(UpdateAppointmentCommand request, CancellationToken cancellationToken)
        {

            var response = await _appointmentRepository.GetByIdAsync(request.Id);
            // A null ScoutId or PlayerId in the request is replaced by the stored value, so it
            // always matches. A missing appointment, or any given id that differs, returns
            // NoAcess.
            if (response is null || response.ScoutId != (request.ScoutId ?? response.ScoutId)
                || response.PlayerId != (request.PlayerId ?? response.PlayerId))
            {
                return new NoAcess();
            }
            // Canceling an appointment that is still Waiting stores status 3 instead of the
            // Canceled value. Canceling from any other status stores Canceled as requested.
            if (request.Status == (int)AppointmentStatus.Canceled && response.Status==(int)AppoinmentStatus.Waiting)
            {
                request.Status = 3;
            }
            // Any other status value is written as given, with no transition rules beyond the one
            // above.
            response.Status = request.Status;
            await _appointmentRepository.UpdateAsync(response);
            return new Success()
            {
                Success = true,
                Data = response
            };
        }
    }
}
