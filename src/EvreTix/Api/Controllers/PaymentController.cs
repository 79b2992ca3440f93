/*
 * Handles the browser redirects that end a PayPal checkout for a scout appointment, keyed by the
 * order token in the query string. Both actions first load the temporary appointment stored under
 * that token. They then update its status and the matching payment record through MediatR, call
 * PaypalClient.CaptureOrder, and answer with a self-contained HTML page from viewCheck. Accept
 * turns a completed capture into a real appointment and notifies the scout; Cancel returns to the
 * player any wallet amount the temporary appointment held.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using EvreTix.Application;
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Commands.Payment;
using EvreTix.Application.Commands.Player;
using EvreTix.Application.Commands.Scout;
using EvreTix.Application.Model;
using EvreTix.Application.Queries;
using EvreTix.Application.Responses;
using EvreTix.Application.Scouts.Command.LocationScout;
using EvreTix.Core.Entities;
using EvreTix.Core.Enums;
using EvreTix.Payment;
using System;
using System.IdentityModel.Tokens.Jwt;

namespace EvreTix.Api.Controllers
{
    [Route("api/[controller]")]
    public class PaymentController : ControllerBase
    {
        protected readonly IMediator _mediator;

        private readonly IConfiguration _configuration;

        /// <summary>
        /// Injected PayPal client; both actions call CaptureOrder with the incoming token.
        /// </summary>
        private readonly PaypalClient _paypalClient;
        public PaymentController(IMediator mediator, IConfiguration configuration, PaypalClient paypalClient)
        {
            _mediator = mediator;
            _configuration = configuration;
            _paypalClient = paypalClient;
        }

        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Cancel([FromQuery] string token)
        {
            var input = await _mediator.Send(new GetAppointmentTempCommand() { Token = token });
            // The wallet is topped up only when the temporary appointment is still Waiting and
            // holds a positive wallet amount, and a null lookup skips it. Example: a player wallet
            // of 40 and a held amount of 15 give a new amount of 55, and a null player wallet
            // counts as 0.
            if (input?.Status == (int)AppoinmentStatus.Waiting && input.Wallet > 0)
            {
                var player = await _mediator.Send(new GetPlayerCommand() { PlayerId = input.PlayerId });
                await _mediator.Send(new UpdatePlayerWalletCommand() { PlayerId = input.PlayerId, NewAmount = player.Wallet.GetValueOrDefault() + input.Wallet });
            }
            // These status updates run even when no temporary appointment matched the token.
            await _mediator.Send(new UpdateAppointmentTempCommand()
            {
                Token = token,
                Status = AppoinmentTempStatus.Canceled,
            });

            await _mediator.Send(new UpdatePaymentCommand()
            {
                Token = token,
                Status = PaymentStatus.Canceled,
            });

            await _paypalClient.CaptureOrder(token);


            return new ContentResult
            {
                ContentType = "text/html",
                StatusCode = 200,
                Content = viewCheck(false),
            };
        }
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Accept([FromQuery] string token)
        {

            var input = await _mediator.Send(new GetAppointmentTempCommand() { Token = token });

            // When nothing is stored for the token, the success page is returned and no status,
            // capture or appointment step runs.
            if (input == null)
            {
                return new ContentResult
                {
                    ContentType = "text/html",
                    StatusCode = 200,
                    Content = viewCheck(true),
                };
            }


            // The temporary record is marked Accept before the capture is tried, so it keeps that
            // status even when the capture below does not complete.
            await _mediator.Send(new UpdateAppointmentTempCommand()
            {
                Token = token,
                Status = AppoinmentTempStatus.Accept,
            });

            var captureResponse = await _paypalClient.CaptureOrder(token);

            // Only the exact status string COMPLETED counts as paid; any other status returns the
            // failure page, and no appointment is created.
            bool isSuccess = captureResponse.status == "COMPLETED";

            if (!isSuccess)
            {
                return new ContentResult
                {
                    ContentType = "text/html",
                    StatusCode = 200,
                    Content = viewCheck(false),
                };
            }

            // Copies every booking detail from the temporary record into the permanent
            // appointment, which is created directly in the Accepted state because the payment has
            // been captured.
            var addAppointmentCommand = new AddAppointmentCommand()
            {
                Lat = input.Lat,
                Long = input.Long,
                LocationScoutId = input.LocationScoutId,
                ScoutId = input.ScoutId,
                Team = input.Team,
                Time = input.Time,
                PlayerId = input.PlayerId,
                Address = input.Address,
                StartTime = input.StartTime,
                ShirtNumber = input.ShirtNumber,
                Representative = input.Representative,
                PlayerTeam = input.PlayerTeam,
                PlayerName = input.PlayerName,
                EndTime = input.EndTime,
                Age = input.Age,
                Fixture = input.Fixture,
                Status = (int)AppoinmentStatus.Accepted
            };

            var response = await _mediator.Send(addAppointmentCommand);
            // The scout is notified, and the payment is marked Success with the new appointment
            // id, only when creation succeeded; response.Id is cast to long, so a successful
            // response must carry an Id.
            if (response.IsSuccess())
            {
                await new NotificationAppHandler(_mediator).SendMessageToScout(input.ScoutId, PushNotificationType.addAppointment, "");
                await _mediator.Send(new UpdatePaymentCommand()
                {
                    Token = token,
                    Status = PaymentStatus.Success,
                    AppointmentId = (long)response.Id
                });
            }

            // The page shows whether the appointment was created, not only whether the capture
            // completed.
            return new ContentResult
            {
                ContentType = "text/html",
                StatusCode = 200,
                Content = viewCheck(response.IsSuccess()),
            };
        }


        /// <summary>
        /// Returns one of two fixed HTML pages with inline styles and no external resources; each
        /// carries a button that opens the mobile app through its custom URL scheme.
        /// </summary>
        private string viewCheck(bool isSuccess)
        {
            if (isSuccess)
            {
                return @"<!DOCTYPE html>
<html lang=""en"">
<head>
    <meta charset=""UTF-8"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>Payment Successful</title>
    <style>
        body {
            font-family: Arial, sans-serif;
            background-color: #f4f4f4;
            text-align: center;
            padding: 50px;
        }
        .container {
            background-color: #fff;
            padding: 20px;
            border-radius: 10px;
            box-shadow: 0 0 10px rgba(0, 0, 0, 0.1);
            display: inline-block;
        }
        .success-icon {
            font-size: 50px;
            color: green;
        }
        .message {
            font-size: 24px;
            margin: 20px 0;
        }
        .details {
            font-size: 18px;
            color: #555;
        }
        .button {
            display: inline-block;
            margin-top: 20px;
            padding: 10px 20px;
            font-size: 18px;
            color: #fff;
            background-color: green;
            border: none;
            border-radius: 5px;
            cursor: pointer;
            text-decoration: none;
        }
        .button:hover {
            background-color: darkgreen;
        }
    </style>
</head>
<body>
    <div class=""container"">
        <div class=""success-icon"">✔️</div>
        <div class=""message"">Payment Successful!</div>
        <div class=""details"">Thank you for your payment. Your transaction has been completed successfully.</div>
        <a href=""appScout://evretix/success"" class=""button"">Back to Application</a>
    </div>
</body>
</html>
";
            }

            return @"<!DOCTYPE html>
<html lang=""en"">
<head>
    <meta charset=""UTF-8"">
    <meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
    <title>Payment Failed</title>
    <style>
        body {
            font-family: Arial, sans-serif;
            background-color: #f4f4f4;
            text-align: center;
            padding: 50px;
        }
        .container {
            background-color: #fff;
            padding: 20px;
            border-radius: 10px;
            box-shadow: 0 0 10px rgba(0, 0, 0, 0.1);
            display: inline-block;
        }
        .error-icon {
            font-size: 50px;
            color: red;
        }
        .message {
            font-size: 24px;
            margin: 20px 0;
        }
        .details {
            font-size: 18px;
            color: #555;
        }
        .button {
            display: inline-block;
            margin-top: 20px;
            padding: 10px 20px;
            font-size: 18px;
            color: #fff;
            background-color: red;
            border: none;
            border-radius: 5px;
            cursor: pointer;
            text-decoration: none;
        }
        .button:hover {
            background-color: darkred;
        }
    </style>
</head>
<body>
    <div class=""container"">
        <div class=""error-icon"">❌</div>
        <div class=""message"">Payment Failed!</div>
        <div class=""details"">We encountered an issue with your payment. Please try again or contact support.</div>
        <a href=""appScout://evretix/success"" class=""button"">Back to Application</a>
    </div>
</body>
</html>
";



        }
    }
}
