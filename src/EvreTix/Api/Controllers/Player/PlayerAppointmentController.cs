/*
 * Exposes the calling player's appointment endpoints: reading appointments by id or status,
 * booking, cancelling and searching for available scouts. Each action forwards a MediatR command
 * scoped to the inherited rPlayerId. Booking checks scout availability and the requested time
 * window, then uses CalculateMoney to work out what is left to pay after the wallet. If nothing is
 * left, the appointment and a wallet-token payment are recorded at once. Otherwise a PayPal order
 * is opened and a temporary appointment holds the booking. Validation failures are returned with
 * HTTP 200 as a NoAcess message, not as error status codes.
 */
using System.Globalization;
using MediatR;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using EvreTix.Api.Controllers._Base;
using EvreTix.Application;
using EvreTix.Application.Commands;
using EvreTix.Application.Commands.Appointment;
using EvreTix.Application.Commands.Payment;
using EvreTix.Application.Commands.Player;
using EvreTix.Application.Commands.Player.Appointment;
using EvreTix.Application.Commands.Player.AppointmentTemp;
using EvreTix.Application.Responses;
using EvreTix.Core.Enums;
using EvreTix.Payment;

namespace EvreTix.Api.Controllers.Player
{
    /// <summary>
    /// [controller] resolves to PlayerAppointment, so routes sit under api/PlayerAppointment, and
    /// actions with [action] add their method name, e.g. api/PlayerAppointment/GetAllWaiting.
    /// </summary>
    [ApiController]
    [Route("api/[controller]")]
    public class PlayerAppointmentController : BasePlayerApiController
    {
        /// <summary>
        /// Used only by Post, to open an order when the wallet does not cover the full price.
        /// </summary>
        private PaypalClient _paypalClient;

        public PlayerAppointmentController(IMediator mediator,Application.Scaduler scaduler, PaypalClient paypalClient) : base(mediator,scaduler)
        {
            _paypalClient = paypalClient;
        }

        /// <summary>
        /// Get Match by Id
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet("{id}")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetMatchScout([FromRoute] int id)
        {
            // Passing PlayerId along with the id lets the handler limit the lookup to the caller's
            // own appointments.
            var appointment = await _mediator.Send(new GetAppointmentCommand
            {
                PlayerId = rPlayerId,
                Id = id
            });
            return Ok(appointment);
        }

        /// <summary>
        /// Get Next appointment must be accepted or rejected by Scout
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllWaiting()
        {
            
            // Uses the same command as GetAllBystatus with the status fixed to Waiting.
            var model = await _mediator.Send(new GetAllPlayerAppointmentCommand()
            {
                PlayerId = rPlayerId,
                Status = (int)AppoinmentStatus.Waiting
            });
            return Ok(model);
        }
        /// <summary>
        /// Get all appointments with the given status
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllBystatus([FromQuery]AppoinmentStatus status)
        {
            // The status comes from the query string and is sent to the handler as its integer
            // value.
            var model = await _mediator.Send(new GetAllPlayerAppointmentCommand()
            {
                PlayerId = rPlayerId,
                Status = (int)status
            });
            return Ok(model);
        }

        /// <summary>
        /// Get all canceled by Player
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllCanceled()
        {
            // This uses a command separate from GetAllPlayerAppointmentCommand and sends only the
            // player id, with no status filter.
            var model = await _mediator.Send(new GetAllPlayerCanceledAppointmentCommand()
            {
                PlayerId = rPlayerId
            });
            return Ok(model);
        }

        /// <summary>
        /// Get All Inprogress
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInProgress()
        {
            // Only the player id is sent; the command type alone decides which appointments come
            // back.
            var model = await _mediator.Send(new GetAllInProgressAppointmentCommand()
            {
                PlayerId = rPlayerId,
            });
            return Ok(model);
        }

        /// <summary>
        /// Get All Completed
        /// </summary>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> GetAllInComplete()
        {
            // Despite the method name, this sends the completed-appointments command.
            var model = await _mediator.Send(new GetAllCompleteAppointmentCommand()
            {
                PlayerId = rPlayerId,
            });
            return Ok(model);
        }



