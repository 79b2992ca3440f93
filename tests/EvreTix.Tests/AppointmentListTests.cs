/*
 * Checks that the scout and player appointment lists pick rows by status and by whether the start
 * lies ahead or behind, and that the scout list command answers only that scout's rows. Rows are
 * written straight into the database, and each test registers new users, so the lists hold only
 * that test's rows.
 */
using EvreTix.Application.Commands.Appointment;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using static EvreTix.Tests.ApiFactory;

namespace EvreTix.Tests;

[Collection("api")]
public class AppointmentListTests(ApiFactory api)
{
    /// <summary>
    /// Two days ahead and two days back, both at 10:00 local time, well clear of now on either
    /// side.
    /// </summary>
    private static readonly DateTime Future = DateTime.Today.AddDays(2).AddHours(10);
    private static readonly DateTime Past = DateTime.Today.AddDays(-2).AddHours(10);

    [Fact]
    public async Task ScoutLists_SortTheScoutsAppointmentsByStatusAndTime()
    {
        var scout = await api.Register("Scout");
        var player = await api.Register("Player");
        var location = api.AddLocation(scout.Id, 0, 0);
        long Add(int status, DateTime start) => api.AddAppointment(scout.Id, player.Id, location, status, start);
        // The status-3 row below lands in none of the four lists, and approved or completed rows
        // on the wrong side of now are left out too.
        var waiting = Add(1, Future);
        Add(3, Future);
        var canceled = new[] { Add(4, Future), Add(5, Future) };
        var approved = Add(2, Future);
        Add(2, Past);
        var completed = Add(8, Past);
        Add(8, Future);

        Assert.Equal(new[] { waiting }, Ids(await Get(scout.Client, "api/ScoutAppointment/GetAllWaiting")));
        Assert.Equal(canceled, Ids(await Get(scout.Client, "api/ScoutAppointment/GetAllCanceled")));
        Assert.Equal(new[] { approved }, Ids(await Get(scout.Client, "api/ScoutAppointment/GetAllInProgress")));
        Assert.Equal(new[] { completed }, Ids(await Get(scout.Client, "api/ScoutAppointment/GetAllInComplete")));
        Assert.Equal(1, (int)(await Get(scout.Client, $"api/ScoutAppointment/{waiting}"))["status"]);
    }

    [Fact]
    public async Task PlayerLists_SortThePlayersAppointmentsByStatusAndTime()
    {
        var scout = await api.Register("Scout");
        var player = await api.Register("Player");
        // No location here; the player lists are checked without one.
        long Add(int status, DateTime start) => api.AddAppointment(scout.Id, player.Id, null, status, start);
        var waiting = Add(1, Future);
        var byPlayer = Add(4, Future);
        var byScout = Add(5, Future);
        var approved = Add(2, Future);
        Add(2, Past);
        var completed = Add(8, Past);
        Add(8, Future);

        Assert.Equal(new[] { waiting }, Ids(await Get(player.Client, "api/PlayerAppointment/GetAllWaiting")));
        // GetAllBystatus with Canceled answers only status 4, while GetAllCanceled answers both 4
        // and 5.
        Assert.Equal(new[] { byPlayer }, Ids(await Get(player.Client, "api/PlayerAppointment/GetAllBystatus?status=Canceled")));
        Assert.Equal(new[] { byPlayer, byScout }, Ids(await Get(player.Client, "api/PlayerAppointment/GetAllCanceled")));
        Assert.Equal(new[] { approved }, Ids(await Get(player.Client, "api/PlayerAppointment/GetAllInProgress")));
        Assert.Equal(new[] { completed }, Ids(await Get(player.Client, "api/PlayerAppointment/GetAllInComplete")));
        Assert.Equal("Kid", (await Get(player.Client, $"api/PlayerAppointment/{approved}"))["playerName"].ToString());
    }

    [Fact]
    public async Task GetAllScoutAppointmentCommand_AnswersEveryAppointmentOfTheScout()
    {
        var scout = await api.Register("Scout");
        var other = await api.Register("Scout");
        var player = await api.Register("Player");
        var mine = new[] { api.AddAppointment(scout.Id, player.Id, null, 1, Future), api.AddAppointment(scout.Id, player.Id, null, 8, Past) };
        api.AddAppointment(other.Id, player.Id, null, 1, Future);

        // The command goes through MediatR directly, in a scope of its own as Db uses, without the
        // HTTP layer or a token.
        using var scope = api.Services.CreateScope();
        var list = await scope.ServiceProvider.GetRequiredService<IMediator>().Send(new GetAllScoutAppointmentCommand { ScoutId = scout.Id });
        // Order is applied because the command's order isn't checked; the other scout's row must
        // not appear.
        Assert.Equal(mine, list.Select(p => p.Id).Order());
    }
}
