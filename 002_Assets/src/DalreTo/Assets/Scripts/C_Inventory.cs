/*
 * Stores C_PickupItem objects placed on an m_Width by m_Height grid, where each item covers the
 * cells its Layout flags mark, anchored at its InventoryPositionLeft/Top. Adding an item keeps its
 * stored position if that spot is free, otherwise scans row by row for the first free spot, and
 * rejects the item with position -1 if none is found. Accepted items are reparented under one
 * shared __InventoryItems transform. On Start the inventory builds its display name and, when
 * enabled, registers with C_SaveManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class C_Inventory : MonoBehaviour {

	// Use this for initialization
	void Start () {
        MakeNameAndRegister();
    }

    /// <summary>
    /// Lock object guarding creation of the static item parent in Awake.
    /// </summary>
    private static object _syncRoot = new object();

    private List<C_PickupItem> _items = new List<C_PickupItem>();

    /// <summary>
    /// Shared by all inventories and created by whichever instance wakes first.
    /// </summary>
    private static Transform _itemParent;

    public string m_InventoryName;
    public bool m_TakeOnly;
    public int m_Width = 5;
    public int m_Height = 10;
    public bool m_DestroyOnEmpty = true;
    public bool m_RegisterLootToSave = true;

    /// <summary>
    /// Returns the live list itself, so changes made through it skip the grid placement in AddItem.
    /// </summary>
    public List<C_PickupItem> Items {get {return _items;}}

    void Awake()
    {
        if (_itemParent == null)
        {
            lock (_syncRoot) // this is maybe overkill, but it can be important for preventing double-creation
            {
                if (_itemParent == null)
                {
                    _itemParent =new GameObject("__InventoryItems").transform;
                }
            }
        }
    }

    public void ClearInventory()
    {
        if (_items.Count > 0)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                // Destroys each item's GameObject, then empties the list.
                if (_items[i].gameObject != null)
                {
                    Destroy(_items[i].gameObject);
                }
            }
            _items.Clear();
        }
    }

    private void MakeNameAndRegister()
    {
        // Starts as the GameObject name. With registration it becomes, for example, "Chest 2 for
        // Hut At 10 -4" when InventoryRegister returns 3 and the position is x 10.7, z -4.2, since
        // the int cast truncates toward zero.
        m_InventoryName = transform.name;
        if (!m_RegisterLootToSave)
            return;

        if (C_SaveManager.m_Instance != null) // 存档管理器
        {
            int lootNumber = C_SaveManager.m_Instance.InventoryRegister(this);
            m_InventoryName += " " + (lootNumber - 1);
            if (transform.parent != null)
                m_InventoryName += " for " + transform.parent.name;
            m_InventoryName += " At ";
            int x, z;
            x = (int)transform.position.x;
            z = (int)transform.position.z;
            m_InventoryName += x + " " + z;

            if (C_SaveManager.m_Instance.IsVerbose())
            {
                Debug.Log("Registering a New Inventory for "+m_InventoryName);
            }
        }
    }

    /// <summary>
    /// Removes an item from inventory, optionally destroying it.
    /// </summary>
    /// <param name="item"></param>
    /// <param name="destroy"></param>
    public void RemoveItem(C_PickupItem item, bool destroy)
    {
        // With destroy false, the item's GameObject survives and only leaves this list.
        if (destroy)
        {
            Destroy(item.gameObject);
        }
        _items.Remove(item);
    }

    public bool AddItem(C_PickupItem item)
    {
        if (item == null)
        {
            Debug.LogError("无法添加无效物品.");
            return false;
        }
        // Writes the chosen position into the item's fields; a Left value of -1 means no spot was
        // found.
        SetPositionForObject(item);
        // only add the item if we found a spot that works.  
        // otherwise, clean it up.
        if (item.InventoryPositionLeft != -1)
        {
            _items.Add(item);
            // Reparenting to the shared holder takes the item out of its previous hierarchy.
            item.transform.parent = _itemParent;
            return true;
        }
        return false;
    }

    public bool TrySetPosition(C_PickupItem item, int left, int top)
    {
        // The grid leaves out the item itself, so it can move onto cells it already covers.
        bool[,] grid = GetGrid(_items, item);
        bool fits = GetCanObjectFitHere(ref grid, item, left, top);
        if (fits)
        {
            item.InventoryPositionLeft = left;
            item.InventoryPositionTop = top;
        }
        return fits;
    }

    public C_PickupItem GetItemAtPosition(int left, int top)
    {
        // Finds the first item whose bounding box holds the cell and whose Layout flag for that
        // cell is set, so gaps in a shaped item return null. For example, an item at (1,2) with
        // width 2, asked for (2,3), reads Layout[1 + 2*1], which is Layout[3].
        var item = Items.FirstOrDefault(i => 
            i.InventoryPositionLeft <= left && 
            i.InventoryPositionTop <= top && 
            i.InventoryPositionLeft + i.LayoutWidth - 1 >= left &&
            !(i.InventoryPositionTop + i.LayoutHeight - 1 < top) &&
            i.Layout[(left - i.InventoryPositionLeft) + i.LayoutWidth * (top - i.InventoryPositionTop)]);

        return item;
    }

    private void SetPositionForObject(C_PickupItem item)
    {
        // Keeps the position already stored on the item if that spot is still free.
        bool[,] grid = GetGrid(_items);
        if (GetCanObjectFitHere(ref grid, item, item.InventoryPositionLeft, item.InventoryPositionTop))
        {
            return;
        }

        // Scans rows top to bottom and columns left to right, stopping at the first fit. The
        // bounds stop before the item would overhang: with grid width 5 and item width 2, left
        // runs from 0 to 3.
        for (int top = 0; top < m_Height - item.LayoutHeight + 1; top++)
        {
            for (int left = 0; left < m_Width - item.LayoutWidth + 1; left++)
            {
                if (GetCanObjectFitHere(ref grid, item, left, top))
                {
                    item.InventoryPositionLeft = left;
                    item.InventoryPositionTop = top;
                    return;
                }
            }
        }
        item.InventoryPositionLeft = -1;
        item.InventoryPositionTop = -1;
    }


    private bool[,] GetGrid(IEnumerable<C_PickupItem> items)
    {
        return GetGrid(items, null);
    }

    private bool[,] GetGrid(IEnumerable<C_PickupItem> items, C_PickupItem itemToIgnore)
    {
        // Cells are indexed [x, y]; a new bool array is already all false, so the loop below only
        // restates that.
        bool[,] grid = new bool[m_Width, m_Height];

        for (int y = 0; y < m_Height; y++)
        {
            for (int x = 0; x < m_Width; x++)
            {
                grid[x, y] = false;
            }
        }

        foreach (var item in items)
        {
            if (item == itemToIgnore)
            {
                continue;
            }
            for (int y = 0; y < item.LayoutHeight; y++)
            {
                for (int x = 0; x < item.LayoutWidth; x++)
                {
                    // Only flagged Layout cells are marked as taken, so shaped items leave their
                    // gaps free for other items.
                    if (item.Layout[x + item.LayoutWidth * y])
                    {
                        grid[x + item.InventoryPositionLeft, y + item.InventoryPositionTop] = true;
                    }
                }
            }
        }
        return grid;
    }

    private bool GetCanObjectFitHere(ref bool[,] grid, C_PickupItem item, int left, int top)
    {
        // first, check low boundaries
        if (left < 0 || top < 0)
        {
            return false;
        }
        // Coarse bounds checks; the per-cell checks inside the loop reject any cell that still
        // falls outside the grid.
        if (left + item.LayoutWidth - 1 > grid.GetLength(0))
        {

            return false;
        }
        if (top + item.LayoutHeight - 1 > grid.GetLength(1))
        {
            return false;
        }

        bool canFit = false;
        for (int itemY = 0; itemY < item.LayoutHeight; itemY++)
        {
            for (int itemX = 0; itemX < item.LayoutWidth; itemX++)
            {
                if (itemX + left >= grid.GetLength(0))
                {
                    return false;
                }
                if (itemY + top >= grid.GetLength(1))
                {
                    return false;
                }
                // A cell blocks the placement only when the grid cell is taken and the item's own
                // Layout flag there is set.
                if (grid[itemX + left, itemY + top] && item.Layout[itemX + item.LayoutWidth * itemY])
                {
                    return false;
                }
            }
        }
        return true;
    }
}
