/*
 * Signs a person in and issues the JWT from which other controllers read identity claims. Login
 * sends the posted credentials through MediatR and looks up whether the person is a scout or a
 * player. It then signs an HMAC-SHA256 token with the issuer, audience and secret from the JWT
 * configuration section, valid for 30 days. get_claims decides which role id goes into the token.
 */
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Player;
using EvreTix.Application.Queries;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.Core.Enums;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;

namespace EvreTix.Api.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class UserController : ControllerBase
    {
        protected readonly IMediator _mediator;
        private readonly IConfiguration _configuration;

        public UserController(IMediator mediator, IConfiguration configuration)
        {
            _mediator = mediator;
            _configuration = configuration;
        }

        [HttpPost]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Login([FromBody] LoginPersonCommand command)
        {
            var result = await _mediator.Send(command);
            // A failed login returns the command result itself, still with HTTP 200.
            if (result.Success)
            {
                // result.Id is cast to Guid, so a successful login must carry a non-null Guid id.
                var adminStatus = await _mediator.Send(new GetAdminStatusQuery()
                {
                    PersonId = (Guid)result.Id
                });
                var authSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));
          
                var validIssuer = _configuration["JWT:ValidIssuer"];
                var validAudience = _configuration["JWT:ValidAudience"];
                var expires = DateTime.Now.AddDays(30);
                // The PersonId claim added here is what BaseApiController.rPersonId and
                // DeviceController.Post parse back into a Guid, and the Name claim holds the phone
                // number that userName returns.
                var claims = get_claims(adminStatus, command.PhoneNumber, result.Id.ToString());

                var signingCred = new SigningCredentials(authSigningKey, SecurityAlgorithms.HmacSha256);

                var token = new JwtSecurityToken(validIssuer, validAudience,
                        claims: claims,
                        expires: expires,
                        signingCredentials: signingCred);

                var jwtToken = new JwtSecurityTokenHandler().WriteToken(token);
                // expires is taken from the signed token's ValidTo rather than from the local
                // expiry variable.
                return Ok(new
                {
                    jwt = jwtToken,
                    expires = token.ValidTo,
                    registerType = adminStatus.RegisterType,
                    accepted = adminStatus.Accepted,
                });

            }
            return Ok(result);
        }

        private Claim[] get_claims(ClientStatusResponse adminStatus, string mobileNumber, string personId)
        {
            var res = new List<Claim>()
            {
                new Claim(ClaimTypes.Name, mobileNumber),
                new Claim("PersonId", personId),
            };
            // Exactly one role id is added: ScoutId when RegisterType equals Scout under a
            // case-sensitive match, otherwise PlayerId, so any other or null register type is
            // treated as a player.
            if (adminStatus.RegisterType == "Scout")
            {
                res.Add(new Claim("ScoutId", adminStatus.ScoutId.ToString()));

            }
            else
            {
                res.Add(new Claim("PlayerId", adminStatus.PlayerId.ToString()));
            }
            return res.ToArray();

        }
    }
}
