/*
 * Describes one embeddable report by its id, name, embed URL and dataset id.
 */
using System;

namespace B2BAdmin50.Models
{
    public class EmbedReport
    {
        public Guid ReportId { get; set; }

        public string ReportName { get; set; }
        public string EmbedUrl { get; set; }
        public string DatasetId { get; set; }
    }
};
