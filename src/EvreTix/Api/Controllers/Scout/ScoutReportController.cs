/*
 * Handles a scout's reports under api/ScoutReport. It fetches or fills in a single report by id,
 * and it lists the scout's reports by category: saved, in review, rejected, accepted and ready to
 * report. Every action builds or fills a MediatR command that carries rScoutId from the base
 * controller, sends it, and returns the result with status 200. The controller itself does no
 * filtering or storage.
 */
using Microsoft.AspNetCore.Mvc;
using EvreTix.Api.Controllers._Base;
using MediatR;
using EvreTix.Application.Responses;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Commands.Scout.Report;
using EvreTix.Application.Commands.Authenticate;
using Quartz;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.AspNetCore.Cors;
using EvreTix.FcmPusher;
using EvreTix.Application.Model;




namespace EvreTix.Api.Controllers.Scout
{
    [Route("api/[controller]")]
    public class ScoutReportController : BaseScoutApiController
    {
        /// <summary>
        /// This field is set in the constructor, and none of the actions use it.
        /// </summary>
        private IEmailSender _emailSender;
        /// <summary>
        /// The mediator and the Scaduler are passed to the base controller, and the email sender is
        /// kept only in this class's field.
        /// </summary>
        public ScoutReportController(IMediator mediator, Scaduler _scaduler, IEmailSender emailSender) : base(mediator, _scaduler) { _emailSender = emailSender; }
        [HttpGet("{id}")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Get([FromRoute] int id)
        {

            // The route id and rScoutId are sent together, so the command names both the report
            // and the scout.
            var res= await _mediator.Send(new GetScoutReportCommand
            {ScoutId = rScoutId, Id =id});
            return Ok(res);
        }
           
        [HttpPut("{id}")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Put([FromBody] AddReportScoutInput input , [FromRoute] int id)
        {
            // Only the listed input fields are copied into a new command. Id comes from the route
            // and ScoutId from rScoutId, so the body cannot set either one.
            var command = new AddReportScoutCommand
            {
                Id = id,
                AppoinmentId = input.AppoinmentId,
                StrengthsText = input.StrengthsText,
                AreasImproveText = input.AreasImproveText,
                SummaryText = input.SummaryText,
                ScoutId = rScoutId,
                isSave = input.isSave
            };
            var res = await _mediator.Send(command); 
            return Ok(res);
        }
        //get is save
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllSave()
        {
            // ASP.NET Core routing ranks literal segments above parameters, so a request to
            // api/ScoutReport/GetAllSave reaches this action rather than Get with an {id} of
            // "GetAllSave".
            List<ReportResponse> res = await _mediator.Send(new GetAllIsSaveCommand { ScoutId = rScoutId});
            return Ok(res);
        }
          //put is save
        [HttpPut]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> ChangeIsSave([FromBody]ChangeIsSaveCommand command)
        {
            // A fresh command is built instead of forwarding the bound body. Only IsSave and Id
            // are kept, and any ScoutId in the body is replaced by rScoutId.
            var res = await _mediator.Send(new ChangeIsSaveCommand
            {ScoutId = rScoutId, IsSave = command.IsSave, Id = command.Id});
            return Ok(res);
        }
        //in review
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInReview()
        {
            // This list uses the same pattern as GetAllSave, but sends its own command type for
            // reports in review.
            List<ReportResponse> res = await _mediator.Send(new GetAllScoutReportInReviewCommand { ScoutId = rScoutId });
            return Ok(res);
        }
        //reject
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllRejected()
        {
            List<ReportResponse> res = await _mediator.Send(new GetAllScoutRejectedCommand { ScoutId = rScoutId });
            return Ok(res);
        }
        //accept
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllAccepted()
        {
            List<ReportResponse> res = await _mediator.Send(new GetAllScoutAcceptedCommand { ScoutId = rScoutId });
            return Ok(res);
        }
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInReadyToReport()
        {
            // The ready-to-report list follows the same pattern, and only the command type differs
            // from the other list actions.
            List<ReportResponse> res = await _mediator.Send(new GetAllInScoutReadyReportCommand { ScoutId = rScoutId });
            return Ok(res);
        }
    }
}
