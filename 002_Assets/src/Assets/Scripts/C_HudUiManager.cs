/*
 * Keeps the player HUD in step with game state. It covers the health, vitality and ammo labels,
 * the held-item icon, the stealth eye and visibility ring, the left/right damage flashes, an
 * interact crosshair and a timed error message. Label text changes arrive through events
 * subscribed in OnEnable. Update polls ammo, visibility, damage fades, low-value pulsing and the
 * crosshair raycast each frame. When the equipped item changes, the ammo subscription moves to the
 * new item's C_AmmoOnGun, and whether AmmoClip is set decides between the gun and non-gun ammo
 * displays.
 */
using UnityEngine;

public class C_HudUiManager : MonoBehaviour {
    public Transform PlayerFacingTransform;         // Normally the player camera
    public SpriteText HealthLabel;                  // Ui to monitor health levels
    public SpriteText VitalityLabel;
    public SpriteText LoadedLabel;                  // Ui that displays ammo status
    public SpriteText AmmoInBagLabel;
    public C_CharacterHealth CharacterHealth;       // Watch for events
    public C_CharacterVitality CharacterVitality;
    public C_AmmoOnGun AmmoClip;
    public C_PlayerEquipmentController PlayerEquipmentController;
    public GameObject m_pVisCircle;
    public Texture2D[] m_VisLevelTextures;
    public GameObject m_pEye;
    public Renderer m_pHeldItem;
    public GameObject m_pDamageLeft;
    public float m_DamageLeftFade;
    public GameObject m_pDamageRight;
    public float m_DamageRightFade;
    public GameObject m_pDamageUp;
    public float m_DamageUpFade;
    public GameObject m_pDamageDown;
    public float m_DamageDownFade;
    public GameObject m_pCrossHair;
    public int m_CrossHairMode;
    public Texture m_CrossHairNormal;
    public Texture m_CrossHairInteract;
    public C_Inventory m_pPlayerInventory;
    public SpriteText m_pErrorLabel;
    public float m_ErrorFade;
    public Material m_EyeNormal;
    public Material m_EyeSpike;

    public Material[] m_HeldMaterials;


    static readonly Vector3 _screenCentre = new Vector3(0.5f, 0.5f, 0.0f);

    /// <summary>
    /// Static access point, assigned in Awake.
    /// </summary>
    public static C_HudUiManager m_Instance
    {
        get;
        private set;
    }


    void Awake()
    {
        m_Instance = this;

        if (PlayerFacingTransform == null)
        {
            Debug.LogError(string.Format("PlayerFacingTransform is null in HudUiManager on {0}.", gameObject.name));
        }
    }

    void Start()
    {
        PositionDamageEffects();

        m_CrossHairMode = 0;

        m_pPlayerInventory = GameObject.Find("P_PlayerSystem").GetComponent<C_Inventory>();

        m_pCrossHair.renderer.material.mainTexture = m_CrossHairNormal;

    

        // Copies of the eye materials are made so that UpdateVisibilityDisplay, which tints
        // through the eye renderer's sharedMaterial, changes these copies rather than the assets.
        m_EyeSpike = (Material)Instantiate(m_EyeSpike);

        m_EyeNormal = (Material)Instantiate(m_EyeNormal);

        
    
    }

    /// <summary>
    /// Looks for a material named "M_Held" plus the item name, e.g. "Axe" becomes "M_HeldAxe". If
    /// none matches, the first entry is returned, so the array must not be empty.
    /// </summary>
    public Material HeldMaterialForItem(string itemName)
    {
        string itemMaterial = "M_Held" + itemName;

        for (int i = 0; i < m_HeldMaterials.Length; i++)
        {
            if (m_HeldMaterials[i].name == itemMaterial)
            {
                return m_HeldMaterials[i];
            }
        }

        return m_HeldMaterials[0];
    }







    public void OnScreenResize()
    {
        PositionDamageEffects();
    }

