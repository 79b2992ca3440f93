/*
 * Exposes the current scout's profile at api/Scout through MediatR. GET sends a ScoutCommand built
 * from the base controller's rScoutId, and PUT stamps rScoutId and rPersonId onto the incoming
 * EditScoutCommand before sending it. Both actions return the handler's ScoutResponse with status
 * 200.
 */
using Microsoft.AspNetCore.Mvc;
using EvreTix.Api.Controllers._Base;
using MediatR;
using EvreTix.Application.Responses;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Commands.Scout.Report;
using EvreTix.Application.Commands.Authenticate;
using Quartz;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.AspNetCore.Cors;




namespace EvreTix.Api.Controllers.Scout
{
    [Route("api/[controller]")]
    public class ScoutController : BaseScoutApiController
    {

        /// <summary>
        /// The mediator and the Scaduler go straight to the base controller, which provides
        /// _mediator, rScoutId and rPersonId.
        /// </summary>
        public ScoutController(IMediator mediator, Scaduler _scaduler) : base(mediator, _scaduler) { }
        [HttpGet]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Get()
        {

            ScoutResponse res = await _mediator.Send(new ScoutCommand
            {
                ScoutId = rScoutId
            });
            return Ok(res);
        }
        [HttpPut]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Put([FromBody] EditScoutCommand command)
        {
            // These values are assigned after model binding, so any ScoutId or PersonId sent in
            // the body is overwritten.
            command.ScoutId = rScoutId;
            command.PersonId = rPersonId;
            ScoutResponse res = await _mediator.Send(command);
            return Ok(res);
        }
    }
}
