/*
 * Looks up a scout through MediatR, finds every device of that scout's person, and starts one FCM
 * data push per device. The title and body of each push come from the attribute on the
 * notification type.
 */
using System.Reflection;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Queries;
using EvreTix.Core.Enums;
using EvreTix.FcmPusher;
using MediatR;

namespace EvreTix.Application
{
    /// <summary>
    /// Pushes a notification to every device of a scout, as the base controllers do.
    /// </summary>
    public class NotificationAppHandler
    {
        private readonly IMediator _mediator;

        public NotificationAppHandler(IMediator mediator)
        {
            _mediator = mediator;
        }

        public async Task SendMessageToScout(long scoutId, PushNotificationType type, string body)
        {
            // type must name a field of PushNotificationType that carries PushNotifAttribute;
            // otherwise GetField or the attribute lookup yields null and reading notif fails.
            var notif = typeof(PushNotificationType).GetField(type.ToString()).GetCustomAttribute<PushNotifAttribute>();
            var scout = await _mediator.Send(new ScoutCommand { ScoutId = scoutId });
            var devices = await _mediator.Send(new GetDeviceQuery { PersonId = scout.PersonId });
            foreach (var device in devices)
            {
                // Each push runs on its own task and is discarded rather than awaited, so this
                // method returns before any device is reached.
                _ = Task.Run(() => Admin_PusherService.PushDataMessage(notif.Body, device, response => { },
                    (int)type, "Scout", notif.Title, null));
            }
        }
    }
}
