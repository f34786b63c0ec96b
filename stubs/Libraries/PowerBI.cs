// Stand-in for Microsoft.PowerBI.Api (not served by any registry): the embed token model with the
// member the app reads.
namespace Microsoft.PowerBI.Api.Models
{
    public class EmbedToken
    {
        public string Token { get; set; }
    }
}
