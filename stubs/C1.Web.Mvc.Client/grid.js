// Stand-in for the grid controls' client script (the maker's, not to be had): c1.mvc.create and
// the parts the transposed grids share: the filter box and the group panel that their
// extenders ask for, and the items they leave shown.
var c1 = window.c1 || {};
c1.mvc = c1.mvc || {};
c1.mvc.grid = c1.mvc.grid || {};

// Creates the control of the name (below c1.mvc) in the element of the selector, once the page is loaded.
c1.mvc.create = function (name, selector, options) {
    var start = function () {
        var type = name.split('.').reduce(function (ns, part) { return ns && ns[part]; }, c1.mvc);
        var host = document.querySelector(selector);
        host.c1control = new type(host, options);
    };
    if (document.readyState === 'loading') document.addEventListener('DOMContentLoaded', start); else start();
};

// The shared state of a grid: its items, the filter text, the grouping binding and the extenders' elements.
c1.mvc.grid.Base = function (host, options) {
    var self = this;
    self.host = host;
    self.options = options;
    self.items = options.itemsSource || [];
    self.filterText = '';
    self.groupBy = null;
    self.table = document.createElement('table');
    self.table.className = 'c1-grid';
    (options.extenders || []).forEach(function (extender) {
        if (extender.type === 'FlexGridFilter') {
            var input = document.createElement('input');
            input.className = 'c1-filter';
            input.placeholder = 'Filter';
            input.oninput = function () { self.filterText = input.value.toLowerCase(); self.render(); };
            host.appendChild(input);
        } else if (extender.type === 'FlexGridGroupPanel') {
            var panel = document.createElement('div');
            panel.className = 'c1-group-panel';
            panel.textContent = 'Drag a header here to group by it';
            panel.ondragover = function (e) { e.preventDefault(); };
            panel.ondrop = function (e) {
                e.preventDefault();
                self.groupBy = e.dataTransfer.getData('text');
                panel.textContent = 'Grouped by ' + self.groupBy;
                self.render();
            };
            (extender.selector ? document.querySelector(extender.selector) : host).appendChild(panel);
        }
    });
    host.appendChild(self.table);
};

// The items shown: those whose shown values hold the filter text, ordered by the grouping binding.
c1.mvc.grid.Base.prototype.shownItems = function (bindings) {
    var self = this;
    var items = self.items.filter(function (item) {
        return !self.filterText || bindings.some(function (b) { return String(item[b]).toLowerCase().indexOf(self.filterText) >= 0; });
    });
    if (self.groupBy) {
        items = items.map(function (item, i) { return [item, i]; }).sort(function (a, b) {
            var x = a[0][self.groupBy], y = b[0][self.groupBy];
            return x < y ? -1 : x > y ? 1 : a[1] - b[1];
        }).map(function (pair) { return pair[0]; });
    }
    return items;
};

// Adds a header row of the groups (consecutive items of one value), each over width columns an item.
c1.mvc.grid.Base.prototype.groupRow = function (items, width, lead) {
    if (!this.groupBy) return;
    var row = this.table.insertRow(-1), at = 0, by = this.groupBy;
    if (lead) row.appendChild(document.createElement('th')).colSpan = lead;
    while (at < items.length) {
        var end = at;
        while (end < items.length && items[end][by] === items[at][by]) end++;
        var th = row.appendChild(document.createElement('th'));
        th.className = 'c1-group';
        th.colSpan = (end - at) * width;
        th.textContent = by + ': ' + items[at][by] + ' (' + (end - at) + ')';
        at = end;
    }
};

// Makes a header cell that the group panel takes.
c1.mvc.grid.draggableHeader = function (th, binding) {
    th.draggable = true;
    th.ondragstart = function (e) { e.dataTransfer.setData('text', binding); };
};
