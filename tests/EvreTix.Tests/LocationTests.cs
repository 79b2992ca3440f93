/*
 * Checks the scout location endpoints and the search for available scouts: a location is seen,
 * edited and deleted only by its own scout, and the search answers active, unbooked locations
 * nearest first.
 */
using static EvreTix.Tests.ApiFactory;

namespace EvreTix.Tests;

[Collection("api")]
public class LocationTests(ApiFactory api)
{
    [Fact]
    public async Task Locations_AreListedAddedEditedAndDeleted_OnlyByTheirScout()
    {
        var scout = await api.Register("Scout");
        var other = await api.Register("Scout");
        var added = await Send(scout.Client, HttpMethod.Post, "api/ScoutLocation",
            new { Title = "North", Lat = 1.0, Long = 2.0, Radius = 3.0, Amount = 40.0, Active = true });
        var id = (long)added["data"]["id"];
        await Send(scout.Client, HttpMethod.Put, $"api/ScoutLocation/{id}",
            new { Title = "South", Lat = 1.0, Long = 2.0, Radius = 3.0, Amount = 60.0, Active = true });

        var location = Assert.Single((await Get(scout.Client, "api/ScoutLocation")).AsArray());
        // playerAmount equals amount here, 60 after the edit.
        Assert.Equal(("South", 60.0, 60.0), (location["title"].ToString(), (double)location["amount"], (double)location["playerAmount"]));
        Assert.Empty((await Get(other.Client, "api/ScoutLocation")).AsArray());

        // Another scout's edit and delete still answer 2xx, but with success false.
        var foreignEdit = await Send(other.Client, HttpMethod.Put, $"api/ScoutLocation/{id}", new { Title = "Taken", Amount = 1.0 });
        var foreignDelete = await Send(other.Client, HttpMethod.Delete, $"api/ScoutLocation/{id}");
        Assert.False((bool)foreignEdit["success"]);
        Assert.False((bool)foreignDelete["success"]);

        Assert.True((bool)(await Send(scout.Client, HttpMethod.Delete, $"api/ScoutLocation/{id}"))["success"]);
        Assert.Empty((await Get(scout.Client, "api/ScoutLocation")).AsArray());
    }

    [Fact]
    public async Task AvailableScouts_AreActiveLocationsNearestFirst_WithoutThoseBookedInTheSlot()
    {
        var scout = await api.Register("Scout");
        var player = await api.Register("Player");
        // A random whole-degree point, so locations from other tests, which sit at 0,0, are
        // usually far from this one.
        double lat = Random.Shared.Next(-60, 60), lng = Random.Shared.Next(-170, 170);
        var far = api.AddLocation(scout.Id, lat + 0.02, lng);
        var near = api.AddLocation(scout.Id, lat + 0.01, lng);
        // booked lies on the search point itself yet is left out, and so is the inactive one
        // below.
        var booked = api.AddLocation(scout.Id, lat, lng);
        api.AddLocation(scout.Id, lat, lng, active: false);
        var day = DateTime.Today.AddDays(3);
        // Approved from 10:00 to 11:30, overlapping the searched slot of 10:30 to 12:00.
        api.AddAppointment(scout.Id, player.Id, booked, 2, day.AddHours(10));

        // Invariant formatting keeps the decimal point and the date pattern fixed whatever the
        // culture.
        var result = await Get(player.Client, FormattableString.Invariant(
            $"api/PlayerAppointment/AvailableScouts?Lat={lat}&Long={lng}&Time={day:yyyy-MM-dd}&StartTime=10:30&EndTime=12:00&Size=3"));
        // near is 0.01 degrees off and far 0.02, so near comes first; Size 3 leaves room for a
        // third result, so nothing else matched.
        Assert.Equal(new[] { near, far }, result.AsArray().Select(p => (long)p["id"]));
    }
}
