/*
 * Edits a dashboard's layout items in a WPF tree. It reads the layout type and item list from the
 * DashboardOptionsModel in DataContext and builds group and tile wrappers into _showList for the
 * ItemsSelector tree. Adds, removes, reorders and group drag-moves change the wrapper lists and
 * the model lists at the same index, so the two stay parallel. For the split layout, top-level
 * wrappers hang under one root node, listItemsSplit, whose children pair with layoutItems; grid
 * and flow layouts put top-level wrappers straight into _showList. Changing the layout type combo
 * clears the shown tree and resets the button states, and each new group or tile is announced
 * through ItemCreated.
 */
using C1.Scaffolder.Models.Dashboard;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace C1.Scaffolder.UI.Dashboard
{
    public partial class AttachLayouts : UserControl
    {
        public AttachLayouts()
        {
            // InitializeComponent runs first so the named controls such as ItemsSelector exist
            // before handlers are attached to them.
            InitializeComponent();
            this.DataContextChanged += AttachLayouts_DataContextChanged;
            // The split root is created once and reused. Only CheckLayoutType adds it to
            // _showList, so for a split layout it appears once the tree has loaded or the layout
            // type changes.
            listItemsSplit = new ListItemsSplit();
            // On load the add buttons are set and, for a split layout, the root node is put into
            // the tree.
            ItemsSelector.Loaded += ItemsSelector_Loaded;
        }

        private void ItemsSelector_Loaded(object sender, RoutedEventArgs e)
        {
            CheckLayoutType();
        }

        private void AttachLayouts_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            BindLayoutItems();
        }

        /// <summary>
        /// Rebuilds the wrapper tree from the model's current LayoutItems. Each foreach casts every
        /// item to the class its layout type uses, so an item of another class raises an
        /// InvalidCastException.
        /// </summary>
        private void BindLayoutItems()
        {
            var model = this.DataContext as DashboardOptionsModel;
            this.layoutItems = model.Dashboard.LayoutItems;
            // The handler is detached while SelectedItem is set below, so syncing the combo to the
            // model does not run cbbLayoutType_SelectionChanged, which would clear the wrappers
            // just built. It is re-attached once the tree source is set.
            cbbLayoutType.SelectionChanged -= cbbLayoutType_SelectionChanged;
            if (layoutItems != null)
            {
                var layoutType = model.Dashboard.LayoutType;
                switch (layoutType)
                {
                    case C1.Web.Mvc.LayoutType.Split:
                        // Split items can nest, so each top-level item is walked recursively under
                        // the split root; the root itself is not added to _showList here.
                        foreach (C1.Web.Mvc.ISplitLayoutItem item in layoutItems)
                        {
                            AddSplitChildItems(item, listItemsSplit);
                        }
                        break;
                    case C1.Web.Mvc.LayoutType.Flow:
                        // Flow tiles have no group, so each wrapper has a null Parent and sits
                        // directly in _showList.
                        foreach (C1.Web.Mvc.FlowTile item in layoutItems)
                        {
                            var wrapper = new TileWrapper(null, item);
                            _showList.Add(wrapper);
                        }
                        break;
                    case C1.Web.Mvc.LayoutType.AutoGrid:
                        // Grid layouts are two levels deep: a top-level group wrapper whose
                        // children are wrappers of its tiles, each pointing back to the group.
                        foreach (C1.Web.Mvc.AutoGridGroup group in layoutItems)
                        {
                            var grpParent = new GroupWrapper(group);
                            _showList.Add(grpParent);
                            foreach (C1.Web.Mvc.AutoGridTile tile in group.Children)
                            {
                                var tieWrpper = new TileWrapper(grpParent, tile);
                                grpParent.Children.Add(tieWrpper);
                            }
                        }
                        break;
                    case C1.Web.Mvc.LayoutType.ManualGrid:
                        foreach (C1.Web.Mvc.ManualGridGroup group in layoutItems)
                        {
                            var grpParent = new GroupWrapper(group);
                            _showList.Add(grpParent);
                            foreach (C1.Web.Mvc.ManualGridTile tile in group.Children)
                            {
                                var tileWrapper = new TileWrapper(grpParent, tile);
                                grpParent.Children.Add(tileWrapper);
                            }
                        }
                        break;
                    default:
                        break;
                }

                cbbLayoutType.SelectedItem = layoutType;
            }
            // The same _showList instance is always assigned, so later Clear and Add calls show up
            // in the tree without rebinding.
            ItemsSelector.ItemsSource = _showList;
            cbbLayoutType.SelectionChanged += cbbLayoutType_SelectionChanged;
            EnableControlsSetting();
        }

        /// <summary>
        /// Recursively mirrors one split item under parent. A SplitGroup gets its own wrapper,
        /// which is filled depth-first and then appended; a SplitTile gets a wrapper whose Parent
        /// is the given group; any other ISplitLayoutItem is skipped. For a group holding tiles T1
        /// and T2 and then a subgroup G2, the wrapper's children end up in that same order.
        /// </summary>
        private void AddSplitChildItems(C1.Web.Mvc.ISplitLayoutItem layoutItem, GroupWrapper parent)
        {
            if (layoutItem is C1.Web.Mvc.SplitGroup)
            {
                var group = layoutItem as C1.Web.Mvc.SplitGroup;
                var grpWrpper = new GroupWrapper(group);
                foreach (C1.Web.Mvc.ISplitLayoutItem item in group.Children)
                {
                    AddSplitChildItems(item, grpWrpper);
                }
                parent.Children.Add(grpWrpper);
            }
            else if (layoutItem is C1.Web.Mvc.SplitTile)
            {
                var tileWrapper = new TileWrapper(parent, layoutItem as C1.Web.Mvc.SplitTile);
                parent.Children.Add(tileWrapper);
            }
        }

        /// <summary>
        /// Sets the panel enablement and which option controls show for the selected layout type.
        /// Until the combo has a selection nothing here is touched, so the controls keep their XAML
        /// state.
        /// </summary>
        private void EnableControlsSetting()
        {
            if (cbbLayoutType.SelectedIndex == -1)
            {
                return;
            }

            this.gridLayouts.IsEnabled = true;
            this.ItemEditor.IsEnabled = true;

            var layout = (C1.Web.Mvc.LayoutType)cbbLayoutType.SelectedItem;
            // Flow layouts have no groups, so Add Group is disabled for them alone.
            this.AddGroupButton.IsEnabled = !(layout == C1.Web.Mvc.LayoutType.Flow);

            // Flow shows the direction option; every other layout shows orientation instead.
            if (layout == C1.Web.Mvc.LayoutType.Flow)
            {
                this.cbbDirection.Visibility = Visibility.Visible;
                this.labelDirection.Visibility = Visibility.Visible;
                this.cbbOrientation.Visibility = Visibility.Collapsed;
                this.labelOrientation.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.cbbDirection.Visibility = Visibility.Collapsed;
                this.labelDirection.Visibility = Visibility.Collapsed;
                this.cbbOrientation.Visibility = Visibility.Visible;
                this.labelOrientation.Visibility = Visibility.Visible;
            }

            // Size settings show only for the two grid layouts.
            this.gridSizes.Visibility = layout == C1.Web.Mvc.LayoutType.AutoGrid || layout == C1.Web.Mvc.LayoutType.ManualGrid ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Sets the add buttons from the model's layout type rather than from the combo. Grid
        /// layouts start with only Add Group enabled, split enables both buttons, and flow enables
        /// only Add Tile.
        /// </summary>
        private void CheckLayoutType()
        {
            var model = this.DataContext as DashboardOptionsModel;
            switch(model.Dashboard.LayoutType)
            {
                case C1.Web.Mvc.LayoutType.AutoGrid:
                case C1.Web.Mvc.LayoutType.ManualGrid:
                    this.AddGroupButton.IsEnabled = true;
                    this.AddTileButton.IsEnabled = false;
                    break;
                case C1.Web.Mvc.LayoutType.Split:
                    // The Contains check keeps the split root from being added twice, since this
                    // runs on every load and every layout change.
                    if (!_showList.Contains(listItemsSplit))
                    {
                        _showList.Add(listItemsSplit);
                    }

                    this.AddGroupButton.IsEnabled = true;
                    this.AddTileButton.IsEnabled = true;
                    break;
                case C1.Web.Mvc.LayoutType.Flow:
                    this.AddGroupButton.IsEnabled = false;
                    this.AddTileButton.IsEnabled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Switching the layout type drops every shown wrapper and the split root's children, then
        /// re-reads layoutItems from the model; the model list itself is not cleared here.
        /// CheckLayoutType then re-adds the split root when the model's type is Split.
        /// </summary>
        private void cbbLayoutType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _showList.Clear();

            var model = this.DataContext as DashboardOptionsModel;
            this.layoutItems = model.Dashboard.LayoutItems;
            this.EnableControlsSetting();
            if (listItemsSplit.Children.Count != 0)
            {
                listItemsSplit.Children.Clear();
            }

            CheckLayoutType();
        }

        public event EventHandler<ItemCreatedEventArgs> ItemCreated;

        /// <summary>
        /// Shows the selected wrapper's model object in ItemEditor, or clears the editor when the
        /// selection is not a wrapper. Any selection then turns Add Tile on.
        /// </summary>
        private void ItemsSelector_SelectionChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            var wrapper = ItemsSelector.SelectedItem as IGroupTileWrapper;
            this.ItemEditor.SelectedObject = wrapper == null ? null : wrapper.Object; 
            if (!this.AddTileButton.IsEnabled)
            {
                this.AddTileButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Removes the selected item from its wrapper list and from the paired model list at the
        /// same index, then selects a neighbour.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            var wrapper = ItemsSelector.SelectedItem as IGroupTileWrapper;
            if (wrapper == null)
                return;
            // Removing the split root empties the split layout, clearing its wrapper children and
            // every top-level model item. The root node itself stays in the tree.
            if (wrapper == listItemsSplit)
            {
                if (listItemsSplit.Children.Count != 0)
                {
                    listItemsSplit.Children.Clear();
                    layoutItems.Clear();
                }

                return;
            }

            IList<IGroupTileWrapper> list = null;
            IList items = null;
            var model = this.DataContext as DashboardOptionsModel;
            if (model.Dashboard.LayoutType == C1.Web.Mvc.LayoutType.Split)
            {
               // In a split layout, any group and any tile directly under the root is looked up
               // among the root's children, which pair with the top-level layoutItems. A tile
               // inside a group pairs with that group's Children.
               if (wrapper is GroupWrapper || (wrapper is TileWrapper && (wrapper as TileWrapper).Parent == listItemsSplit))
                {
                    list = listItemsSplit.Children;
                    items = layoutItems;
                }
               else
                {
                    list = wrapper.Parent.Children;
                    items = GetItemsContainer(wrapper);
                }                
            }
            else
            {
                // Other layouts take the sibling wrappers and model list from the wrapper's
                // parent, or the top-level lists when it has none.
                list = GetWrappersContainer(wrapper);
                items = GetItemsContainer(wrapper);
            }
            // The next sibling is chosen for selection, or the previous one when the item is last,
            // or the parent when it is alone. Removing index 2 of 3 gives newIndex 3, which is out
            // of range, so index 1 is picked. Removing the only item gives -1, which falls back to
            // Parent.
            var wrapperIndex = list.IndexOf(wrapper);
            var newIndex = wrapperIndex + 1;
            if (newIndex >= list.Count)
                newIndex = wrapperIndex - 1;
            var newSelected = newIndex < 0 ? wrapper.Parent : list[newIndex];
            // Both lists are cut at the same index, which is only correct while they stay in the
            // same order. The neighbour was read before this shift, so its pre-removal index was
            // correct.
            items.RemoveAt(wrapperIndex);
            list.RemoveAt(wrapperIndex);
            wrapper.IsSelected = false;
            if (newSelected != null)
            {
                // A remaining selection gives a target for both kinds of add, except in flow,
                // which has no groups.
                newSelected.IsSelected = true;
                var model2 = this.DataContext as DashboardOptionsModel;
                switch (model2.Dashboard.LayoutType)
                {
                    case C1.Web.Mvc.LayoutType.AutoGrid:
                    case C1.Web.Mvc.LayoutType.Split:
                    case C1.Web.Mvc.LayoutType.ManualGrid:
                        this.AddGroupButton.IsEnabled = true;
                        this.AddTileButton.IsEnabled = true;
                        break;
                    case C1.Web.Mvc.LayoutType.Flow:
                        this.AddGroupButton.IsEnabled = false;
                        this.AddTileButton.IsEnabled = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With nothing left to select, the buttons return to their initial state for the
                // layout type.
                CheckLayoutType();
            } 
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves the selection one place toward the start of its sibling list.
            MoveSelectedItem(-1);
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves the selection one place toward the end of its sibling list.
            MoveSelectedItem(1);
        }

        /// <summary>
        /// Adds a group at the top level and selects it. The previous selection is cleared first so
        /// only the new item is marked selected.
        /// </summary>
        private void AddGroupButton_Click(object sender, RoutedEventArgs e)
        {
            var obj = ItemsSelector.SelectedItem as IGroupTileWrapper;
            if (obj != null)
            {
                obj.IsSelected = false;
            }
            
            var layoutType = (C1.Web.Mvc.LayoutType)cbbLayoutType.SelectedItem;
            switch(layoutType)
            {
                case C1.Web.Mvc.LayoutType.AutoGrid:                
                case C1.Web.Mvc.LayoutType.ManualGrid:
                    // CreateGroup appends to both layoutItems and _showList, keeping their
                    // positions paired.
                    CreateGroup().IsSelected = true;
                    break;

                case C1.Web.Mvc.LayoutType.Split:
                    // Split groups go under the split root rather than into _showList. They are
                    // appended to the end of the top-level model list, which matches their
                    // wrapper's position at the end of the root's children.
                    var splitGroup = new C1.Web.Mvc.SplitGroup();
                    layoutItems.Add(splitGroup);
                    OnItemCreated(splitGroup);

                    var groupWrapper = new GroupWrapper(splitGroup);
                    this.listItemsSplit.Children.Add(groupWrapper);
                    groupWrapper.IsSelected = true;
                    break;

                case C1.Web.Mvc.LayoutType.Flow:
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Adds a tile where the selection points and selects it. The previous selection is cleared
        /// first.
        /// </summary>
        private void AddTileButton_Click(object sender, RoutedEventArgs e)
        {
            var obj = ItemsSelector.SelectedItem as IGroupTileWrapper;
            if (obj != null)
            {
                obj.IsSelected = false;
            }

            C1.Web.Mvc.Tile tile = null;
            GroupWrapper group = null;
            TileWrapper tileWrapper = null;
            var layoutType = (C1.Web.Mvc.LayoutType)cbbLayoutType.SelectedItem;
            if (layoutType == C1.Web.Mvc.LayoutType.Flow)
            {
                // A flow tile is always top level: it is appended to layoutItems and its wrapper
                // to _showList, both at the end.
                tile = new C1.Web.Mvc.FlowTile();
                var tileWrapper2 = new TileWrapper(null, tile);
                OnItemCreated(tile);
                tileWrapper2.IsSelected = true;
                layoutItems.Add(tile);
                _showList.Add(tileWrapper2);
                return;
            }

            if (layoutType != C1.Web.Mvc.LayoutType.Split)
            {
                // For grid layouts the target group comes from the selection. With nothing
                // selected, a new top-level group is created; a selected top-level group is used
                // itself; a selected tile gives its parent group.
                group = obj == null ? CreateGroup() : obj.Parent == null ? obj as GroupWrapper : obj.Parent as GroupWrapper;
            }
            switch (layoutType)
            {
                case C1.Web.Mvc.LayoutType.Split:
                    tile = new C1.Web.Mvc.SplitTile();
                    OnItemCreated(tile);
                    // A split tile goes to the top level when the root, nothing, or a root-level
                    // tile is selected, and is appended to layoutItems so it pairs with its
                    // wrapper at the end of the root's children. Otherwise it joins the selected
                    // group, or the selected tile's group, through that group's SplitGroup
                    // Children.
                    if (obj == this.listItemsSplit || obj == null || (obj is TileWrapper && obj.Parent == this.listItemsSplit))
                    {
                        group = this.listItemsSplit;
                        this.layoutItems.Add(tile);
                    }
                    else
                    {
                        if (obj is TileWrapper)
                            group = (obj as TileWrapper).Parent as GroupWrapper;
                        else
                            group = obj as GroupWrapper;
                        ((group.Group) as C1.Web.Mvc.SplitGroup).Children.Add(tile as C1.Web.Mvc.SplitTile);
                    }
                    var tileWrapper3 = new TileWrapper(group, tile);
                    group.Children.Add(tileWrapper3);
                    tileWrapper3.IsSelected = true;
                    // The split case has already added and selected its wrapper, so it skips the
                    // shared steps below.
                    return;
                case C1.Web.Mvc.LayoutType.AutoGrid:
                    tile = CreateAutoTile(group);
                    break;
                case C1.Web.Mvc.LayoutType.ManualGrid:
                    tile = CreateManualTile(group);
                    break;

                default:
                    break;
            }

            // Grid tiles have already been added to their group's model children, so only the
            // wrapper is added here, at the end to match.
            OnItemCreated(tile);
            tileWrapper = new TileWrapper(group, tile);
            group.Children.Add(tileWrapper);
            tileWrapper.IsSelected = true;
        }

        /// <summary>
        /// Creates an AutoGridTile and appends it to the group's model children; the caller adds
        /// the wrapper. The wrapper's Group must be an AutoGridGroup.
        /// </summary>
        private C1.Web.Mvc.Tile CreateAutoTile(GroupWrapper groupWrapper)
        {
            var tile = new C1.Web.Mvc.AutoGridTile();
            (groupWrapper.Group as C1.Web.Mvc.AutoGridGroup).Children.Add(tile);

            return tile;
        }

        /// <summary>
        /// Creates a ManualGridTile and appends it to the group's model children; the caller adds
        /// the wrapper. The wrapper's Group must be a ManualGridGroup.
        /// </summary>
        private C1.Web.Mvc.Tile CreateManualTile(GroupWrapper groupWrapper)
        {
            var tile = new C1.Web.Mvc.ManualGridTile();
            (groupWrapper.Group as C1.Web.Mvc.ManualGridGroup).Children.Add(tile);

            return tile;
        }

        /// <summary>
        /// Creates a SplitTile and adds it to the group only when a wrapper is given and its Group
        /// is a SplitGroup. Otherwise the tile is returned without being attached to anything.
        /// </summary>
        private C1.Web.Mvc.Tile CreateSplitTile(GroupWrapper groupWrapper)
        {
            var tile = new C1.Web.Mvc.SplitTile();

            if (groupWrapper != null && groupWrapper.Group is C1.Web.Mvc.SplitGroup)
                (groupWrapper.Group as C1.Web.Mvc.SplitGroup).Children.Add(tile);

            return tile;
        }

        /// <summary>
        /// Raises ItemCreated with the new group or tile. With no subscriber, nothing is raised.
        /// </summary>
        protected virtual void OnItemCreated(object item)
        {
            if (ItemCreated != null)
            {
                ItemCreated.Invoke(this, new ItemCreatedEventArgs(item));
            }
        }

        /// <summary>
        /// Records the press position and the wrapper under it as the drag source. A press outside
        /// any tree item leaves no source, so no drag can start.
        /// </summary>
        private void ItemsSelector_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this._startPoint = e.GetPosition(this.ItemsSelector);
            var itemSelected = GetNearestContainer(e.OriginalSource as UIElement);
            this._draggedWrapper = itemSelected == null ? null : GetWrapper(itemSelected);
            this._droppedWrapper = null;
        }

        private void ItemsSelector_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePos = e.GetPosition(this.ItemsSelector);
            // A drag starts only while the left button is held and the pointer has moved past the
            // system minimum drag distance on either axis from the press point.
            if (e.LeftButton == MouseButtonState.Pressed && this._draggedWrapper != null && this.CheckDragDistance(this._startPoint - mousePos))
            {
                // DoDragDrop does not return until the drop ends. Drop reads the source from
                // _draggedWrapper rather than from the drag data.
                DragDrop.DoDragDrop(this.ItemsSelector, this._draggedWrapper, DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Re-evaluates the target on every DragOver. The previous highlight is cleared and the
        /// effect defaults to None, so only a valid target under the pointer is highlighted: with
        /// Copy when Ctrl is held, Move otherwise.
        /// </summary>
        private void ItemsSelector_DragOver(object sender, DragEventArgs e)
        {
            this.ClearDroppedWrapper();

            e.Effects = DragDropEffects.None;
            e.Handled = true;

            var mousePos = e.GetPosition(this.ItemsSelector);
            // While the pointer is still within the drag threshold of the press point, no target
            // is shown.
            var checkDrag = CheckDragDistance(this._startPoint - mousePos);
            if (!checkDrag)
                return;

            var container = GetNearestContainer(e.OriginalSource as UIElement);
            var wrapper = GetWrapper(container);
            if (wrapper != null && CheckDropTarget(wrapper))
            {
                bool isCopyKey = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                e.Effects = isCopyKey ? DragDropEffects.Copy : DragDropEffects.Move;
                this._droppedWrapper = wrapper;
                this._droppedWrapper.IsDropTarget = true;
            }
        }

        private void ItemsSelector_DragLeave(object sender, DragEventArgs e)
        {
            this.ClearDroppedWrapper();
        }

        /// <summary>
        /// Clears the highlight, then copies when Ctrl is held or moves otherwise, provided the
        /// wrapper under the pointer is a valid target for the dragged one.
        /// </summary>
        private void ItemsSelector_Drop(object sender, DragEventArgs e)
        {
            this.ClearDroppedWrapper();

            e.Effects = DragDropEffects.None;
            e.Handled = true;
            var container = GetNearestContainer(e.OriginalSource as UIElement);
            var wrapper = GetWrapper(container);
            if (wrapper != null && this._draggedWrapper != null && CheckDropTarget(wrapper))
            {
                bool isCopyKey = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
                if (isCopyKey)
                {
                    CopyItem(this._draggedWrapper, wrapper);
                }
                else
                {
                    MoveItem(this._draggedWrapper, wrapper);
                }
            }
        }

        /// <summary>
        /// Group sources are ignored. For a tile, the destination group is the target itself or a
        /// target tile's parent; the method returns when there is none and otherwise deselects the
        /// source tile.
        /// </summary>
        private void CopyItem(IGroupTileWrapper srcWrapper, IGroupTileWrapper desWrapper)
        {
            if (srcWrapper is GroupWrapper)
            {
                return;
            }

            var srcTile = srcWrapper as TileWrapper;
            if (srcTile != null)
            {
                var desGroup = desWrapper as GroupWrapper;
                if (desGroup == null)
                {
                    var desTile = desWrapper as TileWrapper;
                    if (desTile == null)
                        return;
                    desGroup = desTile.Parent as GroupWrapper;
                    if (desGroup == null)
                        return;
                }

                srcTile.IsSelected = false;
            }
        }

        /// <summary>
        /// A dragged group is put right after the group it is dropped on, within one list. A
        /// dragged tile is resolved to its source group and destination group.
        /// </summary>
        private void MoveItem(IGroupTileWrapper srcWrapper, IGroupTileWrapper desWrapper)
        {
            var srcGroup = srcWrapper as GroupWrapper;
            if (srcGroup != null)
            {
                var desGroup = desWrapper as GroupWrapper;
                if (desGroup == null)
                    return;

                // Grid groups stand in _showList, split groups under the split root; each mirrors
                // layoutItems by position. A group moves only among its siblings in that list.
                var list = this._showList.Contains(desGroup) ? this._showList : this.listItemsSplit.Children;
                var oldIndex = list.IndexOf(srcGroup);
                // Both groups must be in the same list, so a group dropped on a group from another
                // list stays where it is.
                if (oldIndex < 0 || !list.Contains(desGroup))
                    return;

                // In [A, B, C], dropping A on C removes index 0 to give [B, C], finds C at 1 and
                // inserts at 2, giving [B, C, A]; dropping C on A gives [A, C, B]. The model list
                // is edited at the same indexes so it stays parallel.
                this.layoutItems.RemoveAt(oldIndex);
                list.RemoveAt(oldIndex);

                var index = list.IndexOf(desGroup) + 1;
                this.layoutItems.Insert(index, srcGroup.Object);
                list.Insert(index, srcGroup);
                srcGroup.IsSelected = true;
                return;
            }

            var srcTile = srcWrapper as TileWrapper;
            if (srcTile != null)
            {
                // A tile source must have a parent group. The destination is the target group, or
                // the target tile's parent.
                srcGroup = srcTile.Parent as GroupWrapper;
                if (srcGroup == null)
                    return;

                var desGroup = desWrapper as GroupWrapper;
                var desTile = desWrapper as TileWrapper;
                if (desGroup == null)
                {
                    if (desTile == null)
                        return;
                    desGroup = desTile.Parent as GroupWrapper;
                }

            }
        }

        /// <summary>
        /// True when the offset is larger than the system minimum drag distance on either axis;
        /// both axes need not pass.
        /// </summary>
        private bool CheckDragDistance(Vector diff)
        {
            return Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance;
        }

        /// <summary>
        /// A dragged group can only land on a different group. A dragged tile can land on any
        /// wrapper except itself.
        /// </summary>
        private bool CheckDropTarget(IGroupTileWrapper targetWrapper)
        {
            if (targetWrapper == null)
                return false;

            if (this._draggedWrapper is GroupWrapper)
            {
                var targetGroup = targetWrapper as GroupWrapper;
                return targetGroup != null && this._draggedWrapper != targetGroup;
            }

            return this._draggedWrapper != targetWrapper;
        }

        /// <summary>
        /// Turns off the highlight on the last target, if any, and forgets it.
        /// </summary>
        private void ClearDroppedWrapper()
        {
            if (this._droppedWrapper != null)
            {
                this._droppedWrapper.IsDropTarget = false;
                this._droppedWrapper = null;
            }
        }

        /// <summary>
        /// Maps a tree container back to its wrapper through Header first. When Header holds
        /// something else, it tries the nearest ItemsControl ancestor's ItemContainerGenerator, and
        /// returns null if neither gives a wrapper.
        /// </summary>
        private IGroupTileWrapper GetWrapper(TreeViewItem item)
        {
            if (item == null)
                return null;

            var wrapper = item.Header as IGroupTileWrapper;
            if (wrapper == null)
            {
                var container = this.FindVisualParent<ItemsControl>(item);
                if (container != null)
                    wrapper = container.ItemContainerGenerator.ItemFromContainer(item) as IGroupTileWrapper;
            }

            return wrapper;
        }

        /// <summary>
        /// Walks up the visual tree from the hit element, starting with the element itself, to the
        /// first TreeViewItem. A source that is not a UIElement, or a hit outside any item, gives
        /// null.
        /// </summary>
        private TreeViewItem GetNearestContainer(UIElement element)
        {
            TreeViewItem currentItem = element as TreeViewItem;
            while (currentItem == null && element != null)
            {
                element = VisualTreeHelper.GetParent(element) as UIElement;
                currentItem = element as TreeViewItem;
            }

            return currentItem;
        }

        /// <summary>
        /// The search starts at the child's parent, so the child itself is never returned, even if
        /// it is a T.
        /// </summary>
        private T FindVisualParent<T>(UIElement child) where T : UIElement
        {
            if (child == null)
                return null;

            var parent = VisualTreeHelper.GetParent(child) as UIElement;
            while (parent != null)
            {
                T castedParent = parent as T;
                if (castedParent != null)
                {
                    return castedParent;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            return null;
        }

        /// <summary>
        /// Creates an empty group for the combo's layout type, appends it to layoutItems and as a
        /// top-level wrapper to _showList, and returns that wrapper. Flow has no groups and returns
        /// null before either list is touched; an unrecognised type falls back to a
        /// ManualGridGroup.
        /// </summary>
        private GroupWrapper CreateGroup()
        {
            C1.Web.Mvc.Group group = null;
            var layoutType = (C1.Web.Mvc.LayoutType)cbbLayoutType.SelectedItem;
            switch (layoutType)
            {
                case C1.Web.Mvc.LayoutType.AutoGrid:
                    group = new C1.Web.Mvc.AutoGridGroup();
                    break;
                case C1.Web.Mvc.LayoutType.ManualGrid:
                    group = new C1.Web.Mvc.ManualGridGroup();
                    break;
                case C1.Web.Mvc.LayoutType.Split:
                    group = new C1.Web.Mvc.SplitGroup();
                    break;
                case C1.Web.Mvc.LayoutType.Flow:
                    return null;
                default:
                    group = new C1.Web.Mvc.ManualGridGroup();
                    break;
            }
            this.layoutItems.Add(group);
            if (group != null)
                OnItemCreated(group);

            var groupWrapper = new GroupWrapper(group);
            _showList.Add(groupWrapper);
            return groupWrapper;
        }

        /// <summary>
        /// Returns a wrapper's sibling list: its parent's children, or _showList when it is top
        /// level.
        /// </summary>
        private IList<IGroupTileWrapper> GetWrappersContainer(IGroupTileWrapper wrapper)
        {
            if (wrapper.Parent != null)
                return wrapper.Parent.Children;

            return this._showList;
        }

        /// <summary>
        /// Returns the model list paired with GetWrappersContainer. Top-level items live in
        /// layoutItems. A child's siblings are its parent group's Children for the layout type,
        /// returned through ListWrapper as the non-generic IList the callers edit by index. An
        /// unknown layout gives null.
        /// </summary>
        private IList GetItemsContainer(IGroupTileWrapper wrapper)
        {
            if (wrapper.Parent == null)
                return this.layoutItems;

            var layoutType = (C1.Web.Mvc.LayoutType)cbbLayoutType.SelectedItem;
            switch (layoutType)
            {
                case C1.Web.Mvc.LayoutType.AutoGrid:
                    var autoGridGroup = (C1.Web.Mvc.AutoGridGroup)wrapper.Parent.Object;
                    return new ListWrapper<C1.Web.Mvc.AutoGridTile>(autoGridGroup.Children);
                case C1.Web.Mvc.LayoutType.Split:
                    var splitGroup = (C1.Web.Mvc.SplitGroup)wrapper.Parent.Object;
                    return new ListWrapper<C1.Web.Mvc.ISplitLayoutItem>(splitGroup.Children);
                case C1.Web.Mvc.LayoutType.Flow:
                    return this.layoutItems;
                case C1.Web.Mvc.LayoutType.ManualGrid:
                    var manualGridGroup = (C1.Web.Mvc.ManualGridGroup)wrapper.Parent.Object;
                    return new ListWrapper<C1.Web.Mvc.ManualGridTile>(manualGridGroup.Children);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Moves the selected wrapper by delta in its sibling list and moves its model object to
        /// the same index in the paired model list. The split root itself never moves.
        /// </summary>
        private void MoveSelectedItem(int delta)
        {
            var wrapper = ItemsSelector.SelectedItem as IGroupTileWrapper;
            if (wrapper == null || wrapper == listItemsSplit)
                return;

            IList<IGroupTileWrapper> list = null;
            IList items = null;
            var model = this.DataContext as DashboardOptionsModel;
            if (model.Dashboard.LayoutType == C1.Web.Mvc.LayoutType.Split)
            {               
                if (wrapper is GroupWrapper || (wrapper is TileWrapper && (wrapper as TileWrapper).Parent == listItemsSplit))
                {
                    list = listItemsSplit.Children;
                    items = layoutItems;
                }                
                else
                {
                    // A split tile that is neither under the root nor under a parent has no
                    // sibling list, so nothing moves.
                    if (wrapper.Parent == null)
                        return;
                    list = wrapper.Parent.Children;
                    items = GetItemsContainer(wrapper);
                }
            }
            else
            {
                list = GetWrappersContainer(wrapper);
                items = GetItemsContainer(wrapper);
            }

            var wrapperIndex = list.IndexOf(wrapper);
            var newIndex = wrapperIndex + delta;
            // Moves past either end are ignored: the first item with delta -1 gives -1, and the
            // last of 3 with +1 gives 3. Moving B down in [A, B, C] removes it from index 1 and
            // reinserts it at 2, giving [A, C, B].
            if (newIndex < 0 || newIndex >= list.Count)
            {
                return;
            }

            items.RemoveAt(wrapperIndex);
            items.Insert(newIndex, wrapper.Object);
            list.RemoveAt(wrapperIndex);
            list.Insert(newIndex, wrapper);
        }

        /// <summary>
        /// Carries the newly created group or tile to ItemCreated handlers. Item is set once, in
        /// the constructor.
        /// </summary>
        public class ItemCreatedEventArgs
        {
            public ItemCreatedEventArgs(object item)
            {
                this.Item = item;
            }

            public object Item { get; private set; }
        }
        
        /// <summary>
        /// Root node for the split layout, whose children pair by index with the top-level entries
        /// of layoutItems.
        /// </summary>
        private ListItemsSplit listItemsSplit;
        /// <summary>
        /// Top-level items of the tree. It is cleared on a layout change rather than replaced, so
        /// ItemsSelector keeps the same source.
        /// </summary>
        readonly ObservableCollection<IGroupTileWrapper> _showList = new ObservableCollection<IGroupTileWrapper>();
        /// <summary>
        /// The model's LayoutItems list, edited in place so changes reach the dashboard model. It
        /// is re-read on each bind and on each layout type change.
        /// </summary>
        IList layoutItems;
        /// <summary>
        /// Wrapper pressed on, set on mouse down and used as the drag source.
        /// </summary>
        private IGroupTileWrapper _draggedWrapper;
        /// <summary>
        /// Wrapper currently highlighted as the drop target; it is cleared on each DragOver,
        /// DragLeave and Drop.
        /// </summary>
        private IGroupTileWrapper _droppedWrapper;
        /// <summary>
        /// Press position in ItemsSelector coordinates, used to test the drag threshold.
        /// </summary>
        private Point _startPoint;
    }
}
