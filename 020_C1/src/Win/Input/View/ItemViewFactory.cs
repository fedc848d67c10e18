using System;
using System.Collections.Generic;
using System.Linq;
using C1.Framework;

namespace C1.Win.Input.View
{
  internal class ItemViewFactory : IDisposable
  {
    private readonly IComboBoxItemsFactoryHolder _combobox;
    private readonly Dictionary<ComboBoxItem, IComboBoxItemView> _caсhedItems;
    private ComboBoxItemMode _cachedItemMode;

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemViewFactory"/> class.
    /// </summary>
    /// <param name="comboBox">The combobox provider.</param>
    public ItemViewFactory(IComboBoxItemsFactoryHolder comboBox)
    {
      _combobox = comboBox;
      _caсhedItems = new Dictionary<ComboBoxItem, IComboBoxItemView>();
    }

    public void Dispose()
    {
      ClearCache();
    }

    /// <summary>
    /// Returns the list of views that represent combobox items.
    /// </summary>
    /// <returns>List of items.</returns>
    public IEnumerable<IComboBoxItemView> CreateViews()
    {
      // if item mode changed
      // in Rich mode item assigned to another element
      if (_cachedItemMode != _combobox.ItemMode)
      {
        _cachedItemMode = _combobox.ItemMode;
        this.ClearCache();
      }

      // Remove deleted items from cache
      foreach (var item in _caсhedItems.Keys.Where(item => !_combobox.Items.Contains(item)).ToList())
      {
        _caсhedItems[item].Dispose();
        _caсhedItems.Remove(item);
      }
      // update item's view
      foreach (var item in _combobox.Items)
      {
        if (!_caсhedItems.ContainsKey(item))
        {
          IComboBoxItemView itemView;
          switch (_cachedItemMode)
          {
            case ComboBoxItemMode.Html:
            case ComboBoxItemMode.HtmlPattern:
              itemView = new ComboBoxHtmlItemView(item, _combobox, _combobox.IsRtl);
              break;
            default:
              itemView = new ComboBoxItemView(item);
              break;
          }
          _caсhedItems.Add(item, itemView);
          yield return itemView;
        }
        else
        {
          var itemView = _caсhedItems[item];
          // Reused views refresh text and icon since the item's data may have changed since
          // caching.
          itemView.UpdateContent();
          yield return itemView;
        }
      }
    }

    /// <summary>
    /// Gets the view for the specified <see cref="ComboBoxItem"/>.
    /// </summary>
    public Element GetItemElement(ComboBoxItem selectedItem)
    {
      if (selectedItem != null && _caсhedItems.ContainsKey(selectedItem))
      {
        return _caсhedItems[selectedItem].GetElement();
      }
      return null;
    }

    /// <summary>
    /// Returns the view of the <see cref="ComboBoxItem"/> instance.
    /// </summary>
    public IComboBoxItemView GetItemView(ComboBoxItem selectedItem)
    {
      // Unlike GetItemElement, a null item throws here because Dictionary rejects null keys.
      if (_caсhedItems.ContainsKey(selectedItem))
      {
        return _caсhedItems[selectedItem];
      }
      return null;
    }


    /// <summary>
    /// Clears the cache.
    /// </summary>
    private void ClearCache()
    {
      foreach (var item in _caсhedItems.Values)
      {
        item.Dispose();
      }
      _caсhedItems.Clear();
    }
  }
}
