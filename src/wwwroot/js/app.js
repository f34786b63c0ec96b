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
