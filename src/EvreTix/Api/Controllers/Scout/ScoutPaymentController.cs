/*
 * Serves api/ScoutPayment. A GET binds GetAllScoutTransactionScoutCommand from the query string,
 * sets its ScoutId to the base controller's rScoutId, and returns whatever the MediatR handler
 * produces with status 200.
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
    public class ScoutPaymentController : BaseScoutApiController
    {
        public ScoutPaymentController(IMediator mediator, Scaduler _scaduler) : base(mediator, _scaduler) { }
        [HttpGet]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Get([FromQuery] GetAllScoutTransactionScoutCommand command)
        {
            // The value is assigned after binding, so a ScoutId given in the query string is
            // replaced and the request stays scoped to rScoutId.
            command.ScoutId=rScoutId;
            var res=await _mediator.Send(command);
            return Ok(res);
        }
}
}
