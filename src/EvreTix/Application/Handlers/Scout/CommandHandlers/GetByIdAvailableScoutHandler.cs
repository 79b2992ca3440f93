/*
 * Finds the cheapest location of a scout that has no appointment clashing with the requested date
 * and time window. Locations come with their appointments loaded, and any location with an
 * overlapping appointment is dropped. The rest are ordered by Amount so the lowest one is mapped,
 * and when none is free FirstOrDefault passes null to the mapper.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using EvreTix.Application.Commands.Player;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetByIdAvailableScoutHandler : IRequestHandler<AvailableScoutByIdCommand, LocationScoutResponse>
    {
        private readonly ILocationScoutRepository _locationScoutRepository;
        private readonly IAppointmentRepository _appointmentRepository;

        public GetByIdAvailableScoutHandler(ILocationScoutRepository locationScoutRepository, IAppointmentRepository appointmentRepository)
        {
            _locationScoutRepository = locationScoutRepository;
            _appointmentRepository = appointmentRepository;
        }

        public async Task<LocationScoutResponse> Handle(AvailableScoutByIdCommand request, CancellationToken cancellationToken)
        {
            // Each stored appointment's window is built from the date part of Time plus StartTime
            // and EndTime, then compared with the window built from the request's Time, StartTime
            // and EndTime.
            var locationScout = (await _locationScoutRepository.GetByScoutIdInclude(request.ScoutId)).Where(p => !p.Appointments.Any(i => IsDateRangeOverlapping(toDatetime(DateOnly.FromDateTime(i.Time), i.StartTime), toDatetime(DateOnly.FromDateTime(i.Time), i.EndTime), toDatetime(request.Time, request.StartTime), toDatetime(request.Time, request.EndTime)))).ToList()
                .OrderBy(p => p.Amount).FirstOrDefault();

            return LocationScoutMapper.Mapper.Map<LocationScoutResponse>(locationScout);

        }

        /// <summary>
        /// Builds the value from year, month, day, hour, minute and second, so any fraction of a
        /// second in the time is dropped.
        /// </summary>
        public static DateTime toDatetime(DateOnly date, TimeOnly time)
        {
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }

        /// <summary>
        /// Strict comparisons mean windows that only touch do not overlap. For 10:00–11:00 against
        /// 11:00–12:00, 10:00 &lt; 12:00 is true but 11:00 &lt; 11:00 is false, so the location
        /// stays free.
        /// </summary>
        public static bool IsDateRangeOverlapping(DateTime start1,DateTime end1, DateTime start2, DateTime end2)
        {
            return start1 < end2 &&
                   start2 < end1;
        }
    }
}
