using System;
using System.Collections.Generic;

namespace C1.Win.Themes {
  /// <summary>
  /// Flags that tell how a <see cref="ThemeItem" /> is built.
  /// </summary>
  [Flags]
  public enum ThemeItemAttrs {
    /// <summary>
    /// No flags.
    /// </summary>
    None = 0,
    /// <summary>
    /// The item fills its children itself (InitChildren) when they are first read.
    /// </summary>
    InitChildren = 1,
  }

  /// <summary>
  /// A named item of a theme: a property holding a value, or a bag of child items.
  /// </summary>
  public abstract class ThemeItem {
    private ThemeItemCollection _children;

    /// <summary>
    /// Gets or sets the name of the item.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets the item that holds this one in its children.
    /// </summary>
    public ThemeItem Parent { get; internal set; }

    /// <summary>
    /// Gets or sets the value of the item; null when it is not set.
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// Gets the type of the value; null for an item without a value.
    /// </summary>
    public virtual Type ValueType {
      get { return null; }
    }

    /// <summary>
    /// Gets the flags of the item.
    /// </summary>
    public virtual ThemeItemAttrs Attrs {
      get { return ThemeItemAttrs.None; }
    }

    /// <summary>
    /// Gets the child items; an item with <see cref="ThemeItemAttrs.InitChildren" /> fills them on first use.
    /// </summary>
    public ThemeItemCollection Children {
      get {
        if (_children == null) {
          _children = new ThemeItemCollection(this);
          if ((Attrs & ThemeItemAttrs.InitChildren) != 0)
            InitChildren();
        }
        return _children;
      }
    }

    /// <summary>
    /// Adds the child items of this item.
    /// </summary>
    protected virtual void InitChildren() {
    }
  }

  /// <summary>
  /// The child items of a <see cref="ThemeItem" />.
  /// </summary>
  public class ThemeItemCollection : List<ThemeItem> {
    private readonly ThemeItem _owner;

    internal ThemeItemCollection(ThemeItem owner) {
      _owner = owner;
    }

    /// <summary>
    /// Adds an item and makes the owner its parent.
    /// </summary>
    internal void AddInt(ThemeItem item) {
      item.Parent = _owner;
      Add(item);
    }
  }
}
