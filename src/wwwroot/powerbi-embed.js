// Embeds a Power BI report into its element through the Power BI client (window.powerbi); imported by
// BasePowerBiReportComponent.
export function embedReport(reportContainer, reportId, embedUrl, token, datasetId) {
    powerbi.embed(reportContainer, {
        type: 'report',
        id: reportId,
        embedUrl: embedUrl,
        accessToken: token,
        tokenType: 1, // Embed
        datasetId: datasetId
    });
}
