/*
 * Drives bookings through api/PlayerAppointment and checks the two ways of paying for them. When
 * the player's wallet covers the location price, the appointment and a completed Wallet payment
 * are made at once. Otherwise the wallet is emptied into a pending payment, the booking is held as
 * an AppointmentTemp under the payment token, and only api/Payment/Accept after the order is
 * approved turns it into an appointment, while api/Payment/Cancel gives the wallet back. The
 * refusal rules and the player's own cancel are checked last.
 */
using EvreTix.Core.Enums;
using static EvreTix.Tests.ApiFactory;

namespace EvreTix.Tests;

[Collection("api")]
public class BookingTests(ApiFactory api)
{
    /// <summary>
    /// Three days ahead at 10:00, well beyond the six-hour lead the API demands.
    /// </summary>
    private static readonly DateTime Day = DateTime.Today.AddDays(3).AddHours(10);

    /// <summary>
    /// UseWallet true lets the API draw on the wallet; the slot goes out as a day plus start and
    /// end times.
    /// </summary>
    private static object Booking(long scoutId, long locationId, DateTime start, int minutes, bool useWallet) => new
    {
        ScoutId = scoutId, LocationScoutId = locationId, Time = start.Date, StartTime = TimeOnly.FromDateTime(start),
        EndTime = TimeOnly.FromDateTime(start.AddMinutes(minutes)), Lat = 1.0, Long = 2.0, Address = "Field 1", Age = 15,
        Fixture = "A - B", PlayerName = "Kid", PlayerTeam = "Team", Representative = "Parent", ShirtNumber = 9, Team = "U16",
        UseWallet = useWallet,
    };

    /// <summary>
    /// The scout gets a device for the pushes a booking sends, the wallet is set directly in the
    /// database, and the location costs 50.
    /// </summary>
    private async Task<(User Scout, User Player, long Location)> Setup(double? wallet)
    {
        var scout = await api.Register("Scout");
        await AddDevice(scout);
        var player = await api.Register("Player");
        api.Db(db => db.Player.Find(player.Id).Wallet = wallet);
        return (scout, player, api.AddLocation(scout.Id, 0, 0, amount: 50));
    }

    private double? Wallet(User player) => api.Db(db => db.Player.Find(player.Id).Wallet);

    [Fact]
    public async Task Booking_PaidFromTheWallet_MakesAWaitingAppointmentAndACompletedPayment()
    {
        var (scout, player, location) = await Setup(wallet: 80);
        var answer = await Send(player.Client, HttpMethod.Post, "api/PlayerAppointment", Booking(scout.Id, location, Day, 90, true));

        var id = (long)answer["id"];
        var appointment = api.Db(db => db.Appointment.Find(id));
        // A fresh booking starts at status 1, the status the waiting lists answer.
        Assert.Equal((1, player.Id, scout.Id), (appointment.Status, appointment.PlayerId, appointment.ScoutId));
        var payment = api.Db(db => db.Payment.Single(p => p.AppointmentId == id));
        // Wallet 80 covers the price 50, so the payment is 50 from the wallet and 80 - 50 leaves
        // 30.
        Assert.Equal(("Wallet", PaymentStatus.Completed, 50.0, player.PersonId), (payment.Token, payment.Status, payment.Amount, payment.PersonId));
        Assert.Equal(30, Wallet(player));
    }

    [Fact]
    public async Task Booking_PaidWithPayPal_IsMadeOnlyOnceThePayerApprovedTheOrder()
    {
        // 50 - 33.3 is 16.700000000000003 as a double; PayPal takes two decimals at most.
        var (scout, player, location) = await Setup(wallet: 33.3);
        var answer = await Send(player.Client, HttpMethod.Post, "api/PlayerAppointment", Booking(scout.Id, location, Day, 90, true));
        // A wallet of 33.3 can't cover 50, so the answer carries the approve link instead of an
        // appointment.
        Assert.Equal("approve", answer["data"]["rel"].ToString());
        var token = api.Db(db => db.AppointmentTemp.Single(p => p.PlayerId == player.Id)).Token;
        // Amount and Status pass through an anonymous type and AsEnumerable because an expression
        // tree can't hold a tuple literal; the whole 50 is recorded with status 0 while the wallet
        // is emptied.
        Assert.Equal((50.0, (PaymentStatus)0), api.Db(db => db.Payment.Where(p => p.Token == token).Select(p => new { p.Amount, p.Status }).AsEnumerable()
            .Select(p => (p.Amount, p.Status)).Single()));
        Assert.Equal(0, Wallet(player));

        var browser = api.CreateClient();
        // Before approval, Accept shows the failure page and makes no appointment.
        Assert.Contains("Payment Failed!", await browser.GetStringAsync($"api/Payment/Accept?token={token}"));
        Assert.False(api.Db(db => db.Appointment.Any(p => p.PlayerId == player.Id)));

        (await api.StandIn().PostAsync($"test/orders/{token}/approve", null)).EnsureSuccessStatusCode();
        // Once the order is approved at the server behind PayPal:BaseUrl, the same Accept link
        // makes the appointment, marks the held booking Accept and links the payment to it.
        Assert.Contains("Payment Successful!", await browser.GetStringAsync($"api/Payment/Accept?token={token}"));
        var appointment = api.Db(db => db.Appointment.Single(p => p.PlayerId == player.Id));
        Assert.Equal((scout.Id, location), (appointment.ScoutId, appointment.LocationScoutId));
        Assert.Equal((int)AppoinmentTempStatus.Accept, api.Db(db => db.AppointmentTemp.Single(p => p.Token == token)).Status);
        var payment = api.Db(db => db.Payment.Single(p => p.Token == token));
        Assert.Equal((PaymentStatus.Success, appointment.Id), (payment.Status, payment.AppointmentId));
    }

