// Functions that the app's components call through IJSRuntime.

// Called by MainLayout after every render: gives elements with a data-toggle="tooltip" their
// title as a native tooltip.
window.tooltipadd = function () {
    document.querySelectorAll('[data-toggle="tooltip"][data-original-title]').forEach(function (el) {
        el.title = el.getAttribute('data-original-title');
    });
};

// Called by NavMenu and NavigationMenu after the menu changes: marks the menu item of the current
// address as active.
window.InitNav = function () {
    var path = location.pathname.toLowerCase();
    document.querySelectorAll('.navigation-main li.nav-item').forEach(function (li) {
        var link = li.querySelector('a[href]');
        var href = link ? new URL(link.href).pathname.toLowerCase() : null;
        li.classList.toggle('active', href !== null && href === path);
    });
    return true;
};

// Called by FileUtils.SaveAs and the grids' Excel export: downloads base64 content as a file.
window.saveAsFile = function (filename, bytesBase64) {
    var link = document.createElement('a');
    link.download = filename;
    link.href = 'data:application/octet-stream;base64,' + bytesBase64;
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
};

// Called by the reports, exports and the transport manifest: downloads base64 content as a file of the given
// content type (a string, or the MediaTypeHeaderValue the code passes).
window.downloadFile = function (bytesBase64, contentType, filename) {
    var type = (contentType && (contentType.mediaType || contentType.MediaType)) || contentType || 'application/octet-stream';
    var link = document.createElement('a');
    link.download = filename;
    link.href = 'data:' + type + ';base64,' + bytesBase64;
    document.body.appendChild(link);
    link.click();
    document.body.removeChild(link);
};

// Called by TransportDocumentComponent: forgets the grid states the grids persisted under these key names. Its string[]
// arrives spread as the call's arguments (params object[]), so each argument is a name or an array of names.
window.clearSyncfusionLocalStorageByKeyName = function () {
    var keyNames = [].concat.apply([], arguments);
    Object.keys(localStorage).forEach(function (key) {
        if (keyNames.some(function (name) { return key.indexOf(name) >= 0; })) localStorage.removeItem(key);
    });
};

// Called by ClientUsersGrid: copies the value of the input with this id (or inside the element with this id).
window.copyToClipboard = function (id) {
    var el = document.getElementById(id);
    var input = el && (el.value !== undefined ? el : el.querySelector('input'));
    if (input) navigator.clipboard.writeText(input.value);
};

// The maps of live tracking and the daily GPS report: what the page gives (salespeople at their last position, a day's
// GPS layers, client pins) is kept and drawn into #map by the map renderer (MapRenderer). initMap comes before #map is
// rendered on the live page, so drawing waits for the element.
var mapLayers = { markers: [], features: [], pins: [] };

function drawMap(tries) {
    var el = document.getElementById('map');
    if (!el) {
        if ((tries || 0) < 50) setTimeout(function () { drawMap((tries || 0) + 1); }, 100);
        return;
    }
    var shapes = mapLayers.markers.concat(mapLayers.features.map(function (f) {
        var line = f.geometry.type === 'LineString';
        return { type: line ? 'line' : 'point', kind: line ? 'track' : 'fix', label: f.properties && f.properties.name,
            points: (line ? f.geometry.coordinates : [f.geometry.coordinates]).map(function (c) { return [c[1], c[0]]; }) };
    }), mapLayers.pins);
    MapRenderer.draw(el, shapes);
}

window.initMap = function () {
    mapLayers = { markers: [], features: [], pins: [] };
    drawMap();
};

// Salespeople (User: uid, name, last_latitude, last_longitude); those with no position are left off.
window.ReadMarkerts = function (users) {
    mapLayers.markers = (users || []).filter(function (u) { return u.last_latitude && u.last_longitude; })
        .map(function (u) { return { type: 'point', kind: 'seller', label: u.name, points: [[u.last_latitude, u.last_longitude]] }; });
    drawMap();
};

// A day's GPS layers (GeoJSON features: the track and its timed points) in place of the previous day's, pins included.
window.AddMapLayers = function (features) {
    mapLayers.features = features || [];
    mapLayers.pins = [];
    drawMap();
};

// Client pins (ClientLocation: name, latitude, longitude).
window.AddClientPins = function (pins) {
    mapLayers.pins = (pins || []).map(function (p) { return { type: 'point', kind: 'pin', label: p.name, points: [[p.latitude, p.longitude]] }; });
    drawMap();
};
