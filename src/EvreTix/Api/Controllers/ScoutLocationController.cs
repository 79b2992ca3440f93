/*
 * Exposes create, read, update and delete endpoints for the locations a scout offers, each scoped
 * to the scout given by rScoutId from BaseScoutApiController. Every action maps its input onto a
 * MediatR command and returns the handler's result unchanged in a 200 response. Post and Put send
 * the same AddLocationScoutCommand and differ only in whether the route Id is set.
 */
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using EvreTix.Api.Controllers._Base;
using EvreTix.Application;
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Commands.Scout.LocationScout;
using EvreTix.Application.Responses;
using EvreTix.Application.Scouts.Command.LocationScout;
using EvreTix.Core.Entities;
using System;
using System.Threading.Tasks;

namespace EvreTix.Api.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class ScoutLocationController : BaseScoutApiController
    {
        public ScoutLocationController(IMediator mediator, Scaduler _scaduler) : base(mediator, _scaduler) { }


        [HttpGet]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Get()
        {
            // The request is limited to the caller's own locations, and no scout id is taken from
            // the request.
            var result = await _mediator.Send(new GetLocationScoutCommand()
            {
                ScoutId = rScoutId
            });

            return Ok(result);
        }

        [HttpPost]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Post([FromBody] LocationScoutInput input)
        {
            // The owner is always the calling scout, so a body cannot create a location for
            // another scout.
            var command = new AddLocationScoutCommand()
            {
                Title = input.Title,
                ScoutId = rScoutId,
                Active = input.Active,
                Lat = input.Lat,
                Long = input.Long,
                Radius = input.Radius,
                Amount = input.Amount
            };

            var result = await _mediator.Send(command);
            return Ok(result);
        }

        [HttpPut("{Id}")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Put([FromBody] LocationScoutInput input, [FromRoute] int Id)
        {
            // Put reuses AddLocationScoutCommand with Id set from the route, and the route value
            // is the only Id placed on the command.
            var command = new AddLocationScoutCommand()
            {
                Title = input.Title,
                ScoutId = rScoutId,
                Active = input.Active,
                Lat = input.Lat,
                Long = input.Long,
                Radius = input.Radius,
                Id = Id,
                Amount = input.Amount
            };

            var result = await _mediator.Send(command);
            return Ok(result);
        }

        [HttpDelete("{Id}")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Delete([FromRoute] int Id)
        {
            // Pairs the route Id with the caller's ScoutId, so the handler receives both the
            // record and its owner.
            var command = new DeleteLocationScoutCommand()
            {
                Id = Id,
                ScoutId = rScoutId,
            };
            var result = await _mediator.Send(command);
            return Ok(result);
        }


    }
}
