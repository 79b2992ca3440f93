/*
 * Checks the scout and player report endpoints and two admin paging queries. Each report is
 * written straight into the database with a given status, on top of an appointment of status 8
 * that either ended yesterday or starts tomorrow. The tests then read the lists and make edits as
 * the owning scout, another scout or the player. OtherScoutsReport makes a report owned by a new
 * scout, so every endpoint can be checked for keeping to the caller's own rows.
 */
using System.Net;
using EvreTix.Core.Base;
using EvreTix.Core.Entities;
using EvreTix.Core.Repositories;
using Microsoft.Extensions.DependencyInjection;
using static EvreTix.Tests.ApiFactory;

namespace EvreTix.Tests;

[Collection("api")]
public class ReportTests(ApiFactory api)
{
    /// <summary>
    /// Texts sent when writing a report; the seeded rows carry other texts, so a write is visible.
    /// </summary>
    private static readonly object Texts = new { StrengthsText = "Fast", AreasImproveText = "Left foot", SummaryText = "Sign him" };

    private async Task<(User Scout, User Player, Func<int, long> Add)> Setup()
    {
        var scout = await api.Register("Scout");
        var player = await api.Register("Player");
        var location = api.AddLocation(scout.Id, 0, 0);
        // The returned Add makes an ended report at this location with the given status.
        return (scout, player, status => AddReport(scout, player, location, status));
    }

    private long AddReport(User scout, User player, long location, int status, bool ended = true)
    {
        // ended puts the match at 10:00 yesterday, otherwise at 10:00 tomorrow.
        var start = ended ? DateTime.Today.AddDays(-1).AddHours(10) : DateTime.Today.AddDays(1).AddHours(10);
        var report = new Report
        {
            AppoinmentId = api.AddAppointment(scout.Id, player.Id, location, 8, start), ScoutId = scout.Id, Status = status,
            ReportDateTime = DateTime.Now, StrengthsText = "Pace", AreasImproveText = "Heading", SummaryText = "Promising",
        };
        api.Db(db => db.Report.Add(report));
        return report.Id;
    }

    private async Task<long> OtherScoutsReport(int status)
    {
        var other = await api.Register("Scout");
        return AddReport(other, await api.Register("Player"), api.AddLocation(other.Id, 0, 0), status);
    }

    [Fact]
    public async Task ReadyToReport_ListsTheCallersReportsToWrite_Shown2OnceTheMatchEnded()
    {
        var (scout, player, add) = await Setup();
        var ended = add(1);
        var upcoming = AddReport(scout, player, api.AddLocation(scout.Id, 0, 0), 1, ended: false);
        add(3);
        await OtherScoutsReport(1);

        // Sorted by id because the API's order isn't checked.
        var ready = (await Get(scout.Client, "api/ScoutReport/GetAllInReadyToReport")).AsArray().OrderBy(p => (long)p["id"]).ToList();
        // The ended match shows its status-1 report as 2 while the upcoming one stays 1; the
        // status-3 report and the other scout's report aren't listed.
        Assert.Equal(new[] { (ended, 2), (upcoming, 1) }, ready.Select(p => ((long)p["id"], (int)p["status"])));
    }

    [Fact]
    public async Task WriteReport_SavesTheTextsForReview_UnlessAcceptedOrAnotherScouts()
    {
        var (scout, _, add) = await Setup();
        var written = await Send(scout.Client, HttpMethod.Put, $"api/ScoutReport/{add(1)}", Texts);
        // Writing a status-1 report moves it to 3 and stores the sent texts.
        Assert.Equal((3, "Fast", "Sign him"), ((int)written["data"]["status"], written["data"]["strengthsText"].ToString(), written["data"]["summaryText"].ToString()));
        // A status-5 report becomes 6 when written.
        Assert.Equal(6, (int)(await Send(scout.Client, HttpMethod.Put, $"api/ScoutReport/{add(5)}", Texts))["data"]["status"]);

        var accepted = await Send(scout.Client, HttpMethod.Put, $"api/ScoutReport/{add(4)}", Texts);
        // A status-4 report is refused with this message.
        Assert.Equal((false, "Report Accepted!"), ((bool)accepted["success"], accepted["message"].ToString()));
        var foreign = await OtherScoutsReport(1);
        Assert.False((bool)(await Send(scout.Client, HttpMethod.Put, $"api/ScoutReport/{foreign}", Texts))["success"]);
        // The other scout's report still holds its seeded text and status 1; the tuple is built
        // after AsEnumerable because an expression tree can't hold one.
        Assert.Equal(("Pace", 1), api.Db(db => db.Report.Where(p => p.Id == foreign).Select(p => new { p.StrengthsText, p.Status })
            .AsEnumerable().Select(p => (p.StrengthsText, p.Status)).Single()));
    }

    [Fact]
    public async Task GetReport_ShowsTheCallersReportOnly()
    {
        var (scout, _, add) = await Setup();
        Assert.Equal("Pace", (await Get(scout.Client, $"api/ScoutReport/{add(3)}"))["strengthsText"].ToString());
        // GetAsync is called directly: the answer is 204 with no body, which Get would fail to
        // parse.
        var foreign = await scout.Client.GetAsync($"api/ScoutReport/{await OtherScoutsReport(3)}");
        Assert.Equal(HttpStatusCode.NoContent, foreign.StatusCode);
    }

