/*
 * Follows an appointment through the scout's actions: accept, cancel, the start of the match and
 * the scout's payment list. Appointments are seeded straight into the database with a status and a
 * start. Each action is then called as the owning scout and as a stranger, and the test checks the
 * answer, the stored status, the reminder jobs and the rows the action writes.
 */
using EvreTix.Core.Entities;
using static EvreTix.Tests.ApiFactory;

namespace EvreTix.Tests;

[Collection("api")]
public class ScoutFlowTests(ApiFactory api)
{
    /// <summary>
    /// Two days ahead at 10:00, so a match there hasn't begun.
    /// </summary>
    private static readonly DateTime Future = DateTime.Today.AddDays(2).AddHours(10);

    /// <summary>
    /// A start five minutes ago, for a match of ten minutes that runs now.
    /// </summary>
    private static DateTime Running => DateTime.Now.AddMinutes(-5);

    /// <summary>
    /// Reads only the success flag of a scout action on the appointment id.
    /// </summary>
    private async Task<bool> Succeeds(User scout, string action, long id) =>
        (bool)(await Send(scout.Client, HttpMethod.Put, $"api/ScoutAppointment/{action}?Id={id}"))["success"];

    private async Task<(User Scout, User Player, long Location)> Setup()
    {
        var scout = await api.Register("Scout");
        var player = await api.Register("Player");
        // Both sides get a device, so reminders and pushes have a target.
        await AddDevice(scout);
        await AddDevice(player);
        return (scout, player, api.AddLocation(scout.Id, 0, 0));
    }

    /// <summary>
    /// Seeds a payment with token Wallet and amount 50 for the appointment.
    /// </summary>
    private long AddPayment(User player, long appointmentId)
    {
        var payment = new EvreTix.Core.Entities.Payment { PersonId = player.PersonId, Token = "Wallet", Amount = 50, AppointmentId = appointmentId };
        api.Db(db => db.Payment.Add(payment));
        return payment.Id;
    }

    [Fact]
    public async Task Accept_ApprovesTheAppointment_AndSchedulesBothReminders()
    {
        var (scout, player, location) = await Setup();
        var id = api.AddAppointment(scout.Id, player.Id, location, 1, Future);
        // A stranger scout's accept is refused and the status stays 1.
        Assert.False(await Succeeds(await api.Register("Scout"), "AcceptAppointment", id));
        Assert.Equal(1, api.Db(db => db.Appointment.Find(id)).Status);

        var answer = await Send(scout.Client, HttpMethod.Put, $"api/ScoutAppointment/AcceptAppointment?Id={id}");
        // The owner's accept gives status 2 and schedules a reminder for each side.
        Assert.Equal(2, (int)answer["data"]["status"]);
        Assert.True(await api.ReminderScheduled(player.PersonId, id));
        Assert.True(await api.ReminderScheduled(scout.PersonId, id));
    }

    [Fact]
    public async Task Cancel_RefusesAWaitingAppointment_CancelsAnApprovedOne_AndWithdrawsItsReminders()
    {
        var (scout, player, location) = await Setup();
        var waiting = api.AddAppointment(scout.Id, player.Id, location, 1, Future);
        // A waiting appointment cancelled by the scout becomes 3.
        Assert.Equal(3, (int)(await Send(scout.Client, HttpMethod.Put, $"api/ScoutAppointment/CancelAppointment?Id={waiting}"))["data"]["status"]);

        var approved = api.AddAppointment(scout.Id, player.Id, location, 1, Future);
        await Send(scout.Client, HttpMethod.Put, $"api/ScoutAppointment/AcceptAppointment?Id={approved}");
        // A stranger can't cancel the approved one, and its reminder stays.
        Assert.False(await Succeeds(await api.Register("Scout"), "CancelAppointment", approved));
        Assert.True(await api.ReminderScheduled(player.PersonId, approved));
        // The owner's cancel of an approved appointment gives 5 and withdraws both reminders.
        Assert.Equal(5, (int)(await Send(scout.Client, HttpMethod.Put, $"api/ScoutAppointment/CancelAppointment?Id={approved}"))["data"]["status"]);
        Assert.False(await api.ReminderScheduled(player.PersonId, approved, expected: false));
        Assert.False(await api.ReminderScheduled(scout.PersonId, approved, expected: false));
    }