    [Fact]
    public async Task PaymentCancel_CancelsTheHeldBookingAndItsPayment_AndGivesBackTheWallet()
    {
        var (scout, player, location) = await Setup(wallet: 20);
        await Send(player.Client, HttpMethod.Post, "api/PlayerAppointment", Booking(scout.Id, location, Day, 90, true));
        var token = api.Db(db => db.AppointmentTemp.Single(p => p.PlayerId == player.Id)).Token;
        // The booking has already moved all 20 out of the wallet.
        Assert.Equal(0, Wallet(player));

        // Cancel also answers the failure page; it marks both the held booking and the payment
        // Canceled and puts the 20 back.
        Assert.Contains("Payment Failed!", await api.CreateClient().GetStringAsync($"api/Payment/Cancel?token={token}"));
        Assert.Equal((int)AppoinmentTempStatus.Canceled, api.Db(db => db.AppointmentTemp.Single(p => p.Token == token)).Status);
        Assert.Equal(PaymentStatus.Canceled, api.Db(db => db.Payment.Single(p => p.Token == token)).Status);
        Assert.Equal(20, Wallet(player));
    }

    [Fact]
    public async Task PaymentAccept_OfABookingThatCanNoLongerBeMade_ShowsTheFailurePage()
    {
        var (scout, player, location) = await Setup(wallet: null);
        await Send(player.Client, HttpMethod.Post, "api/PlayerAppointment", Booking(scout.Id, location, Day, 90, false));
        var token = api.Db(db => db.AppointmentTemp.Single(p => p.PlayerId == player.Id)).Token;
        // Moving the held day to yesterday makes the booking impossible by the time it is
        // accepted, even though the order is then approved.
        api.Db(db => db.AppointmentTemp.Single(p => p.Token == token).Time = DateTime.Today.AddDays(-1));
        (await api.StandIn().PostAsync($"test/orders/{token}/approve", null)).EnsureSuccessStatusCode();

        // Accept refuses and leaves the payment at status 0.
        Assert.Contains("Payment Failed!", await api.CreateClient().GetStringAsync($"api/Payment/Accept?token={token}"));
        Assert.Equal((PaymentStatus)0, api.Db(db => db.Payment.Single(p => p.Token == token)).Status);
    }

    [Fact]
    public async Task Booking_IsRefusedWithoutAFreeLocationOrOutsideTheTimeRules()
    {
        var (scout, player, location) = await Setup(wallet: 80);
        var scoutWithoutLocation = await api.Register("Scout");
        // Refusals still answer a 2xx status, with success false and a message, so Send passes and
        // the message is compared.
        async Task<string> Refusal(long scoutId, DateTime start, int minutes)
        {
            // The location belongs to the first scout even when scoutId names another.
            var answer = await Send(player.Client, HttpMethod.Post, "api/PlayerAppointment", Booking(scoutId, location, start, minutes, true));
            Assert.False((bool)answer["success"]);
            return answer["message"].ToString();
        }

        // A scout with no location gets this message.
        Assert.Equal("Scout Manager is not available now", await Refusal(scoutWithoutLocation.Id, Day, 90));
        // Three hours after the current UTC time falls inside the six-hour lead; the expected
        // message begins with a space.
        Assert.Equal(" You should set Appointment at least for 6 hours later!", await Refusal(scout.Id, DateTime.UtcNow.AddHours(3), 90));
        // 45 minutes is under the 60-minute floor and 180 over the 150-minute ceiling, while 90
        // passes both.
        Assert.Equal("You should set Appointment more than 60 minutes!", await Refusal(scout.Id, Day, 45));
        Assert.Equal("You should set Appointment less than 150 minutes!", await Refusal(scout.Id, Day, 180));
        // None of the refusals made an appointment or touched the wallet of 80.
        Assert.False(api.Db(db => db.Appointment.Any(p => p.PlayerId == player.Id)));
        Assert.Equal(80, Wallet(player));
    }

    [Fact]
    public async Task PlayerCancel_SetsStatus4_AndWithdrawsBothReminders()
    {
        var (scout, player, location) = await Setup(wallet: null);
        // The player needs a device too, so a reminder can be scheduled for each side.
        await AddDevice(player);
        var id = api.AddAppointment(scout.Id, player.Id, location, 1, Day);
        var other = await api.Register("Player");
        // Another player's cancel is refused.
        Assert.False((bool)(await Send(other.Client, HttpMethod.Put, $"api/PlayerAppointment/CancelAppointment?Id={id}"))["success"]);
        // Accepting schedules the reminders that the cancel has to withdraw.
        await Send(scout.Client, HttpMethod.Put, $"api/ScoutAppointment/AcceptAppointment?Id={id}");
        Assert.True(await api.ReminderScheduled(player.PersonId, id));
        Assert.True(await api.ReminderScheduled(scout.PersonId, id));

        var answer = await Send(player.Client, HttpMethod.Put, $"api/PlayerAppointment/CancelAppointment?Id={id}");
        // The player's cancel gives status 4, both in the answer and in the database.
        Assert.Equal(4, (int)answer["data"]["status"]);
        Assert.Equal(4, api.Db(db => db.Appointment.Find(id)).Status);
        // expected false makes ReminderScheduled wait for the job to disappear.
        Assert.False(await api.ReminderScheduled(player.PersonId, id, expected: false));
        Assert.False(await api.ReminderScheduled(scout.PersonId, id, expected: false));
    }
}
