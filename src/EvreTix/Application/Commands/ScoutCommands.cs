/*
 * Declares request messages for a scout's profile, club connections, locations, transactions and
 * reports. Many carry the owner's id (ScoutId or ScoutEntityId) next to the record id. The
 * handlers compare the two and reply NoAcess or null when the record belongs to another scout.
 * AddClubConnectionsCommand carries an uploaded file together with the folder to store it in.
 */
using EvreTix.Application.Responses;
using EvreTix.Core.Base;
using Microsoft.AspNetCore.Http;
using MediatR;

namespace EvreTix.Application.Commands.Scout
{
    public class ScoutCommand : IRequest<ScoutResponse>
    {
        public long ScoutId { get; set; }
    }

    /// <summary>
    /// EditScoutHandler overwrites Email, TalentId, ClubConnection, Lat and Long with these values.
    /// A value left null in the request is stored as null.
    /// </summary>
    public class EditScoutCommand : IRequest<ScoutResponse>
    {
        public long ScoutId { get; set; }
        public Guid PersonId { get; set; }
        public string Email { get; set; }
        public string TalentId { get; set; }
        public string ClubConnection { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
    }

    public class GetAllClubConnectionsCommand : IRequest<List<Core.Entities.ClubConnections>>
    {
        /// <summary>
        /// GetAllClubConnectionsHandler returns every connection with this ScoutEntityId, or an
        /// empty list when there are none.
        /// </summary>
        public long ScoutEntityId { get; set; }
    }

    /// <summary>
    /// A club connection with its file, sent as a form; the file is saved under BaseVirtualPath.
    /// </summary>
    public class AddClubConnectionsCommand : IRequest<CommandResponse>
    {
        public long ScoutEntityId { get; set; }
        /// <summary>
        /// This is a filesystem folder. AddClubConnectionsHandler creates it if it is missing, then
        /// saves the file inside it under a new GUID name that keeps the upload's extension.
        /// </summary>
        public string BaseVirtualPath { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Must not be null, because the handler reads File.FileName before writing anything.
        /// </summary>
        public IFormFile File { get; set; }
    }

    public class DeleteClubConnectionsCommand : IRequest<CommandResponse>
    {
        public long Id { get; set; }
        /// <summary>
        /// The connection is deleted only when its ScoutEntityId equals this value. Otherwise the
        /// reply is NoAcess.
        /// </summary>
        public long ScoutEntityId { get; set; }
    }

    /// <summary>
    /// Paged through PagedQueryRequest, and replies with the ScoutTransaction entities themselves.
    /// </summary>
    public class GetAllScoutTransactionScoutCommand : PagedQueryRequest, IRequest<List<Core.Entities.ScoutTransaction>>
    {
        public long ScoutId { get; set; }
    }
}

namespace EvreTix.Application.Commands.Scout.LocationScout
{
    public class GetLocationScoutCommand : IRequest<List<LocationScoutResponse>>
    {
        public long ScoutId { get; set; }
    }

    /// <summary>
    /// Adds a location, or with Id edits that location of the scout.
    /// </summary>
    public class AddLocationScoutCommand : IRequest<CommandResponse>
    {
        public long? Id { get; set; }
        public long ScoutId { get; set; }
        public string Title { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public double Radius { get; set; }
        public double Amount { get; set; }
        public bool? Active { get; set; }
    }

    public class DeleteLocationScoutCommand : IRequest<CommandResponse>
    {
        public long Id { get; set; }
        public long ScoutId { get; set; }
    }
}

namespace EvreTix.Application.Scouts.Command.LocationScout
{
    /// <summary>
    /// Has the same fields as AddLocationScoutCommand, without Id and ScoutId.
    /// </summary>
    public class LocationScoutInput
    {
        public string Title { get; set; }
        public double Lat { get; set; }
        public double Long { get; set; }
        public double Radius { get; set; }
        public double Amount { get; set; }
        public bool? Active { get; set; }
    }
}

namespace EvreTix.Application.Commands.Scout.ScoutTransaction
{
    /// <summary>
    /// Replies with the Payment entity linked to the appointment.
    /// </summary>
    public class GetPaymentByAppointmentCommand : IRequest<Core.Entities.Payment>
    {
        public long AppointmentId { get; set; }
    }

    /// <summary>
    /// Ties one appointment, one scout and one payment together in a single request.
    /// </summary>
    public class CreateScoutTransactionScoutCommand : IRequest<CommandResponse>
    {
        public long AppointmentId { get; set; }
        public long ScoutId { get; set; }
        public long PaymentId { get; set; }
    }
}

namespace EvreTix.Application.Commands.Scout.Report
{
    public class AddReportScoutInput
    {
        public long AppoinmentId { get; set; }
        public string StrengthsText { get; set; }
        public string AreasImproveText { get; set; }
        public string SummaryText { get; set; }
        /// <summary>
        /// ChangeIsSaveCommand later sets this flag. GetAllIsSaveCommand lists the scout's reports
        /// where it is true.
        /// </summary>
        public bool isSave { get; set; }
    }

    /// <summary>
    /// Without Id a new report to write; with Id the scout's texts for that report.
    /// </summary>
    public class AddReportScoutCommand : AddReportScoutInput, IRequest<CommandResponse>
    {
        public long? Id { get; set; }
        public long ScoutId { get; set; }
    }

    /// <summary>
    /// GetScoutReportHandler replies null both when the report does not exist and when its ScoutId
    /// differs.
    /// </summary>
    public class GetScoutReportCommand : IRequest<ReportResponse>
    {
        public long ScoutId { get; set; }
        public long Id { get; set; }
    }

    /// <summary>
    /// Only the IsSave flag of the report is changed, and only when the report's ScoutId matches.
    /// Otherwise the reply is NoAcess.
    /// </summary>
    public class ChangeIsSaveCommand : IRequest<CommandResponse>
    {
        public long ScoutId { get; set; }
        public long Id { get; set; }
        public bool IsSave { get; set; }
    }

    public class GetAllInScoutReadyReportCommand : IRequest<List<ReportResponse>>
    {
        public long ScoutId { get; set; }
    }

    public class GetAllIsSaveCommand : IRequest<List<ReportResponse>>
    {
        public long ScoutId { get; set; }
    }

    /// <summary>
    /// GetAllScoutReportInReviewHandler returns this scout's reports whose Status is 3 or 6.
    /// </summary>
    public class GetAllScoutReportInReviewCommand : IRequest<List<ReportResponse>>
    {
        public long ScoutId { get; set; }
    }

    /// <summary>
    /// GetAllScoutRejectedHandler returns this scout's reports whose Status is 5.
    /// </summary>
    public class GetAllScoutRejectedCommand : IRequest<List<ReportResponse>>
    {
        public long ScoutId { get; set; }
    }

    public class GetAllScoutAcceptedCommand : IRequest<List<ReportResponse>>
    {
        public long ScoutId { get; set; }
    }
}
