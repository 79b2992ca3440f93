/*
 * Lets a scout view and act on their appointments. List and detail actions forward the token's
 * scout id to query commands. Finishing a match records a scout transaction against the
 * appointment's payment, marks the appointment completed and files a report. Accepting notifies
 * the player and schedules reminder jobs for both sides. Cancelling notifies the player and
 * removes those same jobs, which works because both paths build the job key from the same type,
 * person id and appointment id.
 */
using MediatR;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvreTix.Api.Controllers._Base;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Commands.Scout.Appointment;
using EvreTix.Application.Commands.Scout.Report;
using EvreTix.Application.Commands.Scout.ScoutTransaction;
using EvreTix.Application.Responses;
using EvreTix.Core.Enums;

namespace EvreTix.Api.Controllers.Scout
{
    [ApiController]
    [Route("api/[controller]")]

    public class ScoutAppointmentController : BaseScoutApiController
    {
        
        /// <summary>
        /// All notification and scheduling helpers come from BaseScoutApiController; this
        /// constructor only passes its dependencies on.
        /// </summary>
        public ScoutAppointmentController(IMediator mediator,Scaduler _scaduler) : base(mediator, _scaduler)
        {
            
        }

        [HttpGet]
        [ProducesResponseType(200)]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllWaiting()
        {
            var result = await _mediator.Send(new GetAllScoutWaitingAppointmentCommand { ScoutId = rScoutId });
            return Ok(result);
        }
        [HttpGet("{id}")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetMatchScout([FromRoute] int id)
        {
            var result = await _mediator.Send(new GetMatchScoutCommand { ScoutId = rScoutId,Id=id });
            return Ok(result);
        }
        [HttpPut]
        [ProducesResponseType(200)]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> MatchStart([FromQuery] int Id)
        {
            // Loads the appointment through the scout-scoped query. If none comes back,
            // app?.Status is null and the check below fails.
            var app = await _mediator.Send(new GetMatchScoutCommand { ScoutId = rScoutId, Id = Id});
            // Only an appointment in WaitingToBeCompleted can be completed. Any other status, or
            // no appointment, returns NoAcess.
            if(app?.Status == (int)AppointmentStatus.WaitingToBeCompleted)
            {
                var payment =await _mediator.Send(new GetPaymentByAppointmentCommand() { AppointmentId=Id });
                // The transaction is created before the status change and links the appointment,
                // the scout and the payment found for it.
                await _mediator.Send(new CreateScoutTransactionScoutCommand() { AppointmentId = Id ,ScoutId=rScoutId,PaymentId=payment.Id});
                // The returned result is this status update's response; the report command that
                // follows does not affect what the caller receives.
                CommandResponse result = await _mediator.Send(new UpdateAppointmentCommand { Status = (int)AppointmentStatus.Completed, Id = Id });
                await _mediator.Send(new AddReportScoutCommand() { AppoinmentId = Id, ScoutId = rScoutId });
                return Ok(result);

            }
            return Ok(new NoAcess());
            
        }
        [HttpGet]
        [ProducesResponseType(200)]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllCanceled()
        {
            var result = await _mediator.Send(new GetAllScoutCanceledAppointmentCommand { ScoutId = rScoutId });
            return Ok(result);
        }
        [HttpGet]
        [ProducesResponseType(200)]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInProgress()
        {
            var result = await _mediator.Send(new GetAllScoutInProgressAppointmentCommand { ScoutId = rScoutId });
            return Ok(result);
        }
        [HttpGet]
        [ProducesResponseType(200)]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInComplete()
        {
            var result = await _mediator.Send(new GetAllScoutCompleteAppointmentCommand { ScoutId = rScoutId });
            return Ok(result);
        }

        [HttpPut]
        [ProducesResponseType(200)]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> CancelAppointment([FromQuery] int Id)
        {
            // ScoutId is sent with the update, so the handler knows which scout is cancelling.
            var result = await _mediator.Send(new UpdateAppointmentCommand { Status = (int)AppointmentStatus.Canceled, Id = Id, ScoutId = rScoutId });
            if (result.IsSuccess())
            {
                // On success, Data holds the updated Appointment entity, which supplies the player
                // id and start time used below.
                var model = (EvreTix.Core.Entities.Appointment)result.Data;
                // The appointment's status number is cast straight to PushNotificationType. The
                // player therefore gets the notification type whose value equals the Canceled
                // status.
                await SendMessageToPlayer(model.PlayerId, (PushNotificationType)model.Status);
                // Removes the 24-hour reminder jobs created on acceptance: first the player's
                // (found through the player's person id), then the scout's own. The arguments must
                // match those in AcceptAppointment for the cancel to find the jobs.
                await DeletePlayerScadule(model.PlayerId, Id, PushNotificationType.AppointmentReminder24, model.StartDateAndTime());
                await DeleteScadule(rPersonId, Id, PushNotificationType.AppointmentReminder24, model.StartDateAndTime());
            }
            return Ok(result);
        }
        [HttpPut]
        [ProducesResponseType(200)]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> AcceptAppointment([FromQuery] int Id)
        {
            var result = await _mediator.Send(new UpdateAppointmentCommand { Status = (int)AppointmentStatus.Approved, Id = Id, ScoutId = rScoutId });
            if (result.IsSuccess())
            {
                var model = (EvreTix.Core.Entities.Appointment)result.Data;
                await SendMessageToPlayer(model.PlayerId, PushNotificationType.AppointmentApproved);
                // Schedules the 24-hour reminder for the player and then for the scout. Both jobs
                // are keyed by type, person id and this appointment id, and both receive the
                // appointment start time.
                await SendMessageToPlayerScadule(model.PlayerId,Id, PushNotificationType.AppointmentReminder24,model.StartDateAndTime());
                await SendMessageToMySelf(rPersonId, Id, PushNotificationType.AppointmentReminder24, model.StartDateAndTime());
            }
            return Ok(result);
        }
    }
}
