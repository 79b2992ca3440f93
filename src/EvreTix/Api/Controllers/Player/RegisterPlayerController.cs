/*
 * Registers a player from a form post in two mediator steps: it first creates the person, and then
 * it creates the player linked to that person. After that it returns a signed JWT. If the person
 * step returns no Id, the method stops before any player is created. The token carries the phone
 * number, the person id and the player id. It is signed with the same issuer, audience and secret
 * that Program.cs checks, so the bearer handler accepts it on later requests.
 */
using MediatR;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Scout.Authenticate;
using EvreTix.Application.Responses;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace EvreTix.Api.Controllers.Player
{
    [ApiController]
    [Route("api/[controller]")]
    public class RegisterPlayerController : ControllerBase
    {
        protected readonly IMediator _mediator;
        private readonly IConfiguration _configuration;

        public RegisterPlayerController(IMediator mediator, IConfiguration configuration)
        {
            _mediator = mediator;
            _configuration = configuration;
        }

        [HttpPost]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Post([FromForm] RegisterPlayerCommand command)
        {
            var result = await _mediator.Send(new RegisterPersonCommand
            {
                FirstName = command.FirstName,
                LastName = command.LastName,
                PhoneNumber = command.PhoneNumber,
                Password = command.Password,
            });
            // A null Id is taken to mean the phone number is already registered. The reply is
            // still HTTP 200, with Success false.
            if (result.Id == null)
            {
                return Ok(new CommandResponse { Success = false, Message = "This number is exist" });
            }
            // The new person's id is written into the player command before it is sent, so that
            // handler can link the player. Any PersonId the client posted is overwritten here.
            command.PersonId = result.Id;
            var player = await _mediator.Send(command);
            var authClaims = new[]
            {
                new Claim(ClaimTypes.Name, command.PhoneNumber),
                new Claim("PersonId", command.PersonId.ToString()),
                new Claim("PlayerId", player.Id.ToString()),
            };
            // The key is the UTF-8 bytes of JWT:Secret, the same bytes Program.cs gives the bearer
            // validation. If either side changes, tokens from here stop validating.
            var authSigninKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));
            // The lifetime is 30 days from the current local time. JwtSecurityToken stores the
            // expiry in UTC, so ValidTo in the reply is UTC.
            var token = new JwtSecurityToken(_configuration["JWT:ValidIssuer"], _configuration["JWT:ValidAudience"], authClaims,
                expires: DateTime.Now.AddDays(30),
                signingCredentials: new SigningCredentials(authSigninKey, SecurityAlgorithms.HmacSha256));
            return Ok(new { token = new JwtSecurityTokenHandler().WriteToken(token), expiration = token.ValidTo, selector = "Player" });
        }
    }
}
