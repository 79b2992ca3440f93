/*
 * Scout-side counterpart of BasePlayerApiController. It reads the scout id from the token and
 * offers helpers that notify players immediately or schedule and cancel reminder jobs on the
 * shared Scaduler. Messages default to ClientType "Player". Scheduling and cancelling both use the
 * "{type}-{personId}-{appointmentId}" key, matching the player-side helpers for any given
 * reminder.
 */
using MediatR;
using Microsoft.AspNetCore.Http;
using Quartz;
using EvreTix.Application.Commands.Player;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Model;
using EvreTix.Core.Enums;
using System.Security.Claims;

namespace EvreTix.Api.Controllers._Base
{
    public class BaseScoutApiController : BaseApiController
    {
        protected readonly Scaduler _scaduler;
        public BaseScoutApiController(IMediator mediator, Scaduler scaduler) : base(mediator)
        {
            _scaduler = scaduler;
        }
        protected long rScoutId
        {
            get
            {
                // Reads the ScoutId claim written at registration; long.Parse throws if the claim
                // is missing or not a number.
                return long.Parse(Request.HttpContext.User.FindFirstValue("ScoutId"));
            }
        }

        protected async Task SendMessageToPlayer(long player, PushNotificationType value, string body = "", object? data = null, string errorRoute = "")
        {
            var mess = FillNotifData(value, data);
            var pl = await _mediator.Send(new GetPlayerCommand() { PlayerId = player });
            await SendMessageToPerson(pl.PersonId, mess, errorRoute);
        }
        /// <summary>
        /// Looks up the player's person id, then schedules through SendMessageToMySelf, which
        /// schedules for whatever person id it is given.
        /// </summary>
        protected async Task SendMessageToPlayerScadule(long player, long appointmentId, PushNotificationType value, DateTime time, string body = "", object? data = null)
        {
            var pl = await _mediator.Send(new GetPlayerCommand() { PlayerId = player });
            await SendMessageToMySelf(pl.PersonId, appointmentId, value, time, body, data);
        }
        protected async Task SendMessageToMySelf(Guid personId, long appointmentId, PushNotificationType value, DateTime time, string body = "", object? data = null)
        {
            var mess = FillNotifData(value, data);   
            await SendMessageToPersonScadule(personId,mess,async (push,device)=>
                {

                    // Spaces inside the interpolation braces do not change the output, so this key
                    // equals the one DeleteScadule rebuilds.
                    await _scaduler.SetScadule($"{ value}-{ personId}-{appointmentId}", value.ToString(), time.ToLocalTime(), push, device);
                    
                });
        }
        protected PushMessageModel FillNotifData(PushNotificationType value, object? data=null)
        {
            return new PushMessageModel
            {
                Title = GetEnumTitle(value),
                MessageBody = GetEnumBody(value),
                Data = data,
                Type = (int)value,
                ClientType = "Player"
            };
        }
     
        /// <summary>
        /// Resolves the player's person id first, because jobs are keyed by person id rather than
        /// player id.
        /// </summary>
        protected async Task DeletePlayerScadule(long playerId, long appointmentId, PushNotificationType value, DateTime time, string body = "", object? data = null)
        {
            var pl = await _mediator.Send(new GetPlayerCommand() { PlayerId = playerId });
            await DeleteScadule(pl.PersonId, appointmentId, value, time, body, data);
        }
        protected async Task DeleteScadule(Guid personId, long appointmentId, PushNotificationType value, DateTime time, string body = "", object? data = null)
        {

            await _scaduler.CancelScadule($"{value}-{personId}-{appointmentId}", value.ToString());
        }
    }
}