    void PositionDamageEffects()
    {
        // Places the left and right damage flashes 3 units inside the UI camera's left and right
        // viewport edges. Only x comes from the camera; y and z are set to 0. OnScreenResize
        // repeats this.
        Camera uiCamera = transform.parent.Find("UiCamera").camera;

        Vector3 ScreenPos = uiCamera.ViewportToWorldPoint(new Vector3(0, 0.5f, uiCamera.nearClipPlane));



  
        m_pDamageLeft.transform.position = new Vector3(ScreenPos.x + 3.0f, 0.0f, 0.0f);

  
        ScreenPos = uiCamera.ViewportToWorldPoint(new Vector3(1, 0.5f, uiCamera.nearClipPlane));
        m_pDamageRight.transform.position = new Vector3(ScreenPos.x - 3.0f, 0.0f, 0.0f);

     
    }



    public void PositionDamageEffectsFar()
    {
        Camera uiCamera = transform.parent.Find("UiCamera").camera;

        Vector3 ScreenPos = uiCamera.ViewportToWorldPoint(new Vector3(0, 0.5f, uiCamera.nearClipPlane));



        // Uses the same placement at z 15 and shows both flashes at full strength, which
        // UpdateImpactDisplay then fades over one second.
        m_pDamageLeft.transform.position = new Vector3(ScreenPos.x + 3.0f, 0.0f, 15.0f);
        m_pDamageLeft.renderer.enabled = true;

        ScreenPos = uiCamera.ViewportToWorldPoint(new Vector3(1, 0.5f, uiCamera.nearClipPlane));
        m_pDamageRight.transform.position = new Vector3(ScreenPos.x - 3.0f, 0.0f, 15.0f);
        m_pDamageRight.renderer.enabled = true;

        m_DamageRightFade = m_DamageLeftFade = 1.0f;
        
    }






    void OnEnable()
    {
        // Subscribe to a bunch of interesting events
        CharacterHealth.HealthChanged += OnHealthChanged;
        CharacterVitality.VitalityChanged += OnVitalityChanged;
        PlayerEquipmentController.EquippedItemChanged += OnEquippedItemChanged;
        // AmmoClip can be unset when no gun is held, hence the null checks on both subscribe and
        // unsubscribe.
        if (AmmoClip != null)
            AmmoClip.AmmoChanged += OnAmmoChanged;
    }

    void OnDisable()
    {
        // Unsubscribe from the events
        CharacterHealth.HealthChanged -= OnHealthChanged;
        CharacterVitality.VitalityChanged -= OnVitalityChanged;
        PlayerEquipmentController.EquippedItemChanged -= OnEquippedItemChanged;
        if (AmmoClip != null)
            AmmoClip.AmmoChanged -= OnAmmoChanged;
    }

