/*
 * Calls the PayPal REST API to create an order and later capture it. Every request goes through
 * Post, which first fetches a fresh OAuth access token with the client credentials and then sends
 * the JSON body with that token as a Bearer header. Any non-success status throws
 * HttpRequestException from EnsureSuccessStatusCode. Responses are read as JSON into the small
 * response classes below.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Microsoft.Extensions.Configuration;

namespace EvreTix.Payment
{
    /// <summary>
    /// Client of the PayPal orders API in settings (PayPal:BaseUrl, ClientId, ClientSecret, ReturnUrl, CancelUrl).
    /// </summary>
    public class PaypalClient
    {
        private readonly HttpClient _httpClient = new HttpClient();
        private readonly IConfiguration _configuration;

        public PaypalClient(IConfiguration configuration)
        {
            _configuration = configuration;
            // Relative paths such as v2/checkout/orders resolve against this base, so a base that
            // includes a path needs a trailing slash to keep it. A missing setting makes the Uri
            // constructor throw.
            _httpClient.BaseAddress = new Uri(configuration["PayPal:BaseUrl"]);
        }

        public Task<CreateOrderResponse> CreateOrder(string value, string currency, string reference)
        {
            // value is sent as a string exactly as given, so the caller formats the amount;
            // reference becomes the purchase unit's reference_id.
            return Post<CreateOrderResponse>("v2/checkout/orders", new
            {
                intent = "CAPTURE",
                purchase_units = new[] { new { reference_id = reference, amount = new { currency_code = currency, value } } },
                application_context = new
                {
                    return_url = _configuration["PayPal:ReturnUrl"],
                    cancel_url = _configuration["PayPal:CancelUrl"],
                },
            });
        }

        public Task<CaptureOrderResponse> CaptureOrder(string orderId)
        {
            // orderId is the id returned by CreateOrder. An empty JSON object is sent as the body.
            return Post<CaptureOrderResponse>($"v2/checkout/orders/{orderId}/capture", new { });
        }

        private async Task<string> GetAccessToken()
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, "v1/oauth2/token")
            {
                Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["grant_type"] = "client_credentials" }),
            };
            // Client id and secret are joined with a colon and Base64-encoded for HTTP Basic
            // authentication of the token request.
            var credentials = $"{_configuration["PayPal:ClientId"]}:{_configuration["PayPal:ClientSecret"]}";
            request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials)));
            using var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return (await response.Content.ReadFromJsonAsync<AccessTokenResponse>()).access_token;
        }

        private async Task<T> Post<T>(string path, object body)
        {
            using var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = JsonContent.Create(body) };
            // A new token is requested on every call, so each create or capture costs two round
            // trips.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await GetAccessToken());
            using var response = await _httpClient.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>();
        }

        private class AccessTokenResponse
        {
            public string access_token { get; set; }
        }
    }

    public class CreateOrderResponse
    {
        public string id { get; set; }
        public string status { get; set; }
        public List<LinkDescription> links { get; set; }
    }

    public class LinkDescription
    {
        public string href { get; set; }
        public string rel { get; set; }
        public string method { get; set; }
    }

    public class CaptureOrderResponse
    {
        public string id { get; set; }
        public string status { get; set; }
    }
}
