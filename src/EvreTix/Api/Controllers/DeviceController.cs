/*
 * Registers devices for push messages and tells client apps whether their installed version is
 * still allowed. Post turns the posted device id and FCM token into a RegisterDeviceCommand, ties
 * it to the signed-in person when a token is present, and hands it to MediatR. CheckVersion
 * compares the reported build number against either the web or the native thresholds from the
 * bound AppVersionModel options, and the deviceId request header decides which pair is used.
 */
using System.Security.Claims;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using EvreTix.Application;
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Commands.Device;
using EvreTix.Application.Model;
using EvreTix.Application.Queries;
using EvreTix.Application.Responses;
using EvreTix.Core;
using EvreTix.Core.Entities;
using EvreTix.Core.Enums;
using EvreTix.Core.Models;
using EvreTix.Payment;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;

namespace EvreTix.Api.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class DeviceController : ControllerBase
    {
        protected readonly IMediator _mediator;
        protected readonly AppVersionModel _appVersion;
        /// <summary>
        /// The options value is read once here; CheckVersion uses its shop_number and shop_force
        /// pairs.
        /// </summary>
        public DeviceController(IMediator mediator, IOptions<AppVersionModel> appVersion)
        {
            _mediator = mediator;
            _appVersion = appVersion.Value;
        }
        [HttpPost]
        [EnableCors("AllowOrigin")]
        public async Task<IActionResult> Post([FromBody] InputDeviceModel inputModel)
        {
            var command = new RegisterDeviceCommand()
            {
                DeviceId = inputModel.DeviceId,
                FcmToken = inputModel.FcmToken,
            };

            // Anonymous calls are accepted and PersonId is set only for authenticated requests;
            // the claim must then hold a Guid string, as issued by UserController.Login, or
            // Guid.Parse throws.
            if (User?.Identity?.IsAuthenticated ?? false)
                command.PersonId = Guid.Parse(Request.HttpContext.User.FindFirstValue("PersonId"));

            var result = await _mediator.Send(command);
            return Ok(result);
        }

        /// <summary>
        /// Treats the caller as a web client when the deviceId header starts with the pwaEvreTix
        /// prefix; a missing header yields an empty string and so false, and any exception also
        /// falls back to false.
        /// </summary>
        private bool checkIsDevicePwa()
        {
            bool isPwa = false;
            try
            {
                var deviceId = HttpContext.Request.Headers["deviceId"].ToString();
                return deviceId.StartsWith("pwaEvreTix");
            }
            catch (Exception)
            {
                
            }
            return isPwa;
        }

        [HttpGet]
        [Route("[action]")]
        [EnableCors("AllowOrigin")]
        public async Task<IActionResult> CheckVersion(string appName, int installVersion)
        {
            // Example: shop_number 12, shop_force true and installVersion 10 give the rejection
            // below; with shop_force false, or installVersion 12 or higher, the call succeeds.
            if (checkIsDevicePwa())
            {
                if (appName == "evretix" && _appVersion.shop_number_web > installVersion && _appVersion.shop_force_web)
                {
                    // A rejection is sent inside a 200 response with Success false, so clients
                    // must read the body rather than the HTTP status.
                    return Ok(new CommandResponse()
                    {
                        Success = false,
                        Message = "This Version does not support",
                        StatusCode = "200",
                    });
                }
            }
            else
            {
                if (appName == "evretix" && _appVersion.shop_number > installVersion && _appVersion.shop_force)
                {
                    return Ok(new CommandResponse()
                    {
                        Success = false,
                        Message = "This Version does not support",
                        StatusCode = "200",
                    });
                }
            }

            return Ok(new Success());
        }

    }
}
