using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 19-21: containers and looting, using items, equipped tools and weapons; then the rules they rest on.
// Each test starts a session, goes from the main menu to _GameScene (the island is not generated here, so a floor
// is put under the player) and drives the job through the keys and the inventory's own buttons.
public class InventoryTests
{
	const float kStep = 1f / 30f;
	GameObject m_Player;
	Transform m_Camera;
	C_Inventory m_Inventory;

	void StartGame()
	{
		StartTests.StartToMainMenu(StartTests.NewFolder());
		Application.LoadLevel("_GameScene");
		UnityHost.Step(kStep);
		GameObject floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		floor.transform.position = new Vector3(0f, 48.5f, 0f);
		UnityHost.Run(10, kStep);
		m_Player = GameObject.Find("P_PlayerSystem");
		m_Camera = m_Player.transform.Find("FPSCamera");
		m_Inventory = m_Player.GetComponent<C_Inventory>();
	}

	// An item made by name, as a loaded save makes it.
	static C_PickupItem Make(string itemName)
	{
		return C_SaveManager.m_Instance.InventoryFindPickupItem(itemName, 0);
	}

	C_PickupItem Give(string itemName)
	{
		C_PickupItem item = Make(itemName);
		Assert.True(m_Inventory.AddItem(item), itemName);
		return item;
	}

	int Count(C_Inventory inventory, string itemName)
	{
		return inventory.Items.Count(i => i.ItemName == itemName);
	}

	// A box straight ahead of the player's view, at the given distance.
	GameObject Ahead(GameObject go, float distance)
	{
		go.transform.position = m_Camera.position + m_Camera.forward * distance;
		return go;
	}

	static GameObject Block(string name, float distance, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<BoxCollider>().size = size;
		return go;
	}

	static void Press(KeyCode key)
	{
		Input.PressKey(key);
		UnityHost.Run(2, kStep);
	}

	static InventoryPanelManager PlayerPanel { get { return InventoryUiManager.m_Instance.PlayerInventoryPanel; } }
	static InventoryPanelManager LootPanel { get { return InventoryUiManager.m_Instance.ExternalInventoryPanel; } }

	static UIButton ButtonOf(InventoryPanelManager panel, string itemName)
	{
		return panel.BackgroundButton.GetComponentsInChildren<UIButton>()
			.First(b => b.scriptWithMethodToInvoke is C_PickupItem && ((C_PickupItem)b.scriptWithMethodToInvoke).ItemName == itemName);
	}

	// The drop-down of an item's button, then one of its entries.
	static void Choose(InventoryPanelManager panel, string itemName, string entry)
	{
		UIButton button = ButtonOf(panel, itemName);
		button.Press();
		button.transform.Find(entry).GetComponent<UIButton>().Press();
		UnityHost.Run(1, kStep);
	}

	// EZ GUI's drag of a button, dropped with the pointer over a point of the target.
	static void Drag(UIButton button, GameObject target, Vector3 point)
	{
		POINTER_INFO ptr = new POINTER_INFO { targetObj = button, ray = new Ray(point - Vector3.forward, Vector3.forward) };
		button.OnEZDragDrop_Internal(new EZDragDropParams(EZDragDropEvent.Begin, button, ptr));
		button.DropTarget = target;
		button.OnEZDragDrop_Internal(new EZDragDropParams(EZDragDropEvent.Dropped, button, ptr));
	}

	// The point of a panel's grid where an item's button lies with its top left cell at (left, top).
	static Vector3 Cell(InventoryPanelManager panel, C_Inventory inventory, C_PickupItem item, int left, int top)
	{
		Vector3 offset = new Vector3(left + (item.LayoutWidth - 1) / 2f - (inventory.m_Width - 1) / 2f,
			-(top + (item.LayoutHeight - 1) / 2f) + (inventory.m_Height - 1) / 2f, 0f);
		return panel.BackgroundButton.transform.position + offset;
	}

	C_Inventory LootBox()
	{
		GameObject holder = new GameObject("RegionHolder");
		GameObject box = new GameObject("V_LootDoor");
		box.transform.parent = holder.transform;
		box.AddComponent<BoxCollider>().size = Vector3.one;
		C_Inventory loot = box.AddComponent<C_Inventory>();
		loot.m_Width = 6;
		loot.m_Height = 4;
		loot.m_DestroyOnEmpty = false;
		Ahead(box, 2f);
		return loot;
	}

