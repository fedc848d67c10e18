// Stand-in for the TransposedGrid client script (the maker's, not to be had): draws the records as
// columns and their properties as rows (the declared rows, or all the properties with
// autoGenerateRows), with the headers headersVisibility asks for; with a sortingType other than
// None a click on a row header sorts the records by that row.
c1.mvc.grid.transposed = c1.mvc.grid.transposed || {};

c1.mvc.grid.transposed.TransposedGrid = function (host, options) {
    c1.mvc.grid.Base.call(this, host, options);
    var rows = options.columns && options.columns.length ? options.columns : [];
    if (!rows.length && options.autoGenerateRows && this.items.length) {
        rows = Object.keys(this.items[0]).map(function (key) { return { binding: key }; });
    }
    this.rows = rows;
    this.sort = null;
    this.render();
};
c1.mvc.grid.transposed.TransposedGrid.prototype = Object.create(c1.mvc.grid.Base.prototype);

c1.mvc.grid.transposed.TransposedGrid.prototype.render = function () {
    var self = this, headers = self.options.headersVisibility || 'Row', sorting = self.options.sortingType || 'None';
    var rowHeaders = headers === 'Row' || headers === 'All', columnHeaders = headers === 'Column' || headers === 'All';
    var items = self.shownItems(self.rows.map(function (r) { return r.binding; }));
    if (self.sort) {
        var by = self.sort.binding, sign = self.sort.ascending ? 1 : -1;
        items = items.slice().sort(function (a, b) { return a[by] < b[by] ? -sign : a[by] > b[by] ? sign : 0; });
    }
    self.table.innerHTML = '';
    self.groupRow(items, 1, rowHeaders ? 1 : 0);
    if (columnHeaders) {
        var top = self.table.insertRow(-1);
        if (rowHeaders) top.appendChild(document.createElement('th'));
        items.forEach(function (item, i) { top.appendChild(document.createElement('th')).textContent = i + 1; });
    }
    self.rows.forEach(function (row) {
        var tr = self.table.insertRow(-1);
        if (rowHeaders) {
            var th = tr.appendChild(document.createElement('th'));
            th.textContent = row.header || row.binding;
            c1.mvc.grid.draggableHeader(th, row.binding);
            if (sorting !== 'None') th.onclick = function () {
                self.sort = { binding: row.binding, ascending: !(self.sort && self.sort.binding === row.binding && self.sort.ascending) };
                self.render();
            };
        }
        items.forEach(function (item) { tr.insertCell(-1).textContent = item[row.binding]; });
    });
};
