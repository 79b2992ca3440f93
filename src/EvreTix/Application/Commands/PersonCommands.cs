/*
 * Declares request messages for persons, scout and player registration, devices and scout search.
 * RegisterPersonCommand runs first when an account is created. The scout and player registration
 * messages then carry the resulting PersonId. AvailableScoutCommand is a paged search around a
 * point for a given day and time slot.
 */
using EvreTix.Application.Responses;
using EvreTix.Core.Base;
using MediatR;

namespace EvreTix.Application.Commands
{
    /// <summary>
    /// The player registration controller treats a PersonResponse whose Id is null as an
    /// already-used phone number.
    /// </summary>
    public class RegisterPersonCommand : IRequest<PersonResponse>
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
    }

    public class LoginPersonCommand : IRequest<CommandResponse>
    {
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// DeletePersonHandler finds the person by this number and replies NoAcess when there is none.
    /// </summary>
    public class DeletePersonCommand : IRequest<CommandResponse>
    {
        public string PhoneNumber { get; set; }
    }

    /// <summary>
    /// Active locations nearest to (Lat, Long) first, without those that have an appointment in the slot.
    /// </summary>
    public class AvailableScoutCommand : PagedQueryRequest, IRequest<List<LocationScoutResponse>>
    {
        public double Lat { get; set; }
        public double Long { get; set; }
        /// <summary>
        /// MaxDistance is optional, while Lat and Long are always required.
        /// </summary>
        public double? MaxDistance { get; set; }
        /// <summary>
        /// The slot is a day plus start and end times of that day. Unlike AddAppointmentInput, the
        /// day here is a DateOnly rather than a DateTime.
        /// </summary>
        public DateOnly Time { get; set; }
        public TimeOnly StartTime { get; set; }
        public TimeOnly EndTime { get; set; }
    }
}

namespace EvreTix.Application.Commands.Authenticate
{
    /// <summary>
    /// RegisterScoutHandler reads PersonId.Value. A null PersonId therefore throws
    /// InvalidOperationException, so the person must be registered before this is sent.
    /// </summary>
    public class RegisterScoutCommand : IRequest<ScoutResponse>
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public string TalentId { get; set; }
        public string ClubConnection { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public Guid? PersonId { get; set; }
        public string BaseVirtualPath { get; set; }
    }
}

namespace EvreTix.Application.Commands.Scout.Authenticate
{
    /// <summary>
    /// Bound from the form. The controller fills PersonId itself after the person is created.
    /// </summary>
    public class RegisterPlayerCommand : IRequest<PlayerResponse>
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhoneNumber { get; set; }
        public string Password { get; set; }
        public Guid? PersonId { get; set; }
    }
}

namespace EvreTix.Application.Commands.Device
{
    public class RegisterDeviceCommand : IRequest<CommandResponse>
    {
        public Guid? PersonId { get; set; }
        public string DeviceId { get; set; }
        public string FcmToken { get; set; }
    }
}

namespace EvreTix.Application.Queries
{
    public class GetDeviceQuery : IRequest<List<Core.Entities.Device>>
    {
        public Guid? PersonId { get; set; }
    }

    public class GetAdminStatusQuery : IRequest<ClientStatusResponse>
    {
        public Guid PersonId { get; set; }
    }
}