	// Job 19
	[Fact]
	public void ContainerOpensBesideThePlayersInventoryAndItemsMove()
	{
		StartGame();
		C_Inventory loot = LootBox();
		foreach (string name in new[] { "Bread", "Rifle", "Whisky", "Torch" }) Assert.True(loot.AddItem(Make(name)));
		UnityHost.Run(1, kStep);

		Press(KeyCode.F);
		Assert.True(PlayerPanel.gameObject.activeSelf);
		Assert.True(LootPanel.gameObject.activeSelf);
		Assert.True(InventoryUiManager.m_Instance.m_pEquipSlots.activeSelf);
		Assert.Equal(4, LootPanel.BackgroundButton.GetComponentsInChildren<C_InventoryItemButton>().Length);

		// within the container: the bread dragged to the bottom right cell
		C_PickupItem bread = loot.Items.First(i => i.ItemName == "Bread");
		Drag(ButtonOf(LootPanel, "Bread"), LootPanel.BackgroundButton.gameObject, Cell(LootPanel, loot, bread, 5, 3));
		Assert.Equal(new[] { 5, 3 }, new[] { bread.InventoryPositionLeft, bread.InventoryPositionTop });

		// to the player's inventory by dragging, and by the drop-down's Send
		C_PickupItem rifle = loot.Items.First(i => i.ItemName == "Rifle");
		Drag(ButtonOf(LootPanel, "Rifle"), PlayerPanel.BackgroundButton.gameObject, Cell(PlayerPanel, m_Inventory, rifle, 1, 2));
		Assert.Contains(rifle, m_Inventory.Items);
		Assert.DoesNotContain(rifle, loot.Items);
		Assert.Equal(new[] { 1, 2 }, new[] { rifle.InventoryPositionLeft, rifle.InventoryPositionTop });
		Choose(LootPanel, "Whisky", "Send");
		Assert.Equal(1, Count(m_Inventory, "Whisky"));

		// and back
		Choose(PlayerPanel, "Whisky", "Send");
		Assert.Equal(1, Count(loot, "Whisky"));

		// take all
		LootPanel.m_pTakeAllButton.GetComponentInChildren<UIButton>().Press();
		UnityHost.Run(1, kStep);
		Assert.Empty(loot.Items);
		Assert.Equal(new[] { "Bread", "Rifle", "Torch", "Whisky" }, m_Inventory.Items.Select(i => i.ItemName).OrderBy(n => n).ToArray());
		Assert.Equal(4, PlayerPanel.BackgroundButton.GetComponentsInChildren<C_InventoryItemButton>().Length);

		// an equippable dropped on the third slot is equipped there
		GameObject slot = InventoryUiManager.m_Instance.m_pEquipSlots.transform.Find("EquipSlot3").gameObject;
		Drag(ButtonOf(PlayerPanel, "Torch"), slot, slot.transform.position);
		Assert.Equal("Torch", C_PlayerEquipmentController.m_Instance.m_SlotItems[2]);

		Press(KeyCode.F);
		Assert.False(PlayerPanel.gameObject.activeSelf);
		Assert.False(LootPanel.gameObject.activeSelf);
		Assert.True(loot != null);   // a loot container stays when emptied
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 20: items used through the drop-down and the Bandage key
	[Fact]
	public void ItemsUsedThroughTheDropDownAndKeyDoTheirWork()
	{
		StartGame();
		C_CharacterHealth health = m_Player.GetComponent<C_CharacterHealth>();
		C_CharacterVitality vitality = m_Player.GetComponent<C_CharacterVitality>();
		C_BleedMonitor bleed = m_Player.GetComponent<C_BleedMonitor>();
		foreach (string name in new[] { "Bandages", "Bandages", "Medicine", "Bread", "Mushrooms", "Talisman", "Letter", "Whistle" }) Give(name);

		// the Bandage key, in play
		bleed.StartBleeding();
		Press(KeyCode.H);
		Assert.False(bleed.m_IsBleeding);
		Assert.Equal(1, Count(m_Inventory, "Bandages"));

		GameObject ear = new GameObject("BotEar");
		ear.transform.position = m_Player.transform.position + new Vector3(5f, 0f, 0f);
		int heard = 0;
		ear.AddComponent<C_AudioReceiver>().SoundHeard += (o, e) => heard++;
		Press(KeyCode.I);

		bleed.StartBleeding();
		Choose(PlayerPanel, "Bandages", "Use");
		Assert.False(bleed.m_IsBleeding);
		health.LoseHealth(50f);
		Choose(PlayerPanel, "Medicine", "Use");
		Assert.Equal(70, health.CurrentHealth);
		vitality._currentVitality = 10f;
		Choose(PlayerPanel, "Bread", "Use");
		Assert.Equal(40, vitality.CurrentVitality);
		Choose(PlayerPanel, "Mushrooms", "Use");
		Assert.Equal(60, vitality.CurrentVitality);
		Assert.NotEqual(0, m_Player.GetComponent<C_WastedMonitor>().m_GettingWasted);
		Object.Destroy(God.m_Instance.gameObject);   // without the scene's God the talisman is refused and kept
		UnityHost.Run(1, kStep);
		Choose(PlayerPanel, "Talisman", "Use");
		Assert.False(God.Settings.Invisible);
		new GameObject("God").AddComponent<God>();
		Choose(PlayerPanel, "Talisman", "Use");
		Assert.True(God.Settings.Invisible);
		Choose(PlayerPanel, "Whistle", "Use");
		Assert.True(heard > 0);
		Choose(PlayerPanel, "Letter", "Use");
		Assert.True(C_MenuTextReader.m_Instance.m_pTextField.gameObject.activeInHierarchy);

		// used-up items leave, the letter and the whistle stay
		Assert.Equal(new[] { "Letter", "Whistle" }, m_Inventory.Items.Select(i => i.ItemName).OrderBy(n => n).ToArray());
		Assert.Equal(2, C_GameStatsManager.m_Instance.m_GameStatsData.m_FoodEaten);
		Assert.Equal(2, C_GameStatsManager.m_Instance.m_GameStatsData.m_BandagesUsed);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 20: matches light a cooking fire, raw meat cooks at it (and stays, as cooked meat); pliers take a trap back
	[Fact]
	public void MatchesLightAFireMeatCooksAndPliersDisarmATrap()
	{
		StartGame();
		GameObject fire = Ahead((GameObject)Object.Instantiate(SceneSetup.CookingFirePrefab()), 2f);
		Give("RawMeat");
		Give("Matches");
		Give("Pliers");
		UnityHost.Run(1, kStep);
		Press(KeyCode.I);

		Choose(PlayerPanel, "RawMeat", "Use");   // not yet: the fire is out
		Assert.Equal(1, Count(m_Inventory, "RawMeat"));
		Choose(PlayerPanel, "Matches", "Use");
		Assert.True(fire.GetComponent<C_CookingFire>().m_IsLit);
		Assert.Equal(0, Count(m_Inventory, "Matches"));
		Choose(PlayerPanel, "RawMeat", "Use");
		Assert.Equal(0, Count(m_Inventory, "RawMeat"));
		C_PickupItem meat = m_Inventory.Items.Single(i => i.ItemName == "CookedMeat");
		Assert.NotNull(meat.GetComponent<C_VitalityBuff>());

		Object.Destroy(fire);
		GameObject trap = Ahead((GameObject)Object.Instantiate(SceneSetup.ManTrapPrefab()), 2f);
		trap.name = "P_ManTrap";
		UnityHost.Run(1, kStep);
		Choose(PlayerPanel, "Pliers", "Use");
		UnityHost.Run(1, kStep);
		Assert.True(trap == null);
		Assert.Equal(1, Count(m_Inventory, "ManTrap"));
		Assert.Equal(1, Count(m_Inventory, "Pliers"));
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 21: tools held from a slot act on Fire
	[Fact]
	public void EquippedToolsActOnFire()
	{
		StartGame();
		C_PlayerEquipmentController equipment = C_PlayerEquipmentController.m_Instance;
		foreach (string name in new[] { "Torch", "Binoculars", "Trombone" }) Give(name);
		equipment.m_SlotItems[0] = "Torch";
		equipment.m_SlotItems[1] = "Binoculars";
		equipment.m_SlotItems[2] = "Trombone";

		Press(KeyCode.Alpha1);
		Assert.Equal("Torch", equipment._equippedItem.name);
		Press(KeyCode.Mouse0);
		Assert.True(m_Camera.Find("Torch/PlayerTorchSpotlight").gameObject.activeSelf);
		Assert.True(C_PlayerStealthMonitor.m_Instance.m_TorchSpike);

		Press(KeyCode.Alpha2);
		Assert.False(m_Camera.Find("Torch").gameObject.activeSelf);
		Assert.False(C_PlayerStealthMonitor.m_Instance.m_TorchSpike);
		Press(KeyCode.Mouse0);
		Assert.True(m_Camera.Find("Binoculars").GetComponent<C_Binoculars>().m_IsUsingBinoculars);
		Assert.False(equipment.m_CanScroll);
		Press(KeyCode.Mouse0);

		Press(KeyCode.Alpha3);
		GameObject ear = new GameObject("BotEar");
		ear.transform.position = m_Player.transform.position + new Vector3(5f, 0f, 0f);
		int heard = 0;
		ear.AddComponent<C_AudioReceiver>().SoundHeard += (o, e) => heard++;
		Press(KeyCode.Mouse0);
		Assert.True(m_Camera.Find("Trombone").GetComponent<AudioSource>().isPlaying);
		Assert.True(heard > 0);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 21: throwing takes one ammo item and the bounce is heard; a trap is placed
	[Fact]
	public void ThrownItemIsHeardAndATrapIsPlaced()
	{
		StartGame();
		C_PlayerEquipmentController equipment = C_PlayerEquipmentController.m_Instance;
		Give("Stone");
		Give("Stone");
		Give("ManTrap");
		equipment.m_SlotItems[0] = "ThrowStones";
		equipment.m_SlotItems[1] = "ThrowTraps";
		GameObject ear = new GameObject("BotEar");
		ear.transform.position = m_Player.transform.position + new Vector3(0f, 0f, 8f);
		int heard = 0;
		ear.AddComponent<C_AudioReceiver>().SoundHeard += (o, e) => { if (e.Source.name.StartsWith("P_ThrownStone")) heard++; };

		Press(KeyCode.Alpha1);
		Press(KeyCode.Mouse0);
		Assert.Equal(1, Count(m_Inventory, "Stone"));
		UnityHost.RunSeconds(3f, kStep);
		Assert.True(heard > 0);

		Block("Wall", 0f, new Vector3(10f, 10f, 1f)).transform.position = m_Camera.position + new Vector3(0f, 0f, 4f);
		Press(KeyCode.Alpha2);
		Press(KeyCode.Mouse0);
		Assert.NotNull(GameObject.Find("P_ManTrap"));
		Assert.Equal(0, Count(m_Inventory, "ManTrap"));
		UnityHost.Run(2, kStep);
		Assert.Equal(-1, equipment.m_ActiveEquipSlot);   // out of traps: back to the hands
		Assert.Empty(UnityHost.Exceptions);
	}

	// Job 21: the axe and the gun hurt what they hit; the gun is loaded from its ammo items
	[Fact]
	public void AxeAndGunHitsSendDamage()
	{
		StartGame();
		C_PlayerEquipmentController equipment = C_PlayerEquipmentController.m_Instance;
		Give("Axe");
		C_PickupItem rifle = Give("Rifle");
		Give("RifleAmmo");
		equipment.m_SlotItems[0] = "Axe";
		equipment.m_SlotItems[1] = "Rifle";
		GameObject target = Block("Target", 0f, new Vector3(1f, 2f, 1f));
		target.transform.position = m_Camera.position + m_Camera.forward * 1.5f;
		C_CharacterHealth health = target.AddComponent<C_CharacterHealth>();

		Press(KeyCode.Alpha1);
		Press(KeyCode.Mouse0);
		UnityHost.RunSeconds(0.5f, kStep);
		Assert.Equal(90, health.CurrentHealth);

		target.transform.position = m_Camera.position + m_Camera.forward * 10f;
		Press(KeyCode.Alpha2);
		Assert.Same(rifle.GetComponent<C_EquippableItem>(), equipment._equippedItem);
		Press(KeyCode.R);
		C_AmmoOnGun clip = rifle.GetComponent<C_AmmoOnGun>();
		Assert.Equal(1, clip._currentAmmo);
		Assert.Equal(5, m_Inventory.Items.Single(i => i.ItemName == "RifleAmmo").GetComponent<C_AmmoInClip>().m_CurrentAmmo);
		UnityHost.RunSeconds(2.5f, kStep);
		Press(KeyCode.Mouse0);
		Assert.Equal(0, clip._currentAmmo);
		Assert.Equal(80, health.CurrentHealth);
		Assert.Empty(UnityHost.Exceptions);
	}

	// Rules: the grid places an item at the first free cells, within its bounds; a full grid refuses it
	[Fact]
	public void GridPlacementKeepsItemsInBoundsAndApart()
	{
		StartGame();
		C_Inventory loot = LootBox();   // 6 x 4
		C_PickupItem rifle = Make("Rifle");   // 3 x 1
		Assert.True(loot.AddItem(rifle));
		Assert.Equal(new[] { 0, 0 }, new[] { rifle.InventoryPositionLeft, rifle.InventoryPositionTop });
		C_PickupItem map = Make("Map");   // 2 x 1
		Assert.True(loot.AddItem(map));
		Assert.Equal(new[] { 3, 0 }, new[] { map.InventoryPositionLeft, map.InventoryPositionTop });
		Assert.False(loot.TrySetPosition(map, 4, 3 + 1));   // below the grid
		Assert.False(loot.TrySetPosition(map, 5, 0));       // past the right edge
		Assert.False(loot.TrySetPosition(map, -1, 0));
		Assert.False(loot.TrySetPosition(map, 2, 0));       // over the rifle
		Assert.True(loot.TrySetPosition(map, 4, 3));
		Assert.Same(map, loot.GetItemAtPosition(5, 3));

		C_PickupItem piece = Make("TeleportPeice2x2");
		Assert.True(loot.AddItem(piece));
		Assert.Equal(new[] { 3, 0 }, new[] { piece.InventoryPositionLeft, piece.InventoryPositionTop });   // beside the rifle
		Assert.False(loot.AddItem(Make("TeleportPeice4x4")));
		Assert.Equal(3, loot.Items.Count);
	}

	// Rules: a second gun of a kind taken into the player's inventory leaves its rounds as an ammo item;
	// a gun unloaded gives its rounds back the same way
	[Fact]
	public void DuplicateGunBecomesAmmo()
	{
		StartGame();
		Give("Shotgun");
		C_Inventory loot = LootBox();
		C_PickupItem second = Make("Shotgun");
		second.GetComponent<C_AmmoOnGun>()._currentAmmo = 2;
		loot.AddItem(second);
		UnityHost.Run(1, kStep);
		Press(KeyCode.F);

		Choose(LootPanel, "Shotgun", "Send");
		UnityHost.Run(1, kStep);
		Assert.Equal(1, Count(m_Inventory, "Shotgun"));
		Assert.Equal(2, m_Inventory.Items.Single(i => i.ItemName == "ShotgunAmmo").GetComponent<C_AmmoInClip>().m_CurrentAmmo);

		C_PickupItem kept = m_Inventory.Items.Single(i => i.ItemName == "Shotgun");
		kept.GetComponent<C_AmmoOnGun>()._currentAmmo = 1;
		Choose(PlayerPanel, "Shotgun", "Unload");
		Assert.Equal(0, kept.GetComponent<C_AmmoOnGun>()._currentAmmo);
		Assert.Equal(new[] { 1, 2 }, m_Inventory.Items.Where(i => i.ItemName == "ShotgunAmmo").Select(i => i.GetComponent<C_AmmoInClip>().m_CurrentAmmo).OrderBy(n => n).ToArray());
		Assert.Empty(UnityHost.Exceptions);
	}

	// Rules: an item that turns into another on use stays (whisky leaves its bottle, which can be thrown)
	[Fact]
	public void ItemKeptWhenItsNameChangesOnUse()
	{
		StartGame();
		C_PickupItem whisky = Give("Whisky");
		Press(KeyCode.I);
		Choose(PlayerPanel, "Whisky", "Use");
		UnityHost.Run(1, kStep);
		Assert.Contains(whisky, m_Inventory.Items);
		Assert.Equal("Bottle", whisky.ItemName);
		Assert.True(whisky.IsEquippable);
		Assert.Null(whisky.GetComponent<C_Whisky>());
		Assert.NotNull(whisky.GetComponent<C_AmmoInClip>());
		Assert.Equal("B_Bottle", whisky.InventoryButtonPrefab.name);
		Assert.Empty(UnityHost.Exceptions);
	}
}
