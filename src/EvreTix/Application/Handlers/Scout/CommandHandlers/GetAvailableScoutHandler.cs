/*
 * Finds scout locations near a point that are free for a requested time slot. Locations come from
 * the repository search within a distance. Any location with an appointment whose time range
 * overlaps the requested range is dropped, and the rest are mapped to LocationScoutResponse.
 */
using MediatR;
using EvreTix.Application.Commands;
using EvreTix.Application.Mapper;
using EvreTix.Application.Responses;
using EvreTix.Core.Repositories;
using System.Linq;

namespace EvreTix.Application.Handlers.Scout.CommandHandlers
{
    public class GetAvailableScoutHandler : IRequestHandler<AvailableScoutCommand, List<LocationScoutResponse>>
    {
        private readonly ILocationScoutRepository _locationScoutRepository;
        private readonly IAppointmentRepository _appointmentRepository;

        public GetAvailableScoutHandler(ILocationScoutRepository locationScoutRepository,IAppointmentRepository appointmentRepository)
        {
            _locationScoutRepository = locationScoutRepository;
            _appointmentRepository = appointmentRepository;
        }
        public async Task<List<LocationScoutResponse>> Handle(AvailableScoutCommand request, CancellationToken cancellationToken)
        {

           
            // MaxDistance falls back to 2000 when null. Each existing appointment takes its day
            // from i.Time and runs from StartTime to EndTime, while the request uses its own Time
            // day with its own StartTime and EndTime. Appointments of every status count as
            // blocking.
            var nearestLocation = (await _locationScoutRepository.GetAllSearchLocationScoutAsync(request, request.Lat, request.Long, request.MaxDistance ?? 2000)).ToList()
                .Where(p => { return !p.Appointments.Any(i=> IsDateRangeOverlapping(toDatetime(DateOnly.FromDateTime(i.Time),i.StartTime) ,toDatetime(DateOnly.FromDateTime(i.Time),i.EndTime), toDatetime(request.Time,request.StartTime), toDatetime(request.Time,request.EndTime))); })
                .Select(p =>
            {
                return LocationScoutMapper.Mapper.Map<LocationScoutResponse>(p);
            }).ToList();
            return nearestLocation;
            
        }
        /// <summary>
        /// Combines a day with a time of day and drops any fraction of a second.
        /// </summary>
        public static DateTime toDatetime(DateOnly date,TimeOnly time) => new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);


        public static bool IsDateRangeOverlapping(DateTime start1, DateTime end1, DateTime start2, DateTime end2)
        {
            // The strict comparisons let ranges that only touch stay apart. For example,
            // 10:00–11:00 against 11:00–12:00 gives 10<12 true but 11<11 false, so there is no
            // overlap. By contrast, 10:00–11:00 against 10:30–12:00 overlaps.
            return start1 < end2 && start2 < end1;
        }
    }
}