        /// <summary>
        /// NonAction stops this public helper from being routed as an endpoint. Returns what the
        /// player still owes after the wallet: for PlayerAmount 50 and Wallet 20 it returns 30, and
        /// for Wallet 80 it returns 0.
        /// </summary>
        [NonAction]
        public async Task<double> CalculateMoney(AddAppointmentInput input, Application.Responses.LocationScoutResponse resultLocationScout)
        {
            if (input.UseWallet==true)
            {
                var player = await _mediator.Send(new GetPlayerCommand
                {
                    PlayerId = rPlayerId
                });

                if (player.Wallet != null && player.Wallet > 0)
                {
                    if (player.Wallet> resultLocationScout.PlayerAmount)
                    {
                        // Zero here sends Post down the wallet-only branch.
                        return 0;
                    }
                    return (resultLocationScout.PlayerAmount - (double)player.Wallet);
                }
            }
           // Reached when the wallet is not requested, is null, or is zero or below, so the full
           // amount is owed.
           return resultLocationScout.PlayerAmount;
           
        }
        /// <summary>
        /// Returns the wallet balance left after paying PlayerAmount, re-reading the player so it
        /// sees the current stored balance. For Wallet 80 and amount 50 it returns 30; for Wallet
        /// 20 it returns 0, because the whole balance went into the payment.
        /// </summary>
        [NonAction]
        public async Task<double> CalculateWallet( Application.Responses.LocationScoutResponse resultLocationScout)
        {

            var player = await _mediator.Send(new GetPlayerCommand
            {
                PlayerId = rPlayerId
            });

            if (player.Wallet != null && player.Wallet >0)
            {
                if (player.Wallet < resultLocationScout.PlayerAmount)
                {
                    return 0;
                }
                return ((double)player.Wallet - resultLocationScout.PlayerAmount );
            }
            // A null wallet becomes 0; a zero or negative balance is returned unchanged.
            return (player.Wallet.GetValueOrDefault());
        }
        /// <summary>
        /// Add Add Appointmet
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpPost]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> Post([FromBody] AddAppointmentInput input)
        {
            // Returns null when the scout cannot take this location and time slot; otherwise it
            // supplies the PlayerAmount that the pricing below uses.
            var resultLocationScout = await _mediator.Send(new AvailableScoutByIdCommand
            {
                EndTime = input.EndTime,
                StartTime = input.StartTime,
                Lat = input.Lat,
                Long = input.Long,
                ScoutId = input.ScoutId,
                Time = DateOnly.FromDateTime(input.Time)
            });

            if (resultLocationScout == null)
            {
                return Ok(new NoAcess() { Message = "Scout Manager is not available now" });
            }

            #region CheckTimeofMatch
            // Hours from now until the start, and the length of the match in minutes, e.g. 18:00
            // to 19:30 gives 90.
            double Hour = input.StartDateAndTime().Subtract(DateTime.UtcNow).TotalHours;
            double Minutes = input.EndDateAndTime().Subtract(input.StartDateAndTime()).TotalMinutes; 
            #endregion

            // The start must be at least 6 hours away; 60 to 150 minutes inclusive is accepted as
            // the length.
            if (Hour < 6)
            {
                return Ok(new NoAcess() { Message = " You should set Appointment at least for 6 hours later!" });
            }
            if (Minutes < 60)
            {
                return Ok(new NoAcess() { Message = "You should set Appointment more than 60 minutes!" });
            }
            if (Minutes > 150)
            {
                return Ok(new NoAcess() { Message = "You should set Appointment less than 150 minutes!" });
            }




            // With UseWallet false this is always the full PlayerAmount, so a zero price then
            // means the scout charges nothing.
            var price =  await CalculateMoney(input,resultLocationScout);
            // Wallet fully covers the cost: create the appointment directly, with no PayPal step.
            if (price == 0)
            {
                var response = await _mediator.Send(new AddAppointmentCommand
                {
                    Address = input.Address,
                    StartTime = input.StartTime,
                    Lat = input.Lat,
                    Long = input.Long,
                    LocationScoutId = input.LocationScoutId,
                    ScoutId = input.ScoutId,
                    ShirtNumber = input.ShirtNumber,
                    Team = input.Team,
                    Time = input.Time,
                    Representative = input.Representative,
                    PlayerId = rPlayerId,
                    PlayerTeam = input.PlayerTeam,
                    PlayerName = input.PlayerName,
                    EndTime = input.EndTime,
                    Age = input.Age,
                        Fixture = input.Fixture,
                    Status = (int)AppoinmentStatus.Waiting,
                    
                    
                });
                if (response.IsSuccess())
                {
                    // The payment is recorded for the full PlayerAmount under the token "Wallet",
                    // then updated to Completed and linked to the new appointment's Id.
                    await _mediator.Send(new CreatePaymentCommand
                    {
                        Action = (int)PaymentAction.Pay,
                        Amount = resultLocationScout.PlayerAmount,
                        LocationScoutId = input.LocationScoutId,
                        PersonId = rPersonId,
                        Token = "Wallet"
                    });

                    await _mediator.Send(new UpdatePaymentCommand
                    {
                        Token = "Wallet",
                        Status = PaymentStatus.Completed,
                        AppointmentId = (long)response.Id
                    });
                    // Must run before the wallet update, since it computes the new balance from
                    // the stored one, e.g. 80 - 50 = 30.
                    var wallet = await CalculateWallet(resultLocationScout);
                    await _mediator.Send(new UpdatePlayerWalletCommand
                    {
                        NewAmount = wallet,
                        PlayerId = rPlayerId

                    });

                    // The scout is notified only when the appointment was created; the response is
                    // returned either way.
                    await SendMessageToScout(input.ScoutId, PushNotificationType.Appointment);
                }

                return Ok(response);
            }
            try
            {
                // Invariant "F2" formatting gives a dot decimal and two places whatever the server
                // culture, e.g. 30 becomes "30.00".
                var response = await _paypalClient.CreateOrder(price.ToString("F2", CultureInfo.InvariantCulture), "USD", "INV001");
                // The payment stores the full PlayerAmount, not the charged price, keyed by the
                // PayPal order id so it can be matched later.
                var result = await _mediator.Send(new CreatePaymentCommand
                {
                    Action = (int)PaymentAction.Pay,
                    Amount = resultLocationScout.PlayerAmount,
                    LocationScoutId = input.LocationScoutId,
                    PersonId = rPersonId,
                    Token = response.id
                });
                // Wallet records the part covered by the wallet, e.g. 50 - 30 = 20; the booking
                // stays temporary and carries the order token and payment id.
                var appointmentTempResult = await _mediator.Send(new CreateAppointmentTempCommand
                {
                    Address = input.Address,
                    StartTime = input.StartTime,
                    Lat = input.Lat,
                    Long = input.Long,
                    LocationScoutId = input.LocationScoutId,
                    ScoutId = input.ScoutId,
                    ShirtNumber = input.ShirtNumber,
                    Team = input.Team,
                    Time = input.Time,
                    PlayerId = rPlayerId,
                    Representative = input.Representative,
                    PlayerTeam = input.PlayerTeam,
                    PlayerName = input.PlayerName,
                    EndTime = input.EndTime,
                    Age = input.Age,
                    Fixture = input.Fixture,
                    Status= (int)AppoinmentStatus.Waiting,
                    Token = response.id,
                    PaymentId = (long)result.Id,
                    Wallet = resultLocationScout.PlayerAmount - price,
                });
                // The wallet is debited as soon as the temporary booking succeeds, before any
                // PayPal completion is seen here; e.g. Wallet 20 against amount 50 leaves 0.
                if (appointmentTempResult.IsSuccess()&& input.UseWallet)
                {
                    var wallet = await  CalculateWallet(resultLocationScout);
                    await _mediator.Send(new UpdatePlayerWalletCommand
                    {
                        NewAmount = wallet,
                        PlayerId = rPlayerId

                    });

                }
                // The last link of the PayPal order response is returned to the client.
                return Ok(new Success() { Data = response.links.Last() });
            }
            catch (Exception)
            {
                // Any exception from the PayPal call or the commands in this branch yields an
                // empty NoAcess with HTTP 200; exceptions raised before the try still propagate.
                return Ok(new NoAcess() { });
            }
        }