    [Fact]
    public async Task GetAppointment_ShowsARunningMatchAs7_AndAnEndedCompletedOneAs9()
    {
        var (scout, player, location) = await Setup();
        // Each call seeds a 10-minute appointment and answers the status the API shows for it.
        async Task<int> Shown(int status, DateTime start) =>
            (int)(await Get(scout.Client, $"api/ScoutAppointment/{api.AddAppointment(scout.Id, player.Id, location, status, start, 10)}"))["status"];

        // Status 2 during the match shows as 7 and an ended 8 shows as 9; in the other cases the
        // stored status is shown.
        Assert.Equal(7, await Shown(2, Running));
        Assert.Equal(2, await Shown(2, Future));
        Assert.Equal(9, await Shown(8, DateTime.Today.AddDays(-1).AddHours(10)));
        Assert.Equal(8, await Shown(8, Running));
    }

    [Fact]
    public async Task MatchStart_PaysTheScoutCompletesTheAppointmentAndOpensAReport_OnlyForARunningMatch()
    {
        var (scout, player, location) = await Setup();
        // Status 2, started five minutes ago and lasting ten, so the match runs now.
        var id = api.AddAppointment(scout.Id, player.Id, location, 2, Running, 10);
        var payment = AddPayment(player, id);
        // A stranger's MatchStart is refused and writes no transaction.
        Assert.False(await Succeeds(await api.Register("Scout"), "MatchStart", id));
        Assert.False(api.Db(db => db.ScoutTransaction.Any(p => p.AppointmentId == id)));

        // The owner's MatchStart sets status 8, pays the scout with a transaction tied to the
        // player's payment, and opens a report of status 1.
        Assert.True(await Succeeds(scout, "MatchStart", id));
        Assert.Equal(8, api.Db(db => db.Appointment.Find(id)).Status);
        var transaction = api.Db(db => db.ScoutTransaction.Single(p => p.AppointmentId == id));
        Assert.Equal((scout.Id, payment), (transaction.ScoutId, transaction.PaymentId));
        var report = api.Db(db => db.Report.Single(p => p.AppoinmentId == id));
        Assert.Equal((1, scout.Id), (report.Status, report.ScoutId));

        // A second call on the appointment, now at 8, is refused, and so is a call on an approved
        // appointment that hasn't started.
        Assert.False(await Succeeds(scout, "MatchStart", id));
        var future = api.AddAppointment(scout.Id, player.Id, location, 2, Future);
        Assert.False(await Succeeds(scout, "MatchStart", future));
    }

    [Fact]
    public async Task ScoutPayments_AreTheCallersOwn_PagedByPageAndSize()
    {
        var (scout, player, location) = await Setup();
        var other = await api.Register("Scout");
        // Each transaction gets its own status-8 appointment and Wallet payment.
        long AddTransaction(long scoutId)
        {
            var appointment = api.AddAppointment(scoutId, player.Id, location, 8, Future);
            var transaction = new ScoutTransaction { AppointmentId = appointment, ScoutId = scoutId, PaymentId = AddPayment(player, appointment) };
            api.Db(db => db.ScoutTransaction.Add(transaction));
            return transaction.Id;
        }
        var mine = new[] { AddTransaction(scout.Id), AddTransaction(scout.Id), AddTransaction(scout.Id) };
        AddTransaction(other.Id);

        // Page 1 of size 2 gives the first two rows and page 2 the third; without paging all three
        // are answered, and the other scout's row never is.
        Assert.Equal(mine[..2], Ids(await Get(scout.Client, "api/ScoutPayment?Page=1&Size=2")));
        Assert.Equal(mine[2..], Ids(await Get(scout.Client, "api/ScoutPayment?Page=2&Size=2")));
        Assert.Equal(mine, Ids(await Get(scout.Client, "api/ScoutPayment")));
    }
}
