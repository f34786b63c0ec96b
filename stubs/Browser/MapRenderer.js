// Stand-in for the map renderer (a web map with its tiles), which can't be had here: MapRenderer.draw(element, shapes)
// draws the shapes it is given (lines and points, [latitude, longitude] each, with their labels) on a blank SVG fitted
// to their bounds.
window.MapRenderer = {
    colors: { seller: '#ff5b5c', track: '#5a8dee', fix: '#5a8dee', pin: '#39da8a' },
    draw: function (element, shapes) {
        var all = [].concat.apply([], shapes.map(function (s) { return s.points; }));
        var w = element.clientWidth || 800, h = element.clientHeight || 400, pad = 40;
        var lats = all.map(function (p) { return p[0]; }), lngs = all.map(function (p) { return p[1]; });
        var midLat = (Math.min.apply(null, lats) + Math.max.apply(null, lats)) / 2, midLng = (Math.min.apply(null, lngs) + Math.max.apply(null, lngs)) / 2;
        var scale = Math.min((w - 2 * pad) / Math.max(Math.max.apply(null, lngs) - Math.min.apply(null, lngs), 0.01),
            (h - 2 * pad) / Math.max(Math.max.apply(null, lats) - Math.min.apply(null, lats), 0.01));
        function xy(p) { return (w / 2 + (p[1] - midLng) * scale).toFixed(1) + ',' + (h / 2 - (p[0] - midLat) * scale).toFixed(1); }
        function text(s) { var d = document.createElement('span'); d.textContent = s || ''; return d.innerHTML; }
        var svg = '<svg class="map-stand-in" width="100%" height="100%" viewBox="0 0 ' + w + ' ' + h + '" style="background:#eef2f5">';
        if (all.length === 0) svg += '<text x="' + w / 2 + '" y="' + h / 2 + '" text-anchor="middle" fill="#828d99">No positions</text>';
        shapes.forEach(function (s) {
            var color = MapRenderer.colors[s.kind] || '#475f7b';
            if (s.type === 'line') {
                svg += '<polyline class="map-line" points="' + s.points.map(xy).join(' ') + '" fill="none" stroke="' + color + '" stroke-width="3"/>';
                return;
            }
            var at = xy(s.points[0]).split(','), r = s.kind === 'fix' ? 3 : 7;
            svg += '<g class="map-' + s.kind + '"><circle cx="' + at[0] + '" cy="' + at[1] + '" r="' + r + '" fill="' + color + '"/>'
                + '<text x="' + (+at[0] + r + 3) + '" y="' + (+at[1] + (s.kind === 'pin' ? -r : 4)) + '" font-size="' + (s.kind === 'fix' ? 10 : 13) + '">' + text(s.label) + '</text></g>';
        });
        element.innerHTML = svg + '</svg>';
    }
};
