// Stands in for the Zebra label printer and its Browser Print service (a device, not available here): setup takes the
// one stand-in printer as the selected one; writeToSelectedPrinter keeps every ZPL label it is sent (ZebraPrinter.labels)
// and shows the last one on the page, as the printer would print it.
window.ZebraPrinter = {
    selectedPrinter: null,
    labels: [],

    setup: function () {
        this.selectedPrinter = { name: 'Zebra stand-in', connection: 'browser' };
        return true;
    },

    writeToSelectedPrinter: function (zpl) {
        if (!this.selectedPrinter) throw new Error('No Zebra printer is selected.');
        this.labels.push(zpl);
        var shown = document.getElementById('zebra-printer-label');
        if (!shown) {
            shown = document.createElement('pre');
            shown.id = 'zebra-printer-label';
            shown.title = 'Zebra printer stand-in: the last label sent';
            shown.style.cssText = 'position:fixed;right:0;bottom:0;z-index:2000;max-width:45%;max-height:40%;overflow:auto;margin:0;padding:6px;'
                + 'font-size:10px;background:#fffbe6;border:1px solid #999;white-space:pre-wrap;';
            document.body.appendChild(shown);
        }
        shown.textContent = zpl;
    }
};
