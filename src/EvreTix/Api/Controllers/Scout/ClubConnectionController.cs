/*
 * Exposes the calling scout's club connections over HTTP: listing them, adding one from a form
 * post, and deleting one by id. Each action takes the scout id from the caller's token through
 * rScoutId, not from the request. It then hands a command to the mediator and returns that
 * command's result with status 200.
 */
using MediatR;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Quartz;
using EvreTix.Api.Controllers._Base;
using EvreTix.Application.Commands.Scout;

namespace EvreTix.Api.Controllers.Scout
{
    [Route("api/[controller]")]
    public class ClubConnectionController : BaseScoutApiController
    {
        private readonly IWebHostEnvironment Environment;

        public ClubConnectionController(IMediator mediator, Scaduler _scaduler, IWebHostEnvironment _environment) : base(mediator,_scaduler)
        {
            this.Environment = _environment;
        }
        [HttpGet]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Get()
        {
            var result = await _mediator.Send(new GetAllClubConnectionsCommand() { ScoutEntityId = rScoutId });
            return Ok(result);
        }




        
        //Post

        [HttpPost]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Post([FromForm] AddClubConnectionsCommand command)
        {
            // Any ScoutEntityId bound from the form is overwritten with the token's value.
            command.ScoutEntityId = rScoutId;
            string contentRootPath = Environment.ContentRootPath;
            // Files for this request go under the person's own folder. For example, content root
            // /app and person id P give /app/FileContent/P.
            command.BaseVirtualPath = Path.Combine(contentRootPath, $"FileContent/{rPersonId}");
            var result = await _mediator.Send(command);
            return this.Ok(result);
        }
        [HttpDelete("{Id}")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Post(int Id)
        {
            // The caller's scout id is sent alongside the route id, so the delete is tied to the
            // scout making the request.
            var result = await _mediator.Send(new DeleteClubConnectionsCommand()
            {
                Id = Id,
                ScoutEntityId = rScoutId
            });
            return this.Ok(result);
        }
    }
}
