/*
 * Base for authenticated API controllers: the Authorize attribute here applies to every subclass.
 * The class supplies the caller's identity from token claims and helpers that push messages to all
 * of a person's registered devices. Both send helpers look up devices through GetDeviceQuery and
 * do nothing when the message is null or no devices are found. The static enum helpers read
 * PushNotifAttribute text for notification titles and bodies.
 */
using Jalbenex.FcmPusher.Model;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using EvreTix.Application.Model;
using EvreTix.Application.Queries;
using EvreTix.Application.Responses;
using EvreTix.Core.Entities;
using EvreTix.FcmPusher;
using System;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Threading.Tasks;

namespace EvreTix.Api.Controllers._Base
{
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class BaseApiController : Controller
    {
        protected readonly IMediator _mediator;
        public BaseApiController(IMediator mediator)
        {
            _mediator = mediator;
        }

        /// <summary>
        /// Parses the PersonId claim issued at login; a missing or non-Guid claim throws.
        /// </summary>
        protected Guid rPersonId => Guid.Parse(Request.HttpContext.User.FindFirstValue("PersonId"));
        /// <summary>
        /// Identity.Name comes from the Name claim, which login fills with the phone number.
        /// </summary>
        protected string userName => Request.HttpContext.User.Identity.Name;

        protected async Task SendMessageToPerson(Guid personId, PushMessageModel pushMessageModel = null,
            string errorRoute = "")
        {
            var devices = await _mediator.Send(new GetDeviceQuery()
            {
                PersonId = personId,
            });

            if (pushMessageModel != null && devices != null && devices.Any())
            {
                foreach (var device in devices)
                {
                    // Each push is started without being awaited, so this method returns before
                    // delivery and never sees the outcome.
                    PushData(pushMessageModel, device);
                }
            }
        }
        protected async Task SendMessageToPersonScadule(Guid personId, PushMessageModel pushMessageModel, Func<PushMessageModel,Device,Task> callback)
        {
            var devices = await _mediator.Send(new GetDeviceQuery()
            {
                PersonId = personId,
            });

            if (pushMessageModel != null && devices != null && devices.Any())
            {
                foreach (var device in devices)
                {
                    // Pushes run one device at a time and each is awaited; an exception from the
                    // callback stops the loop for the remaining devices.
                    await callback(pushMessageModel, device);
                }
            }
        }

        private void PushData(PushMessageModel pushMessageModel, Device device)
        {
            // The response callback is empty, so the results and failures of the push are
            // discarded.
            Task.Run(() =>
            {
                Admin_PusherService.PushDataMessage(pushMessageModel.MessageBody,
                    device,
                    (PushNotificationResponse response) => { },
                    pushMessageModel.Type, pushMessageModel.ClientType, title: pushMessageModel.Title, data:pushMessageModel.Data);
            });
            
        }


        public static string GetEnumBody(Enum value)
        {
            if (value == null)
                return "";

            var enumType = value.GetType();
            // An enum value with no matching named field, such as an undefined number, gives a
            // null field and falls back to ToString.
            var field = enumType.GetField(value.ToString());
            var attributes = field?.GetCustomAttributes(typeof(PushNotifAttribute), false);
            var attribute = attributes?.SingleOrDefault() as PushNotifAttribute;

            // Example: a member without PushNotifAttribute returns its own name.
            return attribute != null ? attribute.Body : value.ToString();
        }
        public static string GetEnumTitle(Enum value)
        {
            if (value == null)
                return "";

            var enumType = value.GetType();
            var field = enumType.GetField(value.ToString());
            var attributes = field?.GetCustomAttributes(typeof(PushNotifAttribute), false);
            var attribute = attributes?.SingleOrDefault() as PushNotifAttribute;

            // Uses the same lookup as GetEnumBody but returns the attribute's Title.
            return attribute != null ? attribute.Title : value.ToString();
        }
    }
}
