/*
 * Integration tests of the account endpoints over an API built by ApiFactory. They cover login and
 * registration for scouts and players, reading one's own profile, device registration and the
 * app-version check. Each test registers fresh users and uses a new GUID prefix for device ids, so
 * tests sharing the api collection do not see each other's data.
 */
using static EvreTix.Tests.ApiFactory;

namespace EvreTix.Tests;

[Collection("api")]
public class AccountTests(ApiFactory api)
{
    [Fact]
    public async Task Login_GivesATokenThatReachesTheCallersActions_AndRefusesAWrongPasswordOrPhone()
    {
        var anonymous = api.CreateClient();
        foreach (var kind in new[] { "Scout", "Player" })
        {
            var user = await api.Register(kind);
            // The stored password must differ from the plain one that was sent, while login with
            // the plain one still works.
            Assert.NotEqual(Password, api.Db(db => db.Person.Single(p => p.Phone == user.Phone)).Password);
            var login = await Send(anonymous, HttpMethod.Post, "api/User/Login", new { PhoneNumber = user.Phone, Password });
            Assert.Equal(kind, login["registerType"].ToString());
            var client = api.CreateClient();
            client.DefaultRequestHeaders.Authorization = new("Bearer", login["jwt"].ToString());
            // The token must reach the caller's own profile: api/Scout or api/Player answers with
            // the registered id.
            Assert.Equal(user.Id, (long)(await Get(client, $"api/{kind}"))["id"]);

            var wrong = await Send(anonymous, HttpMethod.Post, "api/User/Login", new { PhoneNumber = user.Phone, Password = "wrong" });
            Assert.Equal("Username or Password aren't correct!", wrong["message"].ToString());
        }
        // A phone that was never registered gets a different message from a wrong password.
        var unknown = await Send(anonymous, HttpMethod.Post, "api/User/Login", new { PhoneNumber = NewPhone(), Password });
        Assert.Equal("Please Register!", unknown["message"].ToString());
    }

    [Theory]
    [InlineData("Scout")]
    [InlineData("Player")]
    public async Task Register_AnswersAToken_AndRefusesAKnownPhone(string kind)
    {
        var user = await api.Register(kind);
        // Registering the same phone again, even with a different email, is refused for both
        // kinds.
        var again = await Json(await api.CreateClient().PostAsync($"api/Register{kind}",
            Form(("PhoneNumber", user.Phone), ("Password", Password), ("Email", "again@mail.example"))));
        Assert.False((bool)again["success"]);
        Assert.Equal("This number is exist", again["message"].ToString());
    }

    [Fact]
    public async Task Profiles_AreTheCallersOwn()
    {
        var scout = await api.Register("Scout");
        var profile = await Get(scout.Client, "api/Scout");
        Assert.Equal((scout.PersonId.ToString(), "scout@mail.example", false),
            (profile["personId"].ToString(), profile["email"].ToString(), (bool)profile["accepted"]));

        var player = await api.Register("Player");
        // The wallet is set directly in the database and must come back through the player's
        // profile.
        api.Db(db => db.Player.Find(player.Id).Wallet = 30);
        Assert.Equal(30, (double)(await Get(player.Client, "api/Player"))["wallet"]);
    }

    [Fact]
    public async Task Device_IsAddedThenUpdated_AndTheOldVersionOfTheAppIsDropped()
    {
        var player = await api.Register("Player");
        var prefix = Guid.NewGuid().ToString("N");
        // The player first registers an old device id that shares the prefix.
        await Send(player.Client, HttpMethod.Post, "api/Device", new { DeviceId = prefix + "_old", FcmToken = "token-old" });
        // The new device is added anonymously, and its id is kept to check that it survives the
        // update.
        var added = await Send(api.CreateClient(), HttpMethod.Post, "api/Device", new { DeviceId = prefix + "_new", FcmToken = "token-1" });
        Assert.True((bool)added["success"]);

        await Send(player.Client, HttpMethod.Post, "api/Device", new { DeviceId = prefix + "_new", FcmToken = "token-2" });
        // After the player posts the new device id with another token, only one device under the
        // prefix remains. The old one is gone, and the new one keeps its id, takes the new token
        // and is linked to the player.
        var device = Assert.Single(api.Db(db => db.Device.Where(p => p.DeviceId.StartsWith(prefix)).ToList()));
        Assert.Equal(((long)added["id"], "token-2", player.PersonId), (device.Id, device.FcmToken, device.PersonId));
    }

    [Fact]
    public async Task CheckVersion_RefusesAnOldVersionOnlyWhereItIsForced()
    {
        var client = api.CreateClient();
        // For this app, version 4 is refused and version 5 is accepted.
        var old = await Get(client, "api/Device/CheckVersion?appName=evretix&installVersion=4");
        Assert.Equal((false, "This Version does not support"), ((bool)old["success"], old["message"].ToString()));
        Assert.True((bool)(await Get(client, "api/Device/CheckVersion?appName=evretix&installVersion=5"))["success"]);

        // A deviceId header of this form lets version 4 pass, so the refusal applies only to other
        // clients.
        client.DefaultRequestHeaders.Add("deviceId", "pwaEvreTix_1");
        Assert.True((bool)(await Get(client, "api/Device/CheckVersion?appName=evretix&installVersion=4"))["success"]);
    }
}
