// Stand-in for the TransposedMultiRow client script (the maker's, not to be had): each group of the
// layoutDefinition is a band of rows; its cells flow into a block colspan units wide, each cell
// colspan wide and rowspan high; every record is such a block, beside the block of headers. The
// cells of an isRowHeader group head the records' columns. A click on a cell header asks the
// server to sort by that cell: the page is loaded again with "{id}.sort".
c1.mvc.grid.transposedmultirow = c1.mvc.grid.transposedmultirow || {};

c1.mvc.grid.transposedmultirow.TransposedMultiRow = function (host, options) {
    c1.mvc.grid.Base.call(this, host, options);
    this.groups = (options.layoutDefinition || []).map(function (group, g) {
        var width = group.colspan || 1, taken = [], cells = [];
        (group.cells || []).forEach(function (cell, i) {
            var w = Math.min(cell.colspan || 1, width), h = cell.rowspan || 1, r = 0, c = 0;
            var free = function (r, c) {
                for (var y = r; y < r + h; y++) for (var x = c; x < c + w; x++) if ((taken[y] || [])[x]) return false;
                return c + w <= width;
            };
            while (!free(r, c)) { if (++c >= width) { c = 0; r++; } }
            for (var y = r; y < r + h; y++) for (var x = c; x < c + w; x++) (taken[y] = taken[y] || [])[x] = true;
            cells.push({ cell: cell, group: g, index: i, row: r, col: c, colspan: w, rowspan: h });
        });
        return { group: group, width: width, lines: taken.length, cells: cells };
    });
    this.render();
};
c1.mvc.grid.transposedmultirow.TransposedMultiRow.prototype = Object.create(c1.mvc.grid.Base.prototype);

c1.mvc.grid.transposedmultirow.TransposedMultiRow.prototype.render = function () {
    var self = this, headers = self.options.headersVisibility || 'All';
    var rowHeaders = headers === 'Row' || headers === 'All', columnHeaders = headers === 'Column' || headers === 'All';
    var header = self.groups.filter(function (g) { return g.group.isRowHeader; })[0];
    var width = Math.max.apply(null, self.groups.map(function (g) { return g.width; }).concat([1]));
    var bindings = [].concat.apply([], self.groups.map(function (g) { return g.cells.map(function (c) { return c.cell.binding; }); }));
    var items = self.shownItems(bindings);
    self.table.innerHTML = '';
    self.groupRow(items, width, rowHeaders ? width + 1 : 0);
    if (columnHeaders) {
        var top = self.table.insertRow(-1);
        if (rowHeaders) top.appendChild(document.createElement('th')).colSpan = width + 1;
        items.forEach(function (item, i) {
            var th = top.appendChild(document.createElement('th'));
            th.colSpan = width;
            th.textContent = header ? header.cells.map(function (c) { return item[c.cell.binding]; }).join(' ') : i + 1;
        });
    }
    self.groups.forEach(function (g) {
        if (g === header) return;
        for (var line = 0; line < g.lines; line++) {
            var tr = self.table.insertRow(-1);
            if (rowHeaders && line === 0) {
                var gh = tr.appendChild(document.createElement('th'));
                gh.rowSpan = g.lines;
                gh.textContent = g.group.header || '';
            }
            var starting = g.cells.filter(function (c) { return c.row === line; });
            if (rowHeaders) starting.forEach(function (c) {
                var th = tr.appendChild(document.createElement('th'));
                th.colSpan = c.colspan + (c.col + c.colspan === g.width ? width - g.width : 0);
                th.rowSpan = c.rowspan;
                th.textContent = c.cell.header || c.cell.binding;
                c1.mvc.grid.draggableHeader(th, c.cell.binding);
                th.onclick = function () { self.sortOnServer(c); };
            });
            items.forEach(function (item) {
                starting.forEach(function (c) {
                    var td = tr.insertCell(-1);
                    td.colSpan = c.colspan + (c.col + c.colspan === g.width ? width - g.width : 0);
                    td.rowSpan = c.rowspan;
                    td.textContent = item[c.cell.binding];
                });
            });
        }
    });
};

c1.mvc.grid.transposedmultirow.TransposedMultiRow.prototype.sortOnServer = function (c) {
    var url = new URL(location.href), key = this.host.id + '.sort';
    var current = JSON.parse(url.searchParams.get(key) || 'null');
    var same = current && current.column.group === c.group && current.column.index === c.index;
    url.searchParams.set(key, JSON.stringify({ column: { group: c.group, index: c.index }, ascending: !(same && current.ascending) }));
    location.href = url.toString();
};
