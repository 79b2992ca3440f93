/*
 * Lists a player's accepted appointments that have not yet ended, as AppointmentReponse objects.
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
    public class GetAllInProgressPlayerAppoinmentHandler : IRequestHandler<GetAllInProgressAppointmentCommand, List<AppointmentReponse>>
    {
        private readonly IAppointmentRepository _appointmentRepository;


        public GetAllInProgressPlayerAppoinmentHandler(IAppointmentRepository appointmentRepository)
        {
            _appointmentRepository = appointmentRepository;
        }
        /// <summary>
        /// The Accepted filter runs in the repository. The end-time check runs in memory after
        /// ToList and compares EndDateAndTime with the local DateTime.Now, so an appointment ending
        /// exactly now is still included.
        /// </summary>
        public async Task<List<AppointmentReponse>> Handle(GetAllInProgressAppointmentCommand request, CancellationToken cancellationToken)
        {
            //accepted appoinments 
            var accepted = (await _appointmentRepository.GetByPlayerIdAsync(p => p.PlayerId==request.PlayerId &&  p.Status == (int)AppoinmentStatus.Accepted)).ToList()
                .Where(p => p.EndDateAndTime() >= DateTime.Now)
                .Select(p =>
            {
                return AppointmentMapper.Mapper.Map<AppointmentReponse>(p);
            }).ToList();

            return accepted;
        }

        /// <summary>
        /// Builds a DateTime from the calendar day of date and the hour, minute and second of time.
        /// Any time part of date and any fraction of a second in time are dropped, and the Kind is
        /// Unspecified.
        /// </summary>
        public DateTime converttoDateTime(DateTime date, TimeOnly time)
        {
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }
    }
}