        /// <summary>
        /// Cancel Appointment
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpPut]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> CancelAppointment([FromQuery] int Id)
        {
            // PlayerId is sent with the Id, so the update targets the caller's own appointment.
            var result = await _mediator.Send(new UpdateAppointmentCommand
            {
                Status = (int)AppoinmentStatus.Canceled,
                Id = Id,
                PlayerId = rPlayerId

            });
            if (result.IsSuccess())
            {
                // On success, Data is cast to the updated Appointment entity to get the scout and
                // the start time.
                var model = (EvreTix.Core.Entities.Appointment)result.Data;
                await SendMessageToScout(model.ScoutId, PushNotificationType.Cancel);
                // The 24-hour reminders for both the scout and the player, the latter through
                // rPersonId, are removed for this appointment's start time.
                await DeleteScoutScadule(model.ScoutId,Id,PushNotificationType.AppointmentReminder24,model.StartDateAndTime());
                await DeleteScadule(rPersonId,Id,PushNotificationType.AppointmentReminder24,model.StartDateAndTime());

            }
            return Ok(result);
        }




        /// <summary>
        /// Get available scouts
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        /// <response code="200">Returns Ok result.</response>
        /// <response code="400">If the given data is not valid</response> 
        [HttpGet]
        [Route("[action]")]
        [ProducesResponseType(200)]
        [EnableCors("AllowOrigin")]
        public async Task<ActionResult> AvailableScouts([FromQuery] AvailableScoutCommand input)
        {

            // The query-bound command is forwarded as-is, so every search filter comes straight
            // from the query string.
            var result = await _mediator.Send(input);
            return Ok(result);
        }

    }
}
