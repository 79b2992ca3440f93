/*
 * Boots the API in-process for the tests and gives them helpers that drive it over HTTP or write
 * straight to its database. Register makes a fresh user whose client carries a bearer token. Db
 * runs work on a scoped ScoutDBContext and saves, and the Add helpers seed rows through Db and
 * hand back their keys. Json, Get and Send turn every response into parsed JSON after asserting a
 * success status, so callers check any refusal the API reports inside a 2xx body themselves.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using EvreTix.Core.Entities;
using infrastructure.Data;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Quartz;

namespace EvreTix.Tests;

/// <summary>
/// xUnit builds one ApiFactory for every class marked with the "api" collection and runs those
/// classes one after another rather than in parallel.
/// </summary>
[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFactory>
{
}

/// <summary>
/// Client sends this user's bearer token; Id is the scout's or player's own id and PersonId the
/// person behind it, both read from the profile.
/// </summary>
public record User(HttpClient Client, string Phone, long Id, Guid PersonId);

/// <summary>
/// The whole API on the MariaDB, mail server and stand-in that scripts/services.sh starts.
/// Every test makes its own users, so tests share the database.
/// </summary>
public class ApiFactory : WebApplicationFactory<Program>
{
    /// <summary>
    /// Every user that Register creates gets this password.
    /// </summary>
    public const string Password = "secret";

    /// <summary>
    /// UseSetting overrides configuration, so these two AppVersion values hold for every client
    /// this factory creates.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("AppVersion:shop_number", "5");
        builder.UseSetting("AppVersion:shop_force", "true");
    }

    /// <summary>
    /// NextInt64 excludes its upper bound, so this yields "+1" followed by exactly ten digits; the
    /// numbers are random, not guaranteed unique.
    /// </summary>
    public static string NewPhone() => "+1" + Random.Shared.NextInt64(1_000_000_000, 9_999_999_999);

    /// <summary>
    /// Each pair becomes a text part of a multipart body, the form the Register endpoints read.
    /// </summary>
    public static MultipartFormDataContent Form(params (string Name, string Value)[] fields)
    {
        var form = new MultipartFormDataContent();
        foreach (var (name, value) in fields)
        {
            form.Add(new StringContent(value), name);
        }
        return form;
    }

    /// <summary>
    /// Registers a "Scout" or a "Player" through the API and answers a client holding its token.
    /// </summary>
    public async Task<User> Register(string kind)
    {
        var phone = NewPhone();
        var client = CreateClient();
        // kind picks the endpoint, so "Scout" posts to api/RegisterScout; the answer must hold a
        // token.
        var answer = await Json(await client.PostAsync($"api/Register{kind}", Form(("FirstName", "Test"), ("LastName", kind),
            ("PhoneNumber", phone), ("Password", Password), ("Email", "scout@mail.example"))));
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", answer["token"].ToString());
        // The profile at api/Scout or api/Player gives the id and person id that tests need to
        // seed rows.
        var profile = await Get(client, $"api/{kind}");
        return new User(client, phone, (long)profile["id"], Guid.Parse(profile["personId"].ToString()));
    }

    /// <summary>
    /// Each call opens its own scope and so its own context, and saves even after a mere read; the
    /// context is disposed with the scope, so returned entities are only read for their loaded
    /// values.
    /// </summary>
    public T Db<T>(Func<ScoutDBContext, T> work)
    {
        using var scope = Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<ScoutDBContext>();
        var result = work(db);
        db.SaveChanges();
        return result;
    }

    public long AddLocation(long scoutId, double lat, double lng, double amount = 50, bool active = true)
    {
        var location = new LocationScout
        {
            ScoutId = scoutId, Title = "Pitch", Lat = lat, Long = lng, Radius = 5, Amount = amount, Active = active,
        };
        Db(db => db.LocationScout.Add(location));
        // Id is read after Db has saved, when the generated key has been filled in.
        return location.Id;
    }

    /// <summary>
    /// start gives the day and the start time, and minutes the length: 10:00 with 90 gives 10:00 to
    /// 11:30.
    /// </summary>
    public long AddAppointment(long scoutId, long playerId, long? locationId, int status, DateTime start, int minutes = 90)
    {
        var appointment = new Appointment
        {
            ScoutId = scoutId, PlayerId = playerId, LocationScoutId = locationId, Status = status, Time = start.Date,
            StartTime = TimeOnly.FromDateTime(start), EndTime = TimeOnly.FromDateTime(start.AddMinutes(minutes)),
            Address = "Field 1", PlayerName = "Kid", PlayerTeam = "Team", Fixture = "A - B", Age = 15, ShirtNumber = 9,
        };
        Db(db => db.Appointment.Add(appointment));
        return appointment.Id;
    }

    /// <summary>
    /// A device for the user, so that pushes and reminders have somewhere to go.
    /// </summary>
    public static Task<JsonNode> AddDevice(User user)
    {
        // DeviceId is a fresh 32-character GUID on every call, and the token is built from the
        // phone, so each user's device differs.
        return Send(user.Client, HttpMethod.Post, "api/Device", new { DeviceId = Guid.NewGuid().ToString("N"), FcmToken = "fcm-" + user.Phone });
    }

    /// <summary>
    /// A client of the PayPal and push stand-in that the settings name.
    /// </summary>
    public HttpClient StandIn() => new HttpClient { BaseAddress = new Uri(Services.GetRequiredService<IConfiguration>()["PayPal:BaseUrl"]) };

    /// <summary>
    /// Whether the appointment's reminder is scheduled for the person, waiting up to two seconds for
    /// the expected answer.
    /// </summary>
    public async Task<bool> ReminderScheduled(Guid personId, long appointmentId, bool expected = true)
    {
        // The key has to match the name and group of the 24-hour reminder job, built from the
        // person and the appointment.
        var key = new JobKey($"AppointmentReminder24-{personId}-{appointmentId}", "AppointmentReminder24");
        var scheduler = Services.GetRequiredService<IScheduler>();
        // Polls at most 20 times, 100 ms apart, and stops as soon as the job's existence matches
        // expected.
        for (var i = 0; i < 20 && await scheduler.CheckExists(key) != expected; i++)
        {
            await Task.Delay(100);
        }
        // The state is read once more, so callers assert on what the scheduler holds, not on
        // expected.
        return await scheduler.CheckExists(key);
    }

    public static async Task<JsonNode> Json(HttpResponseMessage response)
    {
        var text = await response.Content.ReadAsStringAsync();
        // A failing status fails the test with code and body, such as "400: ..."; a 2xx answer
        // carrying success false passes.
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode}: {text}");
        return JsonNode.Parse(text);
    }

    public static async Task<JsonNode> Get(HttpClient client, string url) => await Json(await client.GetAsync(url));

    public static async Task<JsonNode> Send(HttpClient client, HttpMethod method, string url, object body = null)
    {
        // A null body sends no content; otherwise the object goes out as JSON.
        return await Json(await client.SendAsync(new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) }));
    }

    /// <summary>
    /// Ids come back ascending, so expected arrays built in creation order match only while later
    /// rows get larger ids.
    /// </summary>
    public static long[] Ids(JsonNode list) => list.AsArray().Select(p => (long)p["id"]).Order().ToArray();
}
