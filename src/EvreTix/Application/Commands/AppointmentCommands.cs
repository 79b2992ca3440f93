/*
 * Declares MediatR request messages for appointments, payments and temporary appointments. Each
 * one names its reply: CommandResponse for writes, and AppointmentReponse or a list of them for
 * reads. Booking requests reuse the player's input fields from AddAppointmentInput. Payment and
 * temporary-appointment requests find their record by a Token string instead of by id.
 */
using EvreTix.Application.Commands.Player.Appointment;
using EvreTix.Application.Responses;
using EvreTix.Core.Enums;
using MediatR;

namespace EvreTix.Application.Commands.Appointment
{
    /// <summary>
    /// Adds PlayerId and an int Status to the booked fields. CreateAppointmentTempCommand derives
    /// from this class, so a temporary appointment carries everything a real one does.
    /// </summary>
    public class AddAppointmentCommand : AddAppointmentInput, IRequest<CommandResponse>
    {
        public long PlayerId { get; set; }
        public int Status { get; set; }
    }

    /// <summary>
    /// Sets the status of appointment Id; where ScoutId or PlayerId is given, only if the appointment is theirs.
    /// </summary>
    public class UpdateAppointmentCommand : IRequest<CommandResponse>
    {
        public long Id { get; set; }
        public int Status { get; set; }
        public long? ScoutId { get; set; }
        public long? PlayerId { get; set; }
    }

    public class GetAppointmentCommand : IRequest<AppointmentReponse>
    {
        public long Id { get; set; }
        public long PlayerId { get; set; }
    }

    public class GetAllPlayerAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long PlayerId { get; set; }
        /// <summary>
        /// Status is optional here, while the other player lists each fix a single state in their
        /// names.
        /// </summary>
        public int? Status { get; set; }
    }

    public class GetAllPlayerCanceledAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long PlayerId { get; set; }
    }

    public class GetAllInProgressAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long PlayerId { get; set; }
    }

    public class GetAllCompleteAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long PlayerId { get; set; }
    }

    public class GetAllScoutAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long ScoutId { get; set; }
    }
}

namespace EvreTix.Application.Commands.Payment
{
    /// <summary>
    /// CreatePaymentHandler copies these five values into a new Payment and replies with its Id. It
    /// does not set a status.
    /// </summary>
    public class CreatePaymentCommand : IRequest<CommandResponse>
    {
        public int Action { get; set; }
        public double Amount { get; set; }
        public long? LocationScoutId { get; set; }
        public Guid PersonId { get; set; }
        /// <summary>
        /// UpdatePaymentHandler later finds the payment again by this same string.
        /// </summary>
        public string Token { get; set; }
    }

    /// <summary>
    /// Changes the newest payment with this token; the token "Wallet" repeats.
    /// </summary>
    public class UpdatePaymentCommand : IRequest<CommandResponse>
    {
        public string Token { get; set; }
        public PaymentStatus Status { get; set; }
        /// <summary>
        /// UpdatePaymentHandler writes this value as given, so sending null clears an appointment
        /// link that was already set.
        /// </summary>
        public long? AppointmentId { get; set; }
    }

    /// <summary>
    /// Replies with the stored AppointmentTemp entity itself, not a response type. The reply is
    /// null when no record has the token.
    /// </summary>
    public class GetAppointmentTempCommand : IRequest<Core.Entities.AppointmentTemp>
    {
        public string Token { get; set; }
    }

    public class UpdateAppointmentTempCommand : IRequest<CommandResponse>
    {
        public string Token { get; set; }
        /// <summary>
        /// The handler stores this enum as its int value.
        /// </summary>
        public AppoinmentTempStatus Status { get; set; }
    }
}

namespace EvreTix.Application.Commands.Scout.Appointment
{
    /// <summary>
    /// These are the scout-side counterparts of the player appointment lists, keyed by ScoutId
    /// rather than PlayerId.
    /// </summary>
    public class GetAllScoutWaitingAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long ScoutId { get; set; }
    }

    public class GetAllScoutCanceledAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long ScoutId { get; set; }
    }

    public class GetAllScoutInProgressAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long ScoutId { get; set; }
    }

    public class GetAllScoutCompleteAppointmentCommand : IRequest<List<AppointmentReponse>>
    {
        public long ScoutId { get; set; }
    }

    public class GetMatchScoutCommand : IRequest<AppointmentReponse>
    {
        public long ScoutId { get; set; }
        public long Id { get; set; }
    }
}
