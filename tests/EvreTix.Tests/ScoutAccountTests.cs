/*
 * Checks a scout's own account: profile edits, club connections whose uploaded file is kept on
 * disk, and a failed registration that must leave no person behind.
 */
using System.Net.Http.Headers;
using static EvreTix.Tests.ApiFactory;

namespace EvreTix.Tests;

[Collection("api")]
public class ScoutAccountTests(ApiFactory api)
{
    [Fact]
    public async Task EditProfile_SetsTheCallersFields()
    {
        var scout = await api.Register("Scout");
        var edited = await Send(scout.Client, HttpMethod.Put, "api/Scout",
            new { Email = "new@mail.example", TalentId = "T-7", ClubConnection = "FC North", Lat = 51.5, Long = -0.1 });
        // The PUT answers the edited profile, and a fresh GET then shows all five fields stored.
        Assert.Equal("new@mail.example", edited["email"].ToString());

        var profile = await Get(scout.Client, "api/Scout");
        Assert.Equal(("new@mail.example", "T-7", "FC North", 51.5, -0.1), (profile["email"].ToString(), profile["talentId"].ToString(),
            profile["clubConnection"].ToString(), (double)profile["lat"], (double)profile["long"]));
    }

    [Fact]
    public async Task ClubConnections_AreAddedWithTheirFileListedAndDeleted()
    {
        var scout = await api.Register("Scout");
        var form = Form(("Title", "Youth coach"));
        // The file part carries raw UTF-8 bytes with a PDF content type and the file name
        // letter.pdf.
        var file = new ByteArrayContent("signed letter"u8.ToArray());
        file.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
        form.Add(file, "File", "letter.pdf");
        var added = await Json(await scout.Client.PostAsync("api/ClubConnection", form));

        var connection = Assert.Single((await Get(scout.Client, "api/ClubConnection")).AsArray());
        var path = connection["filePath"].ToString();
        Assert.Equal(("Youth coach", (long)added["id"]), (connection["title"].ToString(), (long)connection["id"]));
        // The stored path lies under FileContent/ followed by the person's id.
        Assert.Contains($"FileContent/{scout.PersonId}", path);
        // The API runs in the test process, so the file it saved can be read back at that path.
        Assert.Equal("signed letter", File.ReadAllText(path));

        var other = await api.Register("Scout");
        // Another scout's delete answers success false; the owner's removes both the row and the
        // file on disk.
        Assert.False((bool)(await Send(other.Client, HttpMethod.Delete, $"api/ClubConnection/{added["id"]}"))["success"]);
        Assert.True((bool)(await Send(scout.Client, HttpMethod.Delete, $"api/ClubConnection/{added["id"]}"))["success"]);
        Assert.Empty((await Get(scout.Client, "api/ClubConnection")).AsArray());
        Assert.False(File.Exists(path));
    }

    [Fact]
    public async Task RegisterScout_ThatCannotBeSaved_RemovesThePersonAgain()
    {
        var phone = NewPhone();
        var client = api.CreateClient();
        // Lat NaN makes the registration fail; the answer is still 2xx, with success false.
        var failed = await Json(await client.PostAsync("api/RegisterScout", Form(("PhoneNumber", phone), ("Password", Password), ("Lat", "NaN"))));
        Assert.False((bool)failed["success"]);
        // No person with that phone is left over from the failed attempt.
        Assert.Null(api.Db(db => db.Person.FirstOrDefault(p => p.Phone == phone)));

        // The same phone can then register, since the failed attempt left nothing holding it.
        var registered = await Json(await client.PostAsync("api/RegisterScout", Form(("PhoneNumber", phone), ("Password", Password))));
        Assert.NotNull(registered["token"]);
    }
}
