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
