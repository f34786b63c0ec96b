// Stand-in for the Power BI service's client (powerbi-client), which can't be had here: powerbi.embed(element, config)
// writes the report's name (read from its embed URL, served by the API stand-in), the embed URL and the token into the
// element.
window.powerbi = {
    embed: function (element, config) {
        element.innerHTML = '<div class="powerbi-stand-in p-1"><h4 class="report-name"></h4><div>Embed URL: <span class="embed-url"></span></div>'
            + '<div>Token: <span class="embed-token"></span></div></div>';
        element.querySelector('.embed-url').textContent = config.embedUrl;
        element.querySelector('.embed-token').textContent = config.accessToken;
        var name = element.querySelector('.report-name');
        fetch(config.embedUrl).then(function (r) { return r.ok ? r.json() : Promise.reject(r.status); })
            .then(function (report) { name.textContent = report.Name; })
            .catch(function (e) { name.textContent = 'Report not found (' + e + ')'; });
    }
};
