/*
 * Describes an item's name, description, UI button prefab, usage flags and grid shape, and holds
 * its placement within an inventory.
 */
using UnityEngine;

public class C_PickupItem : MonoBehaviour {

    public string ItemName;
    public string ItemDescription;
    public UIButton InventoryButtonPrefab;
    public int LayoutWidth = 1;
    /// <summary>
    /// Flattened row-major shape: cell (x, y) is Layout[x + LayoutWidth * y], and true marks a
    /// covered cell.
    /// </summary>
    public bool[] Layout = new bool[1];

    public bool IsUsable;
    public bool IsEquippable;
    public bool IsDestructable;
    public bool IsUnloadable;

    public int InventoryPositionLeft { get; set; }
    public int InventoryPositionTop { get; set; }

    private int _layoutHeight;
    public int LayoutHeight
    {
        get { return _layoutHeight; }
    }

    private UIButton _inventoryButton;

    void Awake()
    {
        // Height is derived once in Awake: 6 flags with width 3 give height 2, 7 flags also give
        // 2, and a width larger than the array is cut down to a single row.
        if (LayoutWidth > Layout.Length)
        {
            LayoutWidth = Layout.Length;
            _layoutHeight = 1;
        }
        else if (LayoutWidth == 0)
        {
            _layoutHeight = 0;
        }
        else
        {
            _layoutHeight = Layout.Length / LayoutWidth;
        }
    }

	// Use this for initialization
	void Start () {
        if (InventoryButtonPrefab == null)
        {
            Debug.LogError(string.Format("PickupItem '{0}' has no InventoryButton set.", ItemName));
        }
	}
}
