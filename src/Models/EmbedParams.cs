/*
 * Groups data for Power BI embedding: a type string, the reports to embed, and an embed token from
 * the Power BI API models.
 */
using Microsoft.PowerBI.Api.Models;

using System.Collections.Generic;

namespace B2BAdmin50.Models
{
    public class EmbedParams
    {
        public string Type { get; set; }

        public List<EmbedReport> EmbedReport { get; set; }

        public EmbedToken EmbedToken { get; set; }
    }
};