    void OnHealthChanged(object sender, System.EventArgs e)
    {
        HealthLabel.Text = CharacterHealth.CurrentHealth.ToString();

        // The colour is reset to white only above 30. Below 30 Update pulses it, and at exactly 30
        // the last colour is kept.
        if (CharacterHealth.CurrentHealth > 30)
            HealthLabel.renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f));
    }

    void OnVitalityChanged(object sender, System.EventArgs e)
    {
        VitalityLabel.Text = CharacterVitality.CurrentVitality.ToString();

        // Vitality has no such gap: below 5 Update pulses the label, and at 5 and above it is
        // reset to white.
        if (CharacterVitality.CurrentVitality >= 5)
            VitalityLabel.renderer.material.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f));


    }

    void OnEquippedItemChanged(object sender, System.EventArgs e)
    {
        // Drops the previous gun's subscription before swapping, so events from that gun no longer
        // update the labels.
        if (AmmoClip != null)
            AmmoClip.AmmoChanged -= OnAmmoChanged;
        AmmoClip = null;

        if (PlayerEquipmentController._equippedItem != null)
        {
 
            AmmoClip = PlayerEquipmentController._equippedItem.GetComponent<C_AmmoOnGun>();
            if (AmmoClip != null)
                AmmoClip.AmmoChanged += OnAmmoChanged;

            UpdateAmmoDisplay();


            string itemName;
            // A negative active slot selects "NoWeapon", which finds M_HeldNoWeapon if it exists,
            // otherwise the first held material.
            if (PlayerEquipmentController.m_ActiveEquipSlot >= 0)
            {
                itemName = PlayerEquipmentController.m_SlotItems[PlayerEquipmentController.m_ActiveEquipSlot];
            }
            else
            {
                itemName = "NoWeapon";
            }

            m_pHeldItem.material = HeldMaterialForItem(itemName);
        }

    }

    void OnAmmoChanged(object sender, System.EventArgs e)
    {

        UpdateAmmoDisplay();
        UpdateClipsDisplay();
        
    }

    public void UpdateClipsDisplay()
    {

        // Requires a non-null AmmoClip; Update checks for this, and OnAmmoChanged only fires while
        // one is subscribed.
        LoadedLabel.Text = AmmoClip._currentAmmo.ToString();
        
    }


    public void UpdateAmmoDisplay()
    {

        // The equipped item must be non-null. A gun shows the total rounds of its ammo type
        // carried in the inventory. A throwable shows how many of its ammo items are carried and
        // blanks the loaded label. Anything else shows dashes.
        if (PlayerEquipmentController._equippedItem.transform.GetComponent<C_AmmoOnGun>() != null)
        {
            string ammoName = PlayerEquipmentController._equippedItem.transform.GetComponent<C_AmmoOnGun>().AmmoItemName;

            AmmoInBagLabel.Text = string.Empty + CountRounds(ammoName);
        }
        else if (PlayerEquipmentController._equippedItem.transform.GetComponent<C_ThrowObject>() != null)
        {
               string ammoName = PlayerEquipmentController._equippedItem.transform.GetComponent<C_ThrowObject>().m_AmmoName;
               AmmoInBagLabel.Text = string.Empty + CountSingleAmmo(ammoName);

               LoadedLabel.Text = "-";
        }
        else
        {
            AmmoInBagLabel.Text = "-";
                LoadedLabel.Text = "-";

        }
    }


    /// <summary>
    /// This is the path used when no gun clip is tracked, and it also handles placeable items,
    /// which UpdateAmmoDisplay does not.
    /// </summary>
    public void UpdateNonGunAmmoDisplay()
    {
        if (PlayerEquipmentController._equippedItem == null)  // Perhaps in a chute or hole
            return;

        if (PlayerEquipmentController._equippedItem.transform.GetComponent<C_ThrowObject>() != null)
        {
            string ammoName = PlayerEquipmentController._equippedItem.transform.GetComponent<C_ThrowObject>().m_AmmoName;
            AmmoInBagLabel.Text = string.Empty + CountSingleAmmo(ammoName);

            LoadedLabel.Text = "-";

        }
        else if (PlayerEquipmentController._equippedItem.transform.GetComponent<C_PlaceObject>() != null)
        {
            string ammoName = PlayerEquipmentController._equippedItem.transform.GetComponent<C_PlaceObject>().m_AmmoName;
            AmmoInBagLabel.Text = string.Empty + CountSingleAmmo(ammoName);

            LoadedLabel.Text = "-";

        }
        else
        {
            AmmoInBagLabel.Text = "-";
            LoadedLabel.Text = "-";

        }


    }





    public void UpdateCrossHair()
    {
        if (IsLookingAtInventory())
        {
            // m_CrossHairMode records the current texture (0 normal, 1 interact), so the texture
            // is written only when the state flips.
            if (m_CrossHairMode == 0)
            {
                m_pCrossHair.renderer.sharedMaterial.mainTexture = m_CrossHairInteract;

                m_CrossHairMode = 1;

            }
        }
        else
        {

            if (m_CrossHairMode == 1)
            {
                m_pCrossHair.renderer.sharedMaterial.mainTexture = m_CrossHairNormal;

                m_CrossHairMode = 0;

            }
        }

    }

    public bool IsLookingAtInventory()
    {
        // Casts 4 units along the facing transform. It returns true if the first collider hit
        // carries an inventory other than the player's own, or an interactive, boat or monument
        // component.
        Ray cameraRay = new Ray(PlayerFacingTransform.position, PlayerFacingTransform.forward);
        RaycastHit hit;


        float range = 4.0f;

        if (Physics.Raycast(cameraRay, out hit, range))
        {

            C_Inventory pickup = hit.collider.GetComponent<C_Inventory>();
            if (pickup != null)
            {
                if (pickup != m_pPlayerInventory)
                {
                    return true;


                }
            }

            C_Interactive interactive = hit.collider.GetComponent<C_Interactive>();
            if (interactive != null)
            {


                return true;
            }

            C_BoatTravel boatinteract = hit.collider.GetComponent<C_BoatTravel>();
            if (boatinteract != null)
            {
                return true;
            }



            C_MonumentNames monumentinteract = hit.collider.GetComponent<C_MonumentNames>();
            if (monumentinteract != null)
            {
                
                return true;
            }

        }

        return false;
    }



    public void Update()
    {
        UpdateVisibilityDisplay();
        UpdateImpactDisplay();



        // Ammo labels are refreshed every frame as well as on events; whether AmmoClip is set
        // picks the gun or non-gun path.
        if (AmmoClip != null)
        {

            UpdateAmmoDisplay();
            UpdateClipsDisplay();
        }
        else
        {

            UpdateNonGunAmmoDisplay();
        }


        // The error text stays up for the 3 seconds set by ErrorMessage, then its renderer is
        // hidden.
        if (m_ErrorFade > 0)
        {
            m_ErrorFade -= 1.0f * Time.deltaTime;

        }
        else
        {
            m_ErrorFade = 0.0f;
            m_pErrorLabel.gameObject.renderer.enabled = false;
        }




        if (CharacterHealth.CurrentHealth < 30)
        {

            // Shifts the sine into the 0..1 range. At 5 radians per second the green and blue
            // channels cycle about every 1.26 seconds, pulsing the label between red and white.
            // Because it uses real time, it keeps pulsing even when timeScale is near zero.
            float flowstep = (Mathf.Sin(Time.realtimeSinceStartup * 5));
            flowstep++;
            flowstep /= 2;


            HealthLabel.renderer.material.SetColor("_Color", new Color(1.0f, flowstep, flowstep));




        }


        if (CharacterVitality.CurrentVitality < 5)
        {

            float flowstep = (Mathf.Sin(Time.realtimeSinceStartup * 5));
            flowstep++;
            flowstep /= 2;


            VitalityLabel.renderer.material.SetColor("_Color", new Color(1.0f, flowstep, flowstep));
        }


        UpdateCrossHair();

    }


    public void UpdateImpactDisplay()
    {

        if (m_DamageLeftFade > 0.0f)
        {
            // Each fade value drops by one per second of scaled time and doubles as the flash
            // alpha. At zero or below the renderer is hidden.
            m_DamageLeftFade -= 1.0f * Time.deltaTime;

            m_pDamageLeft.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, m_DamageLeftFade));

        }
        else
        {
            m_pDamageLeft.renderer.enabled = false;
        }

        if (m_DamageRightFade > 0.0f)
        {
            m_DamageRightFade -= 1.0f * Time.deltaTime;
            m_pDamageRight.renderer.material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, m_DamageRightFade));

        }
        else
        {
            m_pDamageRight.renderer.enabled = false;
        }
    }



    public void ShowImpact(float fromangle , float amount)
    {
        // A fromangle strictly between -1 and 1 lights both sides; otherwise a negative value
        // lights the left and a positive one the right. The amount is capped at 1, so 2.5 gives a
        // one-second flash and 0.4 gives a 0.4-second flash.
        if (fromangle < 1.0f && fromangle > -1.0f)
        {
            m_DamageLeftFade = amount;
            if (m_DamageLeftFade > 1.0f)
                m_DamageLeftFade = 1.0f;
            m_pDamageLeft.renderer.enabled = true;

            m_DamageRightFade = amount;
            if (m_DamageRightFade > 1.0f)
                m_DamageRightFade = 1.0f;
            m_pDamageRight.renderer.enabled = true;

        }
        else
        {

            if (fromangle < 0.0f)
            {
                m_DamageLeftFade = amount;
                if (m_DamageLeftFade > 1.0f)
                    m_DamageLeftFade = 1.0f;
                m_pDamageLeft.renderer.enabled = true;
            }
            if (fromangle > 0.0f)
            {
                m_DamageRightFade = amount;
                if (m_DamageRightFade > 1.0f)
                    m_DamageRightFade = 1.0f;
                m_pDamageRight.renderer.enabled = true;
            }
        }

    }



    public void UpdateVisibilityDisplay()
    {
        if (C_PlayerStealthMonitor.m_Instance == null) // happens when loading
            return;

        float rawvisibility = C_PlayerStealthMonitor.m_Instance.m_Visibility;



        bool m_IsothingDark = false;

        // TIME below 6 or above 18 counts as dark. A torch spike shows the spike eye only in the
        // dark, while a gunshot spike shows it at any time.
        if (C_SunManager.m_Instance.TIME < 6.0f || C_SunManager.m_Instance.TIME > 18.0f)
        {
            m_IsothingDark = true;

        }




        if (C_PlayerStealthMonitor.m_Instance.m_GunShotSpikeTimeCheck > 0.0f)
        {

            m_pEye.renderer.material = m_EyeSpike;

        }
        else if (C_PlayerStealthMonitor.m_Instance.m_TorchSpike == true && m_IsothingDark == true)
        {
            m_pEye.renderer.material = m_EyeSpike;
        }
        else
        {

            m_pEye.renderer.material = m_EyeNormal;
        }


        // Worked example: visibility 32 becomes 80, then alpha 90.9 and a tint alpha of 0.909. The
        // ring index is 90.9 / 20 = 4.5, clamped to 4. Visibility -48 gives index 0, so
        // m_VisLevelTextures needs at least five entries.
        rawvisibility += 48.0f;
        float alpha = rawvisibility;



        alpha *= 1.1363636f;

       
        float colmod = alpha;

        colmod /= 100;

        m_pEye.renderer.sharedMaterial.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, colmod));

        alpha /= 20.0f;
      
        if (alpha > 4.0f)
        {
            alpha = 4.0f;
        }
        else
        {
            if (alpha < 0.0f)
                alpha = 0.0f;
        }


        m_pVisCircle.renderer.material.SetTexture("_MainTex", m_VisLevelTextures[(int)alpha]);



    }





    // Count the number of item slots that are carrying rounds of a particular type
    private int CountClips(string itemName)
    {
        int count = 0;
        C_Inventory pInventory = PlayerEquipmentController.transform.GetComponent<C_Inventory>();

        foreach (C_PickupItem item in pInventory.Items)
        {
            if (item.ItemName == itemName)
            {
                count++;
            }
        }

        return count;
    }
    private int CountRounds(string itemName)
    {
        int count = 0;
        C_Inventory pInventory = PlayerEquipmentController.transform.GetComponent<C_Inventory>();

        foreach (C_PickupItem item in pInventory.Items)
        {
            if (item.ItemName == itemName)
            {
                // Adds up the loaded rounds of every matching item's C_AmmoInClip, so clips
                // holding 30 and 12 show 42. Every matching item needs that component.
                count += item.GetComponent<C_AmmoInClip>().m_CurrentAmmo;
            }
        }

        return count;
    }


    /// <summary>
    /// Counts matching items one per entry; this count is used for throwables and placeables.
    /// </summary>
    private int CountSingleAmmo(string itemName)
    {
        int count = 0;
        C_Inventory pInventory = PlayerEquipmentController.transform.GetComponent<C_Inventory>();

        foreach (C_PickupItem item in pInventory.Items)
        {
            if (item.ItemName == itemName)
            {
                count++;
            }
        }

        return count;
    }





    public void ErrorMessage(string newmessage)
    {
        // Each call replaces the text and restarts the three-second timer.
        m_ErrorFade = 3.0f;
        m_pErrorLabel.Text = newmessage;
        m_pErrorLabel.gameObject.renderer.enabled = true;
    }

}
