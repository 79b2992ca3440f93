/*
 * Books an appointment between a player and a scout after checking its timing. The start must be
 * at least six hours away, and the length must be from 60 to 150 minutes. A request that fails a
 * rule gets NoAcess with a message. A passing request is stored with status Waiting and returned
 * in a Success.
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
    public class RegisterAppoinmentHandler:IRequestHandler<AddAppointmentCommand,CommandResponse>
    {
        private readonly IAppointmentRepository _appointmentRepository;

        public RegisterAppoinmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        public async Task<CommandResponse> Handle(AddAppointmentCommand request, CancellationToken cancellationToken)
        {
            //validation: the difference between start time and now is at least 6 hours
            var validation = request.StartDateAndTime().Subtract(DateTime.Now).TotalHours;
            // Both figures come from the request's start and end date-time helpers. The first is
            // the hours until the start, measured against local now; the second is the length in
            // minutes.
            var differenceInMinutes = request.EndDateAndTime().Subtract(request.StartDateAndTime()).TotalMinutes;
            // For example, a start 5.5 hours from now gives 5.5 and is rejected, and this
            // lead-time rule is checked before the length rules.
            if(validation < 6)
            {
                return new NoAcess()
                {
                    Message=" You should set Appointment at least for 6 hours later!"
                };
            }
            if(differenceInMinutes<60)
            {
                return new NoAcess()
                {
                    Message = "You should set Appointment more than 60 minutes!"
                };
            }
            // Both bounds are inclusive: 14:00 to 15:00 (60 minutes) and 14:00 to 16:30 (150
            // minutes) pass, while 14:00 to 16:31 (151 minutes) fails.
            if(differenceInMinutes>150)
            {
                return new NoAcess()
                {
                    Message = "You should set Appointment less than 150 minutes!"
                };
            }
            // New bookings always start as Waiting, and the status is stored as its int value.
            Appointment appointment = new Appointment()
            {
                ScoutId=request.ScoutId,
                PlayerId=request.PlayerId,
                Lat=request.Lat,
                Long=request.Long,
                LocationScoutId=request.LocationScoutId,
                Status=(int)AppoinmentStatus.Waiting,
                Address=request.Address,
                Age=request.Age,
                EndTime=request.EndTime,
                Fixture=request.Fixture,
                PlayerName=request.PlayerName,
                PlayerTeam=request.PlayerTeam,
                Representative=request.Representative,
                ShirtNumber=request.ShirtNumber,
                StartTime=request.StartTime,          
                Time=request.Time
               

            };

                // Data carries the stored entity, so callers also receive generated fields such as
                // Id.
                var response = await _appointmentRepository.AddAsync(appointment);
                return new Success()
                {
                    Success = true,
                    Id = response.Id,
                    Data = response
                };
        }
    }
}
