/*
 * Base for controllers acting for a player. It reads the player id from the token and offers
 * helpers that build push messages. These messages are either sent now through SendMessageToPerson
 * or queued as jobs on the shared Scaduler. Scheduled jobs are keyed
 * "{type}-{personId}-{appointmentId}", and cancelling rebuilds the same key. A job can therefore
 * be removed only with the exact type, person and appointment it was created with.
 */
using MediatR;
using Microsoft.AspNetCore.Http;
using Quartz;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Model;
using EvreTix.Core.Enums;
using System.Security.Claims;

namespace EvreTix.Api.Controllers._Base
{
    public class BasePlayerApiController : BaseApiController
    {
        protected readonly Scaduler _scaduler;
        public BasePlayerApiController(IMediator mediator, Scaduler scaduler) : base(mediator)
        {
            _scaduler= scaduler;
        }
        /// <summary>
        /// Parses the PlayerId claim; if the claim is missing or not numeric, long.Parse throws.
        /// </summary>
        protected long rPlayerId
        {
            get
            {
                return long.Parse(Request.HttpContext.User.FindFirstValue("PlayerId"));
            }
        }

        /// <summary>
        /// Resolves the scout's person id and sends the message. Every exception, including a
        /// failed lookup, is swallowed so the calling action carries on.
        /// </summary>
        protected async Task SendMessageToScout(long scoutId,PushNotificationType value, string body = "", object? data = null, string errorRoute = "")
        {
            try
            {
                var mess = FillNotifData(value, data);
                var scout = await _mediator.Send(new ScoutCommand() { ScoutId = scoutId });
                await SendMessageToPerson(scout.PersonId,mess , errorRoute);
            }
            catch { }
        }
        protected async Task SendMessageToPlayer(long player, PushNotificationType value, string body = "", object? data = null, string errorRoute = "")
        {
            var mess = FillNotifData(value, data);
            // FillNotifData sets ClientType to "Scout" by default, so it is overwritten here for a
            // message addressed to a player.
            mess.ClientType = "Player";
            var pl = await _mediator.Send(new Application.Commands.Player.GetPlayerCommand() { PlayerId = player });
            await SendMessageToPerson(pl.PersonId, mess, errorRoute);
        }
        protected async Task SendMessageToScoutScadule(long scoutId,long appointmentId, PushNotificationType value,DateTime time, string body = "", object? data = null)
        {
            var scout = await _mediator.Send(new ScoutCommand() { ScoutId = scoutId });
            await SendMessageScadule(scout.PersonId,appointmentId, value,time,body, data);
        }
        protected async Task SendMessageScadule(Guid personId, long appointmentId, PushNotificationType value, DateTime time, string body = "", object? data = null )
        {
            var mess=FillNotifData(value, data);
            await SendMessageToPersonScadule(personId, mess, async(push,device) =>
            {
                // time.ToLocalTime() treats a time of Unspecified kind as UTC. For example, 10:00
                // Unspecified becomes 13:00 on a UTC+3 server.
                await _scaduler.SetScadule($"{value}-{personId}-{appointmentId}", value.ToString(), time.ToLocalTime(), push, device);
            });
        }
        /// <summary>
        /// Title and body come from GetEnumTitle and GetEnumBody for the type, and Type stores the
        /// enum's numeric value.
        /// </summary>
        protected PushMessageModel FillNotifData(PushNotificationType value, object? data = null)
        {
            return new PushMessageModel
            {
                Title = GetEnumTitle(value),
                MessageBody = GetEnumBody(value),
                Data = data,
                Type = (int)value,
                ClientType = "Scout"
            };
        }
        protected async Task DeleteScoutScadule(long scoutId, long appointmentId, PushNotificationType value, DateTime time, string body = "", object? data = null)
        {
            var scout = await _mediator.Send(new ScoutCommand() { ScoutId = scoutId });
            await DeleteScadule(scout.PersonId, appointmentId, value, time, body, data);
        }
        protected async Task DeleteScadule(Guid personId, long appointmentId, PushNotificationType value, DateTime time, string body = "", object? data = null)
        {
             

          // Only the key and group are used. For example, AppointmentReminder24 for appointment 42
          // cancels "AppointmentReminder24-{personId}-42" in group "AppointmentReminder24".
          await  _scaduler.CancelScadule($"{value}-{personId}-{appointmentId}",value.ToString());
        }
    }
}
