/*
 * Returns the calling player's own profile at GET api/Player by sending GetPlayerCommand with the
 * inherited rPlayerId. The player is taken only from the base controller, so the client passes no
 * id.
 */
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using EvreTix.Api.Controllers._Base;
using EvreTix.Application.Commands.Player;

namespace EvreTix.Api.Controllers.Player
{
  
    [Route("api/[controller]")]
    public class PlayerController : BasePlayerApiController
    {
        public PlayerController(IMediator mediator, Application.Scaduler _scaduler) : base(mediator,_scaduler)
        {

        }
        /// <summary>
        /// Get Player Data
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Get()
        {
            var model = await _mediator.Send(new GetPlayerCommand()
            {
                PlayerId = rPlayerId
            });
            return Ok(model);
        }
    }
}
