// The game scene's inventory: the player's inventory components on "P_PlayerSystem" (C_Inventory, the inventory
// controller, the cheat items, and the held tools and throwables beside the "NoWeapon" hands), the inventory UI
// under the UI camera ("InventoryUi" with "InventoryPanel-Player", "InventoryPanel-Loot" and the equipment slots),
// and the item prefabs: each C_PickupItem with its button and the scripts the item needs, listed in the save
// manager's m_PickupItems (where C_SaveManager.InventoryFindPickupItem and the ammo unloading look them up).
// Containers: "P_DroppedItems" (the player's drop) and "P_LootBox"; props the items work on: "cookingfire", "P_ManTrap".
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneSetup
{
	const int kGuiLayer = 8;   // "gui", named by Start

	// Every item the game saves and loads by name, made once per session.
	static readonly string[] s_ItemNames =
	{
		"Bandages", "Medicine", "Bread", "Whisky", "Mushrooms", "Matches", "RawMeat", "CookedMeat", "DeadHare",
		"Pliers", "Whistle", "Letter", "Book", "Talisman", "Map",
		"Torch", "Scanner", "Binoculars", "Trombone", "Axe",
		"Rifle", "Shotgun", "Revolver", "Blunderbuss", "RifleAmmo", "ShotgunAmmo", "RevolverAmmo", "BlunderbussAmmo",
		"Bottle", "Stone", "ManTrap", "ToyTrain", "AlarmClock", "Dynamite",
		"TeleportPeice1x1", "TeleportPeice1x2", "TeleportPeice2x2", "TeleportPeice4x4"
	};

	// The player's held objects: slot name -> the ammo item it throws or places (null: a tool held by its own item).
	static readonly string[,] s_HeldItems =
	{
		{ "Torch", null }, { "Scanner", null }, { "Binoculars", null }, { "Trombone", null }, { "Axe", null },
		{ "ThrowBottles", "Bottle" }, { "ThrowStones", "Stone" }, { "ThrowTrains", "ToyTrain" },
		{ "ThrowClocks", "AlarmClock" }, { "ThrowDynamite", "Dynamite" }, { "ThrowTraps", "ManTrap" }
	};

	/// <summary>
	/// The UI is built even without a player; the player components and held items need
	/// s_PlayerSystem.
	/// </summary>
	static partial void BuildInventoryParts()
	{
		// (the save manager's item list is on the persistent object's prefab: SceneSetup.PersistPrefab)
		GameObject player = s_PlayerSystem;
		// facing is null when there is no player or no "FPSCamera" child, and that null is passed
		// on to the UI and the controller.
		Transform facing = player != null ? player.transform.Find("FPSCamera") : null;
		InventoryUiManager ui = BuildInventoryUi(facing);
		if (player == null) return;

		C_Inventory inventory = player.GetComponent<C_Inventory>();
		if (inventory == null) inventory = player.AddComponent<C_Inventory>();
		// The player's grid is 6 wide by 8 high and is kept when emptied.
		inventory.m_Width = 6;
		inventory.m_Height = 8;
		inventory.m_DestroyOnEmpty = false;
		inventory.m_RegisterLootToSave = false;   // saved on its own, as PlayerInv.xml

		C_PlayerInventoryController controller = player.AddComponent<C_PlayerInventoryController>();
		// The project's script execution order: Interact is read here after the text reader and the boat menu read it, so
		// a tip or the boat menu that it opens stays open until the next press.
		UnityHost.ExecutionOrder[typeof(C_PlayerInventoryController)] = 1;
		controller.PlayerFacingTransform = facing;
		controller.InventoryUiManager = ui;
		// The controller holds the dropped-items prefab's C_Inventory, not a scene instance.
		controller.DroppedItemContainerPrefab = DroppedItemsPrefab().GetComponent<C_Inventory>();
		controller.m_OpenInventorySound = BlankClip("OpenInventory", 0.5f);
		// An AudioSource is added only when missing, so an existing one keeps its settings.
		if (player.GetComponent<AudioSource>() == null) player.AddComponent<AudioSource>();

		// Cheat items are Rifle, RifleAmmo, Bandages, Torch and Map.
		player.AddComponent<C_PlayerInvCheats>().m_CheatItems = new[] { ItemPrefab("Rifle"), ItemPrefab("RifleAmmo"), ItemPrefab("Bandages"), ItemPrefab("Torch"), ItemPrefab("Map") };
		if (player.GetComponent<C_TalismanBuffs>() == null) player.AddComponent<C_TalismanBuffs>();

		C_PlayerEquipmentController equipment = player.GetComponent<C_PlayerEquipmentController>();
		// equipment may be null; the UI then gets null and no held items or default equipment are
		// built.
		ui.EquipmentControllerToDisable = equipment;
		ui.m_pFPSMainController = player.GetComponent<C_FPSPlayer>();
		ui.m_pvp_FPSController = player.GetComponent<vp_FPSController>();
		if (facing != null) ui.m_pvp_FPSCamera = facing.GetComponent<vp_FPSCamera>();
		if (equipment != null)
		{
			BuildHeldItems(player, facing != null ? facing.gameObject : player, equipment);
			// Default equipment is filled in only when none is set.
			if (equipment.m_DefaultEquipment == null || equipment.m_DefaultEquipment.Length == 0)
				equipment.m_DefaultEquipment = new[] { ItemPrefab("Torch"), ItemPrefab("Bandages"), ItemPrefab("Map"), ItemPrefab("Matches") };
		}
	}

	// ---- the inventory UI ----

	static InventoryUiManager BuildInventoryUi(Transform facing)
	{
		// Kept well away from the world, so the world's rays never meet the UI's colliders.
		GameObject root = Obj("InventoryUi", s_UiCamera);
		root.transform.localPosition = new Vector3(0.0f, -5000.0f, 10.0f);

		// The equipment slots: what C_InventoryControllerSupport moves through (top to bottom) and items are dropped on.
		GameObject slots = Obj("EquipSlots", root);
		slots.transform.localPosition = new Vector3(9.0f, 0.0f, 0.0f);
		// One slot per NUM_SLOTS, stacked downward one unit each: slot 0 at y 3, slot 1 at y 2.
		for (int i = 0; i < C_PlayerEquipmentController.NUM_SLOTS; i++)
		{
			GameObject slot = Quad("EquipSlot" + (i + 1), slots);
			slot.layer = kGuiLayer;
			slot.transform.localPosition = new Vector3(0.0f, 3.0f - i, 0.0f);
			slot.AddComponent<BoxCollider>().size = new Vector3(1.0f, 1.0f, 0.1f);
			slot.AddComponent<UIButton>();
			C_EquipUISlot equipSlot = slot.AddComponent<C_EquipUISlot>();
			equipSlot.m_SlotID = i;
			equipSlot.m_pHeldItem = Quad("HeldItem", slot).renderer;
			equipSlot.m_pLabel = Text<SpriteText>("Label", slot);
			equipSlot.m_pToolTipPrefab = Prefab("P_EquipSlotToolTip", tip =>
			{
				tip.AddComponent<SpriteText>();
				Quad("ToolTipBG", tip);
				Quad("ToolTipBGBorder", tip);
			});
		}

		// The two panels sit side by side: player at x 1, loot at x -14.
		InventoryPanelManager playerPanel = BuildPanel("InventoryPanel-Player", root, new Vector3(1.0f, 0.0f, 0.0f), facing, true);
		InventoryPanelManager lootPanel = BuildPanel("InventoryPanel-Loot", root, new Vector3(-14.0f, 0.0f, 0.0f), facing, false);

		InventoryUiManager manager = root.AddComponent<InventoryUiManager>();
		manager.PlayerInventoryPanel = playerPanel;
		manager.ExternalInventoryPanel = lootPanel;
		manager.m_pEquipSlots = slots;
		C_InventoryControllerSupport support = root.AddComponent<C_InventoryControllerSupport>();
		support._pointerPrefab = Prefab("P_InventoryPointer", p => { p.AddComponent<MeshFilter>(); p.AddComponent<MeshRenderer>().material = BlankMaterial("M_Pointer"); });
		return manager;
	}

	static InventoryPanelManager BuildPanel(string name, GameObject parent, Vector3 position, Transform facing, bool isPlayer)
	{
		GameObject panel = Obj(name, parent);
		panel.transform.localPosition = position;

		// The grid: a button the item buttons sit on and are dropped onto (its collider takes the drop ray).
		GameObject background = Quad("Background", panel);
		background.layer = kGuiLayer;
		// The background collider is 12×12 so it catches drops over the whole grid.
		background.AddComponent<BoxCollider>().size = new Vector3(12.0f, 12.0f, 0.1f);
		background.AddComponent<UIButton>();

		InventoryPanelManager manager = panel.AddComponent<InventoryPanelManager>();
		manager.PlayerFacingTransform = facing;
		manager.BackgroundButton = background.GetComponent<UIButton>();
		manager.m_IsPlayerInventory = isPlayer;
		manager.m_BackgroundGreen = BlankMaterial("M_InventoryGreen");
		manager.m_BackgroundRed = BlankMaterial("M_InventoryRed");
		manager.m_pNormalBg = Quad("NormalBg", panel);
		manager.m_pTeleportBg = Quad("TeleportBg", panel);
		manager.m_pFrameTop = Quad("FrameTop", panel);
		manager.m_pFrameBottom = Quad("FrameBottom", panel);
		manager.m_pFrameLeft = Quad("FrameLeft", panel);
		manager.m_pFrameRight = Quad("FrameRight", panel);
		manager.m_pFrameTopLeft = Quad("FrameTopLeft", panel);
		manager.m_pFrameTopRight = Quad("FrameTopRight", panel);
		manager.m_pFrameBottomLeft = Quad("FrameBottomLeft", panel);
		manager.m_pFrameBottomRight = Quad("FrameBottomRight", panel);
		manager.m_pFrameTitleBack = Quad("FrameTitleBack", panel);
		// Only the loot panel gets Take All and Save Progress.
		if (!isPlayer)
		{
			manager.m_pTakeAllButton = Obj("TakeAll", panel);
			UIButton takeAll = Quad("TakeAllButton", manager.m_pTakeAllButton).AddComponent<UIButton>();
			takeAll.scriptWithMethodToInvoke = manager;
			// Invoked by name, so renaming TakeAllFromLoot breaks the button without a compile
			// error.
			takeAll.methodToInvoke = "TakeAllFromLoot";
			manager.m_pSaveProgressButton = Obj("SaveProgress", panel);
			Quad("SaveProgressButton", manager.m_pSaveProgressButton).AddComponent<UIButton>();
		}
		return manager;
	}

	// ---- the player's held objects ----

	// Each slot name held by an object of the player's own (unless the player's part made it already):
	// the tools, and the throwers and placers of their ammo items.
	static void BuildHeldItems(GameObject player, GameObject fpsCamera, C_PlayerEquipmentController equipment)
	{
		vp_FPSCamera fpsCam = fpsCamera.GetComponent<vp_FPSCamera>();
		C_FPSPlayer fpsPlayer = player.GetComponent<C_FPSPlayer>();
		for (int i = 0; i < s_HeldItems.GetLength(0); i++)
		{
			string slotName = s_HeldItems[i, 0];
			string ammoName = s_HeldItems[i, 1];
			// Slots already present under the player or the camera are left as they are.
			if (player.transform.Find(slotName) != null || fpsCamera.transform.Find(slotName) != null) continue;

			GameObject held = Obj(slotName, fpsCamera, typeof(C_EquippableItem));
			held.transform.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
			switch (slotName)
			{
				case "Torch":
					held.AddComponent<C_Torch>();
					Obj("PlayerTorchSpotlight", held, typeof(Light));
					break;
				case "Scanner":
					held.AddComponent<AudioSource>();
					C_Scanner scanner = held.AddComponent<C_Scanner>();
					scanner.m_NoSignalClip = BlankClip("ScannerNoSignal", 0.5f);
					scanner.m_HasSignalClip = BlankClip("ScannerSignal", 0.5f);
					Quad("ScannerScreen", held);
					break;
				case "Binoculars":
					C_Binoculars binoculars = held.AddComponent<C_Binoculars>();
					binoculars.m_ZoomedOutFOV = 30;   // under 40: the look slows by (40 - fov) / 5
					binoculars.m_ZoomedInFOV = 5;
					binoculars.m_pViewCamera = fpsCamera.GetComponent<Camera>();
					// "MainCamera/WeaponCamera" must exist under the camera, or Find returns null
					// and GetComponent throws.
					binoculars.m_pWeaponCamera = fpsCamera.transform.Find("MainCamera/WeaponCamera").GetComponent<Camera>();   // the camera with the vignette
					binoculars.m_pC_PlayerEquipmentController = equipment;
					binoculars.m_pC_FPSPlayer = fpsPlayer;
					binoculars.m_pvp_FPSCamera = fpsCam;
					break;
				case "Trombone":
					held.AddComponent<AudioSource>();
					C_Trombone trombone = held.AddComponent<C_Trombone>();
					trombone.m_pC_PlayerEquipmentController = equipment;
					trombone.Notes = new[] { BlankClip("TromboneNote1", 0.5f), BlankClip("TromboneNote2", 0.5f) };
					Obj("Handle", held);
					break;
				case "Axe":
					C_AxeSwing axe = held.AddComponent<C_AxeSwing>();
					axe.m_AxeColliderSize = 1.5f;
					axe.m_AxeEdgeDist = 1.5f;
					axe.m_ImpactSounds.Add(BlankClip("AxeImpact", 0.5f));
					break;
				case "ThrowTraps":
					C_PlaceObject placer = held.AddComponent<C_PlaceObject>();
					placer.m_AmmoName = ammoName;
					placer.ProjectilePrefab = ManTrapPrefab();
					break;
				// Covers ThrowBottles, ThrowStones, ThrowTrains, ThrowClocks and ThrowDynamite,
				// each with a non-null ammo name. Traps are placed, not thrown.
				default:
					C_ThrowObject thrower = held.AddComponent<C_ThrowObject>();
					thrower.m_AmmoName = ammoName;
					thrower.ProjectilePrefab = ThrownPrefab(ammoName);
					if (slotName == "ThrowClocks") held.AddComponent<C_AlarmTimeSetter>();
					if (slotName == "ThrowTrains") held.AddComponent<C_TrainModeSetter>();
					break;
			}
		}
	}

	// ---- item prefabs ----

	internal static C_PickupItem[] AllItemPrefabs()
	{
		List<C_PickupItem> items = new List<C_PickupItem>();
		foreach (string itemName in s_ItemNames) items.Add(ItemPrefab(itemName));
		return items.ToArray();
	}

	/// <summary>The prefab of an item, by its ItemName ("P_Item" + name).</summary>
	internal static C_PickupItem ItemPrefab(string itemName)
	{
		// Names outside s_ItemNames throw, so a new item must be added to that list first.
		if (Array.IndexOf(s_ItemNames, itemName) < 0) throw new ArgumentException("No item prefab " + itemName);
		return Prefab("P_Item" + itemName, go => BuildItem(go, itemName)).GetComponent<C_PickupItem>();
	}

	static void BuildItem(GameObject go, string itemName)
	{
		C_PickupItem item = go.AddComponent<C_PickupItem>();
		item.ItemName = itemName;
		item.ItemDescription = itemName;
		item.IsDestructable = true;
		// Every item is 1×1 unless its case below changes width or height.
		int width = 1, height = 1;
		switch (itemName)
		{
			case "Bandages": item.IsUsable = true; go.AddComponent<C_Bandages>().m_AudioClip = BlankClip("Bandage", 0.5f); break;
			case "Medicine": item.IsUsable = true; go.AddComponent<C_HealthBuff>().HealthAmount = 20.0f; break;
			case "Bread": item.IsUsable = true; go.AddComponent<C_VitalityBuff>().VitalityAmount = 30.0f; break;
			case "CookedMeat": item.IsUsable = true; go.AddComponent<C_VitalityBuff>().VitalityAmount = 40.0f; break;
			case "Mushrooms": item.IsUsable = true; go.AddComponent<C_TripOutBuff>().VitalityAmount = 20.0f; break;
			case "Whisky":
				height = 2;
				item.IsUsable = true;
				// Drinking leaves a Bottle button, sized 1×2 to match the Bottle item's height.
				go.AddComponent<C_Whisky>().newInventoryButtonPrefab = ItemButtonPrefab("Bottle", 1, 2);
				break;
			case "Matches": item.IsUsable = true; go.AddComponent<C_Matches>(); break;
			case "RawMeat":
				item.IsUsable = true;
				go.AddComponent<C_RawFood>().newInventoryButtonPrefab = ItemButtonPrefab("CookedMeat", 1, 1);
				break;
			case "DeadHare":
				width = 2;
				item.IsUsable = true;
				C_GameCatch hare = go.AddComponent<C_GameCatch>();
				// Builds the RawMeat prefab too; a hare yields 2 pieces.
				hare.m_pProduct = ItemPrefab("RawMeat");
				hare.m_NumMeatProduced = 2;
				break;
			case "Pliers": item.IsUsable = true; go.AddComponent<C_Pliers>().m_pRecoveredTrap = ItemPrefab("ManTrap"); break;
			case "Whistle":
				item.IsUsable = true;
				C_NoiseMaker noise = go.AddComponent<C_NoiseMaker>();
				noise.m_AudioClip = BlankClip("Whistle", 0.5f);
				noise.m_AISoundVol = 100.0f;
				break;
			case "Letter": item.IsUsable = true; go.AddComponent<C_Readable>().m_TextType = 0; break;
			case "Book": item.IsUsable = true; go.AddComponent<C_Readable>().m_TextType = 1; break;
			case "Talisman":
				item.IsUsable = true;
				C_Talisman talisman = go.AddComponent<C_Talisman>();
				talisman.m_AudioClip = BlankClip("Talisman", 0.5f);
				break;
			case "Map": width = 2; item.IsUsable = true; go.AddComponent<C_MapUse>(); break;
			case "Torch": case "Scanner": case "Binoculars": case "Trombone":
				item.IsEquippable = true;
				break;
			case "Axe":
				height = 2;
				item.IsEquippable = true;
				break;
			case "Rifle": case "Shotgun": case "Revolver": case "Blunderbuss":
				// The Revolver is 1 cell wide, the other guns 3.
				width = itemName == "Revolver" ? 1 : 3;
				item.IsEquippable = true;
				item.IsUnloadable = true;
				C_Gun gun = go.AddComponent<C_Gun>();
				// Relies on a C_EquippableItem being on the object once C_Gun is added.
				go.GetComponent<C_EquippableItem>().m_CanZoom = true;   // Aim looks down its sights
				gun.ProjectilePrefab = BulletPrefab();
				gun.ShotSound = BlankClip(itemName + "Shot", 0.5f);
				// Shotgun and Blunderbuss fire 6 projectiles per shot, the others 1.
				gun.ProjectilesPerShot = itemName == "Shotgun" || itemName == "Blunderbuss" ? 6 : 1;
				gun.ProjectileSpread = itemName == "Rifle" ? 0.2f : 3.0f;
				C_AmmoOnGun clip = go.AddComponent<C_AmmoOnGun>();
				// The ammo name is the gun name plus "Ammo" and must match an s_ItemNames entry,
				// for example "RifleAmmo".
				clip.AmmoItemName = itemName + "Ammo";
				// Clip sizes: Revolver 6, Shotgun 2, Rifle and Blunderbuss 1.
				clip.MaximumClipSize = itemName == "Revolver" ? 6 : itemName == "Shotgun" ? 2 : 1;
				break;
			case "RifleAmmo": case "ShotgunAmmo": case "RevolverAmmo": case "BlunderbussAmmo":
				go.AddComponent<C_AmmoInClip>().m_MaxAmmo = 6;
				break;
			case "Bottle":
				height = 2;
				item.IsEquippable = true;
				go.AddComponent<C_AmmoInClip>();
				break;
			case "Stone": case "ManTrap": case "ToyTrain": case "AlarmClock": case "Dynamite":
				item.IsEquippable = true;
				break;
			case "TeleportPeice1x2": height = 2; break;
			case "TeleportPeice2x2": width = height = 2; break;
			case "TeleportPeice4x4": width = height = 4; break;
		}
		item.LayoutWidth = width;
		// The layout is a full rectangle, width*height cells in rows of LayoutWidth: the Axe fills
		// 2 cells, TeleportPeice4x4 fills 16.
		item.Layout = new bool[width * height];
		for (int i = 0; i < item.Layout.Length; i++) item.Layout[i] = true;
		if (item.InventoryButtonPrefab == null) item.InventoryButtonPrefab = ItemButtonPrefab(itemName, width, height);
	}

	// An item's button in the inventory grid: its icon, sized as its layout, and its drop-down entries.
	static UIButton ItemButtonPrefab(string itemName, int width, int height)
	{
		return Prefab("B_" + itemName, go =>
		{
			go.layer = kGuiLayer;
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().material = BlankMaterial("M_Icon" + itemName);
			// The collider covers the item's full footprint in grid cells.
			go.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.1f);
			UIButton button = go.AddComponent<UIButton>();
			button.width = width;
			button.height = height;
			button.IsDraggable = true;
			// Every button gets all four entries, whatever the item supports.
			string[] entries = { "Use", "Discard", "Unload", "Send" };
			for (int i = 0; i < entries.Length; i++)
			{
				GameObject entry = Quad(entries[i], go);
				entry.layer = kGuiLayer;
				// Entries hang 0.3 apart below the icon: -0.3, -0.6, -0.9, -1.2.
				entry.transform.localPosition = new Vector3(0.5f, -0.3f * (i + 1), -0.2f);
				entry.AddComponent<UIButton>();
				Text<SpriteText>("Label", entry).Text = entries[i];
			}
			go.AddComponent<C_InventoryItemButton>();
		}).GetComponent<UIButton>();
	}

	static GameObject BulletPrefab()
	{
		return Prefab("P_HitscanBullet", go => go.AddComponent<C_HitscanBullet>().m_ImpactSounds.Add(BlankClip("BulletImpact", 0.5f)));
	}

	// What a throw sends flying: bottles, stones and trains bounce (a sound the bots hear), dynamite explodes,
	// the alarm clock rings after its timer.
	static GameObject ThrownPrefab(string ammoName)
	{
		return Prefab("P_Thrown" + ammoName, go =>
		{
			go.AddComponent<SphereCollider>().radius = 0.15f;
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().material = BlankMaterial("M_" + ammoName);
			C_ThrowableThing thing = go.AddComponent<C_ThrowableThing>();
			// Thrown objects start with a push of 2 up and 8 forward.
			thing.InitialForce = new Vector3(0.0f, 2.0f, 8.0f);
			thing.BounceSounds.Add(BlankClip(ammoName + "Bounce", 0.5f));
			// Bounces broadcast at 30; dynamite explosions at 200 and alarm clocks at 80 carry
			// further.
			thing.BroadcastBounceVolume = 30.0f;
			if (ammoName == "Dynamite")
			{
				thing.isExplosive = true;
				thing.LifetimeInSeconds = 3.0f;
				thing.expAIVolume = 200.0f;
				thing.Explosion = Prefab("P_Explosion", e => e.AddComponent<ParticleSystem>()).GetComponent<ParticleSystem>();
				thing.ExplosionSFX = BlankClip("Explosion", 0.5f);
			}
			else if (ammoName == "AlarmClock")
			{
				thing.LifetimeInSeconds = 0.0f;
				go.AddComponent<Animation>();
				C_AlarmClock clock = go.AddComponent<C_AlarmClock>();
				clock.m_pAnimation = go.GetComponent<Animation>();
				clock.m_AudioAlarmNoiseClip = BlankClip("AlarmRing", 0.5f);
				clock.m_AudioExplodeClip = BlankClip("AlarmExplode", 0.5f);
				clock.m_AISoundVol = 80.0f;
				clock.m_pExplodePrefab = Prefab("P_ClockExplosion", e => e.AddComponent<ParticleSystem>());
			}
			else
			{
				// Toy trains last 20 s, bottles and stones 10 s.
				thing.LifetimeInSeconds = ammoName == "ToyTrain" ? 20.0f : 10.0f;
			}
		});
	}

	/// <summary>A man trap as placed by the player or a poacher (named "P_ManTrap", as the pliers look for it).</summary>
	public static GameObject ManTrapPrefab()
	{
		return Prefab("P_ManTrap", go =>
		{
			go.AddComponent<BoxCollider>().size = new Vector3(1.0f, 0.3f, 1.0f);
			// Kinematic: the trap stays where it is placed.
			go.AddComponent<Rigidbody>().isKinematic = true;
			go.AddComponent<AudioSource>().clip = BlankClip("TrapSnap", 0.5f);
			C_ManTrap trap = go.AddComponent<C_ManTrap>();
			trap.m_pLeftTrap = Obj("LeftTrap", go, typeof(Animation));
			trap.m_pRightTrap = Obj("RightTrap", go, typeof(Animation));
			trap.m_pBreakTrap = Prefab("P_BrokenTrap", b => { b.AddComponent<MeshFilter>(); b.AddComponent<MeshRenderer>().material = BlankMaterial("M_BrokenTrap"); });
		});
	}

	/// <summary>A cooking fire, unlit until matches light it (named "cookingfire(Clone)" once placed).</summary>
	public static GameObject CookingFirePrefab()
	{
		return Prefab("cookingfire", go =>
		{
			go.AddComponent<BoxCollider>().size = new Vector3(1.0f, 0.5f, 1.0f);
			go.AddComponent<Light>();
			go.AddComponent<AudioSource>();
			C_CookingFire fire = go.AddComponent<C_CookingFire>();
			fire.m_MaxBurningTime = 120.0f;
			fire.m_FireVolume = 20.0f;
			fire.m_pFireParticles = Quad("FireParticles", go);
			fire.m_pSmokeParticles = Quad("SmokeParticles", go);
		});
	}

	// ---- containers ----

	/// <summary>The container the player drops items into: gone once emptied.</summary>
	internal static GameObject DroppedItemsPrefab()
	{
		return Prefab("P_DroppedItems", go =>
		{
			go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.4f, 0.6f);
			C_Inventory inventory = go.AddComponent<C_Inventory>();
			// A 4×4 container; m_DestroyOnEmpty is left at its default, unlike the loot box and
			// the player inventory.
			inventory.m_Width = 4;
			inventory.m_Height = 4;
		});
	}

	/// <summary>A loot container (kept when emptied, saved with the island), to be placed under a region holder.</summary>
	internal static GameObject LootBoxPrefab()
	{
		return Prefab("P_LootBox", go =>
		{
			go.AddComponent<BoxCollider>().size = new Vector3(1.0f, 1.0f, 1.0f);
			C_Inventory inventory = go.AddComponent<C_Inventory>();
			inventory.m_Width = 6;
			inventory.m_Height = 4;
			// Set false so the box stays after being emptied.
			inventory.m_DestroyOnEmpty = false;
		});
	}
}
