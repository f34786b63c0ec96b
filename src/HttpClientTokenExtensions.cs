/*
 * Extension methods on HttpClient that attach a bearer token to each request instead of setting
 * DefaultRequestHeaders. Every public method builds its content and forwards to SendAsync, which
 * creates the request, sets the Authorization header when a token is given, and sends it. The two
 * GET readers throw on a non-success status and return the parsed body. The POST, PUT, PATCH and
 * DELETE variants return the response for the caller to check and dispose.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace B2BAdmin50
{
    /// <summary>
    /// HttpClient calls that carry the access token as their last argument; each sends it as
    /// "Authorization: Bearer &lt;token&gt;" on its own request.
    /// </summary>
    public static class HttpClientTokenExtensions
    {
        /// <summary>
        /// A null or empty token sends the request with no Authorization header rather than an
        /// empty Bearer value. The request, and with it its content, is disposed once the response
        /// has arrived.
        /// </summary>
        private static async Task<HttpResponseMessage> SendAsync(HttpClient http, HttpMethod method, string requestUri, HttpContent content, string accessToken)
        {
            using var request = new HttpRequestMessage(method, requestUri) { Content = content };
            if (!string.IsNullOrEmpty(accessToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            return await http.SendAsync(request);
        }

        /// <summary>Throws HttpRequestException on a status that is not a success.</summary>
        public static async Task<T> GetFromJsonAsync<T>(this HttpClient http, string requestUri, string accessToken)
        {
            // The response is disposed only after its body is read, so the returned object is
            // complete; a JSON null body yields default(T).
            using var response = await SendAsync(http, HttpMethod.Get, requestUri, null, accessToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<T>();
        }

        public static async Task<string> GetStringAsync(this HttpClient http, string requestUri, string accessToken)
        {
            using var response = await SendAsync(http, HttpMethod.Get, requestUri, null, accessToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// JsonContent.Create serializes with the web defaults, so a property OrderNo is sent as
        /// "orderNo".
        /// </summary>
        public static Task<HttpResponseMessage> PostAsJsonAsync<T>(this HttpClient http, string requestUri, T value, string accessToken)
            => SendAsync(http, HttpMethod.Post, requestUri, JsonContent.Create(value), accessToken);

        public static Task<HttpResponseMessage> PutAsJsonAsync<T>(this HttpClient http, string requestUri, T value, string accessToken)
            => SendAsync(http, HttpMethod.Put, requestUri, JsonContent.Create(value), accessToken);

        public static Task<HttpResponseMessage> PatchAsJsonAsync<T>(this HttpClient http, string requestUri, T value, string accessToken)
            => SendAsync(http, HttpMethod.Patch, requestUri, JsonContent.Create(value), accessToken);

        /// <summary>
        /// The caller's content becomes part of the request and is disposed with it, so it cannot
        /// be reused for a second call.
        /// </summary>
        public static Task<HttpResponseMessage> PostAsync(this HttpClient http, string requestUri, HttpContent content, string accessToken)
            => SendAsync(http, HttpMethod.Post, requestUri, content, accessToken);

        /// <summary>
        /// The string is sent unchanged as UTF-8 labelled application/json; nothing here checks
        /// that it is valid JSON.
        /// </summary>
        public static Task<HttpResponseMessage> PostAsync(this HttpClient http, string requestUri, string content, string accessToken)
            => SendAsync(http, HttpMethod.Post, requestUri, new StringContent(content, System.Text.Encoding.UTF8, "application/json"), accessToken);

        public static Task<HttpResponseMessage> DeleteAsync(this HttpClient http, string requestUri, string accessToken)
            => SendAsync(http, HttpMethod.Delete, requestUri, null, accessToken);
    }
}
