/*
 * Declares request messages for a player's profile, wallet, scout availability, bookings,
 * temporary appointments and reports. AddAppointmentInput holds the booking fields shared by
 * AddAppointmentCommand and CreateAppointmentTempCommand. It also joins the booking day with the
 * start and end times.
 */
using EvreTix.Application.Responses;
using MediatR;

namespace EvreTix.Application.Commands.Player
{
    public class GetPlayerCommand : IRequest<PlayerResponse>
    {
        public long PlayerId { get; set; }
    }

    public class UpdatePlayerWalletCommand : IRequest<CommandResponse>
    {
        public long PlayerId { get; set; }
        /// <summary>
        /// UpdatePlayerWalletHandler assigns this value to the wallet rather than adding it, so
        /// callers send the final balance. For example, a balance of 50 with a cost of 20 is sent
        /// as 30.
        /// </summary>
        public double NewAmount { get; set; }
    }

    /// <summary>
    /// The scout's cheapest location with no appointment in the slot, or null.
    /// </summary>
    public class AvailableScoutByIdCommand : IRequest<LocationScoutResponse>
    {
        public long ScoutId { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public DateOnly Time { get; set; }
        public TimeOnly StartTime { get; set; }
        public TimeOnly EndTime { get; set; }
    }
}

namespace EvreTix.Application.Commands.Player.Appointment
{
    /// <summary>
    /// A booking as the player sends it.
    /// </summary>
    public class AddAppointmentInput
    {
        public long ScoutId { get; set; }
        public long? LocationScoutId { get; set; }
        /// <summary>
        /// Only the date part of Time is used, by the two methods below. Any time of day it carries
        /// is dropped.
        /// </summary>
        public DateTime Time { get; set; }
        public TimeOnly StartTime { get; set; }
        public TimeOnly EndTime { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public string Address { get; set; }
        public int Age { get; set; }
        public string Fixture { get; set; }
        public string PlayerName { get; set; }
        public string PlayerTeam { get; set; }
        public string Representative { get; set; }
        public int ShirtNumber { get; set; }
        public string Team { get; set; }
        public bool UseWallet { get; set; }

        /// <summary>
        /// For example, Time at 17:45 on some day with StartTime 09:30 gives 09:30 of that same
        /// day. An EndTime earlier than StartTime gives an end before the start, because nothing
        /// moves it to the next day.
        /// </summary>
        public DateTime StartDateAndTime() => Time.Date.Add(StartTime.ToTimeSpan());
        public DateTime EndDateAndTime() => Time.Date.Add(EndTime.ToTimeSpan());
    }
}

namespace EvreTix.Application.Commands.Player.AppointmentTemp
{
    /// <summary>
    /// Inherits the booking fields, PlayerId and Status, and adds Token, PaymentId and Wallet.
    /// CreateAppointmentTempHandler maps all of these onto AppointmentTemp by matching member
    /// names.
    /// </summary>
    public class CreateAppointmentTempCommand : Commands.Appointment.AddAppointmentCommand
    {
        public string Token { get; set; }
        public long PaymentId { get; set; }
        public double Wallet { get; set; }
    }
}

namespace EvreTix.Application.Commands.Player.Report
{
    public class GetAllPlayerReportCompleteCommand : IRequest<List<ReportResponse>>
    {
        public long PlayerId { get; set; }
    }

    public class GetAllPlayerInProgressCommand : IRequest<List<ReportResponse>>
    {
        public long PlayerId { get; set; }
    }

    /// <summary>
    /// The report is selected by its appointment, alongside the player's id.
    /// </summary>
    public class GetPlayerReportCommand : IRequest<ReportResponse>
    {
        public long PlayerId { get; set; }
        public long AppointmentId { get; set; }
    }
}
