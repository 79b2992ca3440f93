/*
 * Registers a new scout in two steps and signs them in straight away. A person record is created
 * first from the form's name, phone and password. Its id then keys both the scout command and the
 * scout's upload folder. If creating the scout throws, the person is removed again by phone
 * number. On success it issues a 30-day JWT carrying the phone, person id and scout id, attempts a
 * confirmation email, and returns the token with the scout's acceptance state.
 */
using MediatR;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Authenticate;
using EvreTix.Application.Responses;
using EvreTix.FcmPusher;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace EvreTix.Api.Controllers.Scout
{
    [ApiController]
    [Route("api/[controller]")]
    public class RegisterScoutController : ControllerBase
    {
        protected readonly IMediator _mediator;
        private readonly IConfiguration _configuration;
        private EvreTix.FcmPusher.IEmailSender _emailSender;
        private readonly IWebHostEnvironment Environment;

        public RegisterScoutController(IMediator mediator,
        IConfiguration configuration,IWebHostEnvironment _environment, EvreTix.FcmPusher.IEmailSender emailSender)
        {
            _mediator = mediator;
            _configuration = configuration;
            Environment = _environment;
            _emailSender= emailSender;
        }


        [HttpPost]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Post([FromForm] RegisterScoutCommand command)
        {
            var result = await _mediator.Send(new RegisterPersonCommand
            {
                FirstName = command.FirstName,
                LastName = command.LastName,
                PhoneNumber = command.PhoneNumber,
                Password = command.Password,
            });
            // A null id from the person command means no person was created. The response then
            // reports the number as already taken, with Success false but still HTTP 200.
            if (result.Id==null)
            {
                return Ok(new CommandResponse { Success=false,Message="This number is exist"});
            }
            command.PersonId = result.Id;
            string contentRootPath = Environment.ContentRootPath;
            // Uploaded files go under ContentRoot/FileContent/{PersonId}, the same layout the club
            // connection upload uses.
            command.BaseVirtualPath = Path.Combine(contentRootPath, $"FileContent/{command.PersonId}");
            ScoutResponse scout;
            try
            {
               scout = await _mediator.Send(command);
            }
            catch (Exception)
            {
                // Undoes the person creation above by deleting the person by phone number, then
                // answers with NoAcess instead of a token.
                await _mediator.Send(new DeletePersonCommand()
                {
                    PhoneNumber = command.PhoneNumber
                });
                return Ok(new NoAcess());
            }
            var status = new ClientStatusResponse() { ScoutId = scout.Id, Accepted = scout.Accepted };
            // The ScoutId claim added here is what rScoutId in BaseScoutApiController parses on
            // every later scout request.
            var authClaims = get_claims(status, command.PhoneNumber, command.PersonId.ToString());

            // The token is signed with HMAC-SHA256 using the UTF-8 bytes of JWT:Secret. Issuer and
            // audience also come from configuration, and notBefore is passed as null.
            var authSigninKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_configuration["JWT:Secret"]));

            var token = new JwtSecurityToken(

                _configuration["JWT:ValidIssuer"],

                _configuration["JWT:ValidAudience"],
                authClaims,
                null,

                 expires: DateTime.Now.AddDays(30),

                 signingCredentials: new SigningCredentials(authSigninKey, SecurityAlgorithms.HmacSha256)

            );
            // Email failures are caught and ignored, so registration still returns a token when
            // sending fails.
            try
            {
                await SendEmail(command.Email);
            }
            catch (Exception)
            {

            }
            // selector is always "Scout" for this endpoint, and IsConfirmed mirrors scout.Accepted
            // from the created scout.
            return Ok(new { token = new JwtSecurityTokenHandler().WriteToken(token), expiration = token.ValidTo, selector = "Scout", IsConfirmed = status.Accepted });
        }
        /// <summary>
        /// Builds the claim set: Name holds the mobile number, PersonId holds the given string, and
        /// ScoutId is the only value taken from the status object.
        /// </summary>
        private Claim[] get_claims(ClientStatusResponse adminStatus, string mobileNumber, string personId)
        {
            var authClaims = new List<Claim>
                {
                    new Claim(ClaimTypes.Name,mobileNumber),
                    new Claim("PersonId",personId),



                };

            authClaims.Add(new Claim("ScoutId", adminStatus.ScoutId.ToString()));
            return authClaims.ToArray();
        }
        /// <summary>
        /// Composes a fixed HTML notice saying the request was received and is under review, then
        /// passes it to the email sender for the given address.
        /// </summary>
        protected async Task SendEmail(string email)
        {

            var contentBuilder = new StringBuilder();
            contentBuilder.AppendFormat("<h1>Registered</h1>");
            contentBuilder.AppendFormat("<br />");
            contentBuilder.AppendFormat("<p>Thank you for submitting your request through our app. We have received your request and are reviewing it.\n\nYou can expect a response within 24 hours with further information.\n\nBest regards,\n\nJordan Hale\nEvreTix\nsupport@evretix.example\n</p>");
            _emailSender.SendEmail(email, "s", contentBuilder);
        }
    }
}
