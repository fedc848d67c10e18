/*
 * Pairs multi-row layout cells and cell groups with wrappers that keep a typed reference to the
 * model object next to the shared base-wrapper state. A group wrapper is created with a null
 * parent, and each cell wrapper takes its group wrapper as parent.
 */
using C1.Web.Mvc;
using C1.Web.Mvc.MultiRow;


namespace C1.Scaffolder.UI
{
    [SmartAssembly.Attributes.DoNotObfuscate]
    internal class CellWrapper : CellGroupWrapper
    {
        readonly Cell _cell;

        public CellWrapper(ICellGroupWrapper parent, Cell cell)
            : base(parent, cell)
        {
            _cell = cell;
        }

        public Cell Cell
        {
            get
            {
                return _cell;
            }
        }
    }

    [SmartAssembly.Attributes.DoNotObfuscate]
    internal class GroupWrapper : CellGroupWrapper
    {
        private readonly CellGroup _group;

        public GroupWrapper(CellGroup group)
            : base(null, group)
        {
            _group = group;
        }

        public CellGroup Group
        {
            get
            {
                return _group;
            }
        }

        /// <summary>
        /// The group is cloned first, then a new cell wrapper is built for each cell in the clone's
        /// Cells collection, with the new group wrapper as parent, and added to its Children.
        /// </summary>
        public GroupWrapper Clone()
        {
            var cg = (CellGroup)_group.Clone();
            var cgw = new GroupWrapper(cg);

            foreach (var cell in cg.Cells)
            {
                var cw = new CellWrapper(cgw, cell);
                cgw.Children.Add(cw);
            }

            return cgw;
        }
    }
}
