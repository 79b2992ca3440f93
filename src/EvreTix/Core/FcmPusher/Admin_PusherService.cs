using System.Net.Http.Json;
using EvreTix.Core.Entities;
using Jalbenex.FcmPusher.Model;

namespace Jalbenex.FcmPusher.Model
{
    /// <summary>
    /// The push server's answer to one message; no caller reads its fields yet.
    /// </summary>
    public class PushNotificationResponse
    {
    }
}

namespace EvreTix.FcmPusher
{
    /// <summary>
    /// Posts push messages to the push server in settings (Fcm:Url, Fcm:ServerKey), which the start sets here.
    /// </summary>
    public static class Admin_PusherService
    {
        private static readonly HttpClient Client = new HttpClient();
        public static string Url { get; set; }
        public static string ServerKey { get; set; }

        public static async Task PushDataMessage(string body, Device device, Action<PushNotificationResponse> callback,
            int type, string clientType, string title, object data)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, Url)
            {
                Content = JsonContent.Create(new
                {
                    to = device.FcmToken,
                    notification = new { title, body },
                    data = new { type, clientType, data },
                }),
            };
            request.Headers.TryAddWithoutValidation("Authorization", $"key={ServerKey}");
            using var response = await Client.SendAsync(request);
            callback(await response.Content.ReadFromJsonAsync<PushNotificationResponse>());
        }
    }
}