    [Fact]
    public async Task SavedReports_AreMarkedAndUnmarkedByTheirScoutOnly()
    {
        var (scout, _, add) = await Setup();
        var report = add(4);
        // Marking answers success, and the report then appears in the saved list.
        Assert.True((bool)(await Send(scout.Client, HttpMethod.Put, "api/ScoutReport/ChangeIsSave", new { Id = report, IsSave = true }))["success"]);
        Assert.Equal(new[] { report }, Ids(await Get(scout.Client, "api/ScoutReport/GetAllSave")));

        var foreign = await OtherScoutsReport(4);
        Assert.False((bool)(await Send(scout.Client, HttpMethod.Put, "api/ScoutReport/ChangeIsSave", new { Id = foreign, IsSave = true }))["success"]);
        // The refused mark left the other scout's report unsaved.
        Assert.False(api.Db(db => db.Report.Find(foreign)).IsSave);

        // Unmarking empties the saved list again.
        await Send(scout.Client, HttpMethod.Put, "api/ScoutReport/ChangeIsSave", new { Id = report, IsSave = false });
        Assert.Empty((await Get(scout.Client, "api/ScoutReport/GetAllSave")).AsArray());
    }

    [Fact]
    public async Task ReviewLists_SortTheCallersReportsByStatus()
    {
        var (scout, _, add) = await Setup();
        var inReview = new[] { add(3), add(6) };
        var rejected = add(5);
        var accepted = add(4);
        add(1);
        await OtherScoutsReport(3);

        // In review holds statuses 3 and 6, rejected holds 5 and accepted 4; status 1 and the
        // other scout's report appear in none.
        Assert.Equal(inReview, Ids(await Get(scout.Client, "api/ScoutReport/GetAllInReview")));
        Assert.Equal(new[] { rejected }, Ids(await Get(scout.Client, "api/ScoutReport/GetAllRejected")));
        Assert.Equal(new[] { accepted }, Ids(await Get(scout.Client, "api/ScoutReport/GetAllAccepted")));
    }

    [Fact]
    public async Task PlayerReports_ShowTheTextsOnlyOnceAccepted()
    {
        var (_, player, add) = await Setup();
        var inReview = add(3);
        var accepted = add(4);
        long AppointmentOf(long report) => api.Db(db => db.Report.Find(report)).AppoinmentId;

        var inProgress = Assert.Single((await Get(player.Client, "api/PlayerReport/GetAllInProgress")).AsArray());
        // Before acceptance the player gets the report without its texts, so strengthsText comes
        // back null.
        Assert.Equal((inReview, null), ((long)inProgress["id"], inProgress["strengthsText"]));
        var completed = Assert.Single((await Get(player.Client, "api/PlayerReport/GetAllInCompleted")).AsArray());
        Assert.Equal((accepted, "Pace"), ((long)completed["id"], completed["strengthsText"].ToString()));

        // The same holds when reading by appointment: summaryText is null until the report is
        // accepted.
        Assert.Null((await Get(player.Client, $"api/PlayerReport/GetByAppointment?appointmentId={AppointmentOf(inReview)}"))["summaryText"]);
        Assert.Equal("Promising", (await Get(player.Client, $"api/PlayerReport/GetByAppointment?appointmentId={AppointmentOf(accepted)}"))["summaryText"].ToString());
    }

    [Fact]
    public async Task AdminQueries_PageInIdOrder_WithoutOverlapOrGap()
    {
        var (scout, _, add) = await Setup();
        // The three scouts are registered in turn, so their ids ascend in the order the pages must
        // follow.
        var scoutIds = new[] { scout.Id, (await api.Register("Scout")).Id, (await api.Register("Scout")).Id };
        var reportIds = new[] { add(3), add(4), add(5) };
        // Two pages of size 2 over three rows: page 1 gives two rows and page 2 the last one.
        var firstPage = new PagedQueryRequest { Page = 1, Size = 2 };
        var secondPage = new PagedQueryRequest { Page = 2, Size = 2 };

        using var scope = api.Services.CreateScope();
        var scouts = scope.ServiceProvider.GetRequiredService<IScoutRepository>();
        // Filtering to this test's ids keeps rows from other tests off the pages.
        var pagedScouts = (await scouts.GetScouts(p => scoutIds.Contains(p.Id), firstPage)).Concat(await scouts.GetScouts(p => scoutIds.Contains(p.Id), secondPage));
        // The joined pages equal all three ids in order, so nothing repeats and nothing is
        // skipped.
        Assert.Equal(scoutIds, pagedScouts.Select(p => p.Id));
        // GetScout loads the person, whose phone is the one registered.
        Assert.Equal(scout.Phone, (await scouts.GetScout(p => p.Id == scout.Id)).Person.Phone);

        var reports = scope.ServiceProvider.GetRequiredService<IReportRepository>();
        var pagedReports = (await reports.GetReportAdminPaging(p => reportIds.Contains(p.Id), firstPage))
            .Concat(await reports.GetReportAdminPaging(p => reportIds.Contains(p.Id), secondPage));
        Assert.Equal(reportIds, pagedReports.Select(p => p.Id));
    }
}
