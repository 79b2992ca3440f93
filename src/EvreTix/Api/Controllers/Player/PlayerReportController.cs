/*
 * Lists and fetches the calling player's scouting reports under api/PlayerReport, with each action
 * sending a MediatR command scoped to the inherited rPlayerId. In-progress and completed reports
 * come from separate commands, and a single report is found by its appointment id.
 */
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using EvreTix.Api.Controllers._Base;
using EvreTix.Application.Commands.Player.Report;

namespace EvreTix.Api.Controllers.Player
{

    [Route("api/[controller]")]
    public class PlayerReportController : BasePlayerApiController
    {
        public PlayerReportController(IMediator mediator, Application.Scaduler scaduler) : base(mediator,scaduler)
        {

        }

        /// <summary>
        /// Get All Report in Progress
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInProgress()
        {
            // Only the player id is sent; the command type selects the in-progress reports.
            var model = await _mediator.Send(new GetAllPlayerInProgressCommand()
            {
                PlayerId = rPlayerId
            });
            return Ok(model);
        }
        /// <summary>
        /// Get All Completed Reports
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInCompleted()
        {
            // Despite the method name, this returns completed reports through the complete-report
            // command.
            var model = await _mediator.Send(new GetAllPlayerReportCompleteCommand()
            {
                PlayerId = rPlayerId
            });
            return Ok(model);
        }
        /// <summary>
        /// Get Single Report by Id
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetByAppointment([FromQuery] int appointmentId)
        {
            // The appointment id is paired with the caller's PlayerId, so the lookup is limited to
            // reports on that player's own appointments.
            var model = await _mediator.Send(new GetPlayerReportCommand()
            {
                PlayerId = rPlayerId,
                AppointmentId = appointmentId
            });
            return Ok(model);
        }
    }

   
   
}
