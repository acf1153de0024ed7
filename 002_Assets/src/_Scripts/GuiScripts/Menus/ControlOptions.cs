/*
 * Runs the control options menu. It copies the saved control settings held by C_SaveManager into
 * toggles and sliders, and writes them back when the player changes them. It also lists each
 * cInput action as a button that can be rebound. Start hides the window and asks for a refresh.
 * Update first builds the key list once cInput reports actions, and only after that does a pending
 * refresh fill the labels, widgets and camera settings. Clicking a list entry leads to
 * StartBindKey, which puts cInput into scanning. Update waits for scanning to end, then saves the
 * binds, relabels the list and starts a short cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TrackIRUnity;

/// <summary>
/// Manages the control options menu
/// </summary>
public class C_MenuControlOptions : MonoBehaviour
{
    /// <summary>
    /// given to the <see cref="C_TrackIRCamera.rotationReductionFactor"/> directly and calculated against the sensitivity value 
    /// </summary>
    const float TRACKIR_SENSITIVITY_FACTOR = 25f;

    #region State Fields
    /// <summary>
    /// Root object that is switched on and off to show or hide the whole window. FindComponents
    /// overwrites any inspector value with the child named "Holder".
    /// </summary>
    public GameObject m_pHolder;
    bool m_ShowMenu;
    /// <summary>
    /// The cInput index being rebound, or -1 when no rebind is pending. Update, StartBindKey and
    /// SaveSettings all use the -1 test to decide whether a bind is in progress.
    /// </summary>
    public int m_WhichKeybind;
    /// <summary>
    /// Counts frames, not seconds, because Update takes off 1 per frame. While it is above zero,
    /// StartBindKey and SaveSettings return at once.
    /// </summary>
    public float m_BindCoolDown;
    /// <summary>
    /// False means the keyboard column (cInput slot 1) is shown and rebound, and true means the
    /// controller column (slot 2). It chooses both the filter list and the slot that is read and
    /// written.
    /// </summary>
    private bool m_isMappingController;
    /// <summary>
    /// The list item whose Button child is held pressed during a scan. Update uses it whenever
    /// m_WhichKeybind is above -1, so StartBindKey sets the two together.
    /// </summary>
    private GameObject m_pWhichKeybindButton;
    #endregion

    #region Control Toggles
    public UIStateToggleBtn m_pToggleMouseInvert;
    public UIStateToggleBtn m_pToggleMouseAcceleration;
    public UIStateToggleBtn m_pToggleHoldToCrouch;
    public UIStateToggleBtn m_pToggleHoldToRun;
    public UIStateToggleBtn m_pToggleEnableController;
    public UIStateToggleBtn m_pToggleEnableTrackIr;
    /// <summary>
    /// The SpriteText on this button's parent shows "Keyboard" or "Controller" and is rewritten by
    /// ToggleController.
    /// </summary>
    public UIButton m_pToggleController;
    #endregion

    #region Sliders
    public UISlider m_pMouseSensX;
    public UISlider m_pMouseSensY;
    public UISlider m_pTrackIrSens;
    #endregion

    #region KeyBindings
    /// <summary>
    /// Set to ask for a refresh of labels, widgets and camera settings. It stays pending until
    /// m_KeyBindsLoaded is true, because the refresh walks m_pKeyBindButtons.
    /// </summary>
    public bool m_RequestRefresh;
    public bool m_KeyBindsLoaded;
    public GameObject m_pListItemPrefab;
    public GameObject m_pKeysList;
    /// <summary>
    /// The instantiated list items. Each one holds a C_KeyBindListButton whose m_ID is the cInput
    /// index it represents. SetUpKeyBindList destroys and rebuilds the whole set.
    /// </summary>
    public List<GameObject> m_pKeyBindButtons = new List<GameObject>();

    /// <summary>
    /// Names hidden while the keyboard is being mapped, matched exactly against cInput.GetText. The
    /// last two names also appear in the keyboard-only list, so those actions are hidden in both
    /// modes.
    /// </summary>
    private List<String> m_pControllerOnlyButtons = new List<string>
    {
        "Look Left",
        "Look Right",
        "Look Up",
        "Look Down",
        "Toggle Menu",
        "放大/装备下一步",
        "缩小/装备上一页"
    };
    /// <summary>
    /// Names hidden while the controller is being mapped.
    /// </summary>
    private List<String> m_pKeyboardOnlyButtons = new List<string>
        {
            "装备槽1",
            "装备槽2",
            "装备槽3",
            "装备槽4",
            "装备槽5",
            "装备槽6",
            "装备槽7",          
            "放大/装备下一步",
            "缩小/装备上一页"
        };
    #endregion

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one that other scripts reach.
    /// </summary>
    public static C_MenuControlOptions m_Instance { get; private set; }
    private void Awake()
    {
        m_Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        m_KeyBindsLoaded = false;
        // FindComponents must run before CloseWindow, because CloseWindow deactivates m_pHolder.
        // CloseWindow also sets Time.timeScale back to 1.
        FindComponents();
        CloseWindow();
        m_WhichKeybind = -1;
        // The refresh only takes effect once Update has built the key list.
        m_RequestRefresh = true;
        m_BindCoolDown = 0;
    }

    void FindComponents()
    {
        m_pHolder = transform.Find("Holder").gameObject;
    }

    /// <summary>
    /// Rebuilds the scroll list from scratch: it clears the list, destroys the old item objects,
    /// then creates one item for each cInput action that the current mode allows.
    /// </summary>
    void SetUpKeyBindList()
    {
        //grab the scroll list
        UIScrollList list = m_pKeysList.GetComponent<UIScrollList>();
        //get rid of the old ones
        list.ClearList(false);
        // The old items are destroyed so that a rebuild does not leave stale objects behind the
        // new ones.
        foreach (GameObject g in m_pKeyBindButtons)
        {
            Destroy(g);
        }
        m_pKeyBindButtons.Clear();

        //create a new list
        for (int i = 0; i < cInput.length; ++i)
        {
            //make the button - but don't instantiate the invisible ones
            string s = cInput.GetText(i);
            // A skipped action leaves a gap in the list, but each button still stores its real
            // cInput index. If index 3 is filtered out, the next button still carries m_ID 4.
            if (!IsButtonBindableForCurrentControlMethod(s))
                continue;

            GameObject newButton = Instantiate(m_pListItemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform t = newButton.transform.Find("Button");

            //set the id to the loop var, so we can track which button was pressed
            t.GetComponent<C_KeyBindListButton>().m_ID = i;
            // The tab index follows cInput order; for example, index 2 gets 502.
            t.GetComponent<UIButton>().ControllerTabIndex = 500 + i;

            //set the label name
            Transform descTransform = newButton.transform.Find("Desc");
            descTransform.GetComponent<SpriteText>().Text = s ?? string.Empty;
            t.GetComponent<C_KeyBindListButton>().pC_ControlsMenu = this;

            //now add it to the list
            list.AddItem(newButton.GetComponent<UIListItemContainer>());
            //add it to our known keybind buttons
            m_pKeyBindButtons.Add(newButton);
        }

        // Called after every rebuild, because the set of list buttons has just changed.
        C_GuiControllerSupport.SuggestRebuild();
    }

    /// <summary>
    /// Returns false when the name is in the other mode's exclusion list. For example, "Look Left"
    /// returns false while the keyboard is being mapped, and a keyboard slot name returns false
    /// while the controller is being mapped.
    /// </summary>
    bool IsButtonBindableForCurrentControlMethod(string buttonName)
    {
        return m_isMappingController ?
            !m_pKeyboardOnlyButtons.Contains(buttonName) :
            !m_pControllerOnlyButtons.Contains(buttonName);
    }

    /// <summary>
    /// Rewrites only the Label of items that already exist, using the key currently bound in the
    /// active slot. Callers that change the filter or reset the binds therefore call
    /// SetUpKeyBindList first.
    /// </summary>
    void RefreshKeyBindList()
    {

        //iterate through the ui elements and refresh everything
        string key;
        int len = cInput.length;
        // Slot 1 is the keyboard and slot 2 the controller. These are the same slot numbers that
        // StartBindKey passes to cInput.ChangeKey.
        int controllerOffset = m_isMappingController ? 2 : 1;

        foreach (GameObject g in m_pKeyBindButtons)
        {
            C_KeyBindListButton bind = g.transform.Find("Button").GetComponent<C_KeyBindListButton>();
            int which = bind.m_ID;

            key = cInput.GetText(which, controllerOffset);
            key = ParseString(key);

            Transform labelTransform = g.transform.Find("Label");
            labelTransform.GetComponent<SpriteText>().Text = key ?? string.Empty;
        }
    }

    //turns the state of a particular toggle into savable info
    void ToggleMouseInvert()
    {
        // A StateNum of 0 means off and any other value means on. The toggle handlers below follow
        // the same rule.
        if (m_pToggleMouseInvert.StateNum == 0)
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.InvertY = false;
        }
        else
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.InvertY = true;
        }
    }

    //turns the state of a particular toggle into savable info
    void ToggleMouseAcceleration()
    {
        if (m_pToggleMouseAcceleration.StateNum == 0)
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.MouseAcceleration = false;
        }
        else
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.MouseAcceleration = true;
        }
    }

    //turns the state of a particular toggle into savable info
    void ToggleCrouch()
    {
        if (m_pToggleHoldToCrouch.StateNum == 0)
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.HoldToCrouch = false;
        }
        else
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.HoldToCrouch = true;
        }
    }

    //turns the state of a particular toggle into savable info
    void ToggleRun()
    {
        if (m_pToggleHoldToRun.StateNum == 0)
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.HoldToRun = false;
        }
        else
        {
            C_SaveManager.m_Instance.m_ControlSettingsData.HoldToRun = true;
        }
    }

    void ToggleEnableController()
    {
        bool enableController = m_pToggleEnableController.StateNum != 0;
        C_SaveManager.m_Instance.m_ControlSettingsData.EnableController = enableController;
        // Also switches cInput's secondary inputs at once, instead of waiting for the settings to
        // be applied.
        cInput.enableSecondaryInputs = enableController;
    }

    void ToggleEnableTrackIr()
    {
        bool enableTrackIr = m_pToggleEnableTrackIr.StateNum != 0;
        C_SaveManager.m_Instance.m_ControlSettingsData.EnableTrackIr = enableTrackIr;

        // The static flag is set even when no TrackIR camera exists. A live camera, if there is
        // one, is started or stopped straight away.
        C_TrackIRCamera.UseTrackIR = enableTrackIr;

        if (C_TrackIRCamera.m_Instance != null)
        {
            if (enableTrackIr)
            {
                C_TrackIRCamera.m_Instance.StartCamera();
            }
            else
            {
                C_TrackIRCamera.m_Instance.StopCamera();
            }
        }
    }

    //translates the keys unity shows into screen readable form
    String ParseString(String inputKey)
    {
        // Maps Unity key names for the keypad and the number row to short labels, and returns any
        // other name unchanged, with null becoming empty. For example, "Keypad7" gives "Pad 7",
        // "Alpha3" gives "3", and "Space" stays "Space".
        if (inputKey == "KeypadDivide")
        {
            return "Pad /";
        }
        else if (inputKey == "KeypadMultiply")
        {
            return "Pad *";
        }
        else if (inputKey == "KeypadPeriod")
        {
            return "Pad .";
        }
        else if (inputKey == "KeypadMinus")
        {
            return "Pad -";
        }
        else if (inputKey == "KeypadPlus")
        {
            return "Pad +";
        }
        else if (inputKey == "KeypadEnter")
        {
            return "Pad Enter";
        }
        else if (inputKey == "KeypadEquals")
        {
            return "Pad =";
        }
        else if (inputKey == "Keypad0")
        {
            return "Pad 0";
        }
        else if (inputKey == "Keypad1")
        {
            return "Pad 1";
        }
        else if (inputKey == "Keypad2")
        {
            return "Pad 2";
        }
        else if (inputKey == "Keypad3")
        {
            return "Pad 3";
        }
        else if (inputKey == "Keypad4")
        {
            return "Pad 4";
        }
        else if (inputKey == "Keypad5")
        {
            return "Pad 5";
        }
        else if (inputKey == "Keypad6")
        {
            return "Pad 6";
        }
        else if (inputKey == "Keypad7")
        {
            return "Pad 7";
        }
        else if (inputKey == "Keypad8")
        {
            return "Pad 8";
        }
        else if (inputKey == "Keypad9")
        {
            return "Pad 9";
        }
        else if (inputKey == "Alpha0")
        {
            return "0";
        }
        else if (inputKey == "Alpha1")
        {
            return "1";
        }
        else if (inputKey == "Alpha2")
        {
            return "2";
        }
        else if (inputKey == "Alpha3")
        {
            return "3";
        }
        else if (inputKey == "Alpha4")
        {
            return "4";
        }
        else if (inputKey == "Alpha5")
        {
            return "5";
        }
        else if (inputKey == "Alpha6")
        {
            return "6";
        }
        else if (inputKey == "Alpha7")
        {
            return "7";
        }
        else if (inputKey == "Alpha8")
        {
            return "8";
        }
        else if (inputKey == "Alpha9")
        {
            return "9";
        }
        else
            return inputKey ?? string.Empty;
    }



    //goes through the options and populates the UI with things
    void PopulateUI()
    {
        // Pushes the saved settings into the widgets. This is the reverse of the Read*Slider
        // methods, so the two conversions must stay matched.
        C_ControlOptionsData data = C_SaveManager.m_Instance.m_ControlSettingsData;

        m_pToggleMouseInvert.SetState(data.InvertY ? 1 : 0);
        m_pToggleMouseAcceleration.SetState(data.MouseAcceleration ? 1 : 0);
        m_pToggleHoldToCrouch.SetState(data.HoldToCrouch ? 1 : 0);
        m_pToggleHoldToRun.SetState(data.HoldToRun ? 1 : 0);
        m_pToggleEnableController.SetState(data.EnableController ? 1 : 0);
        m_pToggleEnableTrackIr.SetState(data.EnableTrackIr ? 1 : 0);

        // Mouse sensitivity is stored as 0.1 + slider * 30. For example, a saved 15.1 gives the
        // slider (15.1 - 0.1) / 30 = 0.5.
        m_pMouseSensX.Value = (data.MouseSensitivityX - .1f) / (30); //.1f to 30f
        m_pMouseSensY.Value = (data.MouseSensitivityY - .1f) / (30); //.1f to 30f
        // The slider holds the saved value times 25, and ReadTrackIrSlider divides by 25. For
        // example, a saved 0.02 shows as 0.5.
        m_pTrackIrSens.Value = data.TrackIrSensitivity * TRACKIR_SENSITIVITY_FACTOR; //0f to 25f

    }
    #region Sliders
    public void ReadMouseXSlider()
    {
        // For example, a slider at 0.5 stores 0.1 + 15 = 15.1. A slider at 0 stores the minimum of
        // 0.1.
        C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityX = .1f + m_pMouseSensX.Value * 30;
    }

    public void ReadMouseYSlider()
    {
        C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityY = .1f + m_pMouseSensY.Value * 30;
    }

    public void ReadTrackIrSlider()
    {
        C_SaveManager.m_Instance.m_ControlSettingsData.TrackIrSensitivity = (m_pTrackIrSens.Value / TRACKIR_SENSITIVITY_FACTOR);

        if (C_TrackIRCamera.m_Instance != null)
        {
            // The same ratio is stored and also pushed to a live TrackIR camera, so the change is
            // felt before the settings are saved.
            C_TrackIRCamera.m_Instance.rotationReductionFactor = (m_pTrackIrSens.Value / TRACKIR_SENSITIVITY_FACTOR);
        }
    }
    #endregion

    /// <summary>
    /// reset all keys to default (hard coded C_SaveManager.SetDefaultKeyBinds)
    /// </summary>
    public void ResetKeys()
    {
        // The default binds are persisted first. The list is then rebuilt before being relabelled,
        // because RefreshKeyBindList only updates items that already exist.
        C_SaveManager.m_Instance.SetDefaultKeyBinds();
        C_SaveManager.m_Instance.KeyBindsSaveData();
        SetUpKeyBindList();
        RefreshKeyBindList();
    }

    public void ToggleController()
    {
        // Switching modes changes both the filter and the slot, so the list is rebuilt and then
        // relabelled from the other column.
        m_isMappingController = !m_isMappingController;
        SetUpKeyBindList();
        RefreshKeyBindList();

        string newLabel = m_isMappingController ? "Controller" : "Keyboard";
        SpriteText buttonNameLabel = m_pToggleController.transform.parent.GetComponent<SpriteText>();
        buttonNameLabel.Text = newLabel;
    }

    // Update is called once per frame
    void Update()
    {
        #region Refresh
        // This runs before the load block below, so on the frame the list is first built the
        // refresh waits one more frame. ActivateMenu and ApplySettings set the flag, so the
        // widgets resync each time the menu opens.
        if (m_RequestRefresh && m_KeyBindsLoaded)
        {
            RefreshKeyBindList();
            PopulateUI();
            ApplyCamSettings();
            m_RequestRefresh = false;
        }
        #endregion

        #region Key cInput initialization
        //make sure keybinds are loaded
        if (!m_KeyBindsLoaded && cInput.length > 0)
        {
            // cInput.length above zero means actions are defined. The list is built once, and
            // later rebuilds come from ResetKeys and ToggleController.
            SetUpKeyBindList();
            m_KeyBindsLoaded = true;
        }
        #endregion

        #region Key Binds
        //if we are currently scanning
        if (cInput.scanning && m_WhichKeybind > -1)
        {
            //disable the current button
            UIButton uib = m_pWhichKeybindButton.transform.Find("Button").GetComponent<UIButton>();
            // The clicked button is held in its pressed state on every frame that scanning
            // continues.
            uib.SetState(1);
        }

        //binding key cooldown
        if (m_BindCoolDown > 0)
            m_BindCoolDown -= 1;

        //once we're done and if we've started scanning for buttons
        if (!cInput.scanning && m_WhichKeybind > -1)
        {
            //man, seriously? it's this nasty to turn a button off? reeeally?
            UIButton uib = m_pWhichKeybindButton.transform.Find("Button").GetComponent<UIButton>();
            // Scanning has ended. The button is released, the binds are saved, and the list is
            // relabelled, which replaces the "?" placeholder.
            uib.SetState(0);
            //save data
            C_SaveManager.m_Instance.KeyBindsSaveData();
            RefreshKeyBindList();
            m_WhichKeybind = -1;
            // Ten Update frames must pass before another bind or a save is accepted.
            m_BindCoolDown = 10;
        }
        #endregion

        if (cInput.GetButtonDown("Toggle Menu"))
        {
            // This closes the window without calling ControlsSaveData and without reopening
            // another menu.
            CloseWindow();
        }
    }

    /// <summary>
    /// Starts binding a key for a particular <see cref="C_KeyBindListButton"/>
    /// </summary>
    /// <param name="which">which index</param>
    /// <param name="sourceButton">the actual <see cref="C_KeyBindListButton"/> clicked</param>
    public void StartBindKey(int which, GameObject sourceButton)
    {
        // A click is ignored during the cooldown, while another bind is pending, or while cInput
        // is already scanning.
        if (m_BindCoolDown > 0)
            return;

        if (m_WhichKeybind > -1)
            return;

        if (cInput.scanning)
            return;

        m_WhichKeybind = which;
        m_pWhichKeybindButton = sourceButton;

        if (m_isMappingController)
        {
            // The second argument is the slot, 2 for the controller here, and it matches the slot
            // that RefreshKeyBindList reads.
            cInput.ChangeKey(m_WhichKeybind, 2, false, false, true, true, false);
        }
        else
        {
            cInput.ChangeKey(m_WhichKeybind, 1, false, true, false, false, true);
        }
        //make it blink to show it's scanning
        sourceButton.transform.Find("Label").GetComponent<SpriteText>().Text = "?";
    }




    //=============================================================================================================================================
    //=============================================================================================================================================
    // save settings
    //=============================================================================================================================================
    //=============================================================================================================================================
    public void SaveControlOptions()
    {
        // The sliders are read first so that their latest positions are in the data before
        // ControlsSaveData writes it.
        ReadMouseXSlider();
        ReadMouseYSlider();
        ReadTrackIrSlider();
        C_SaveManager.m_Instance.ControlsSaveData();
    }


    //=============================================================================================================================================
    //=============================================================================================================================================
    // apply the settings
    //=============================================================================================================================================
    //=============================================================================================================================================
    public void SaveSettings()
    {
        // Uses the same guards as StartBindKey, so nothing is saved while a rebind is pending or
        // cooling down.
        if (m_BindCoolDown > 0)
            return;

        if (m_WhichKeybind > -1)
            return;

        if (cInput.scanning)
            return;

        SaveControlOptions();
        ApplySettings();

    }

    void ApplySettings()
    {
        // The refresh flag makes the next Update rerun PopulateUI and ApplyCamSettings, even
        // though the window is then hidden.
        m_RequestRefresh = true;
        CloseWindowAndReturn();
    }

    //applies these settings to the player camera
    public void ApplyCamSettings()
    {
        // Skipped on the main menu. Otherwise the player camera is found by its scene path.
        if (!C_UIMenuToggler.m_Instance.m_MainMenu)
        {
            //grab the player's camera (should be, tests this)
            vp_FPSCamera pC_Cam = GameObject.Find("/P_PlayerSystem/FPSCamera").GetComponent<vp_FPSCamera>();
            if (pC_Cam != null)
            {
                // Copies the saved sensitivity, acceleration and field of view onto the live
                // camera.
                pC_Cam.MouseSensitivity = new Vector2(C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityX, C_SaveManager.m_Instance.m_ControlSettingsData.MouseSensitivityY);
                pC_Cam.MouseAcceleration = C_SaveManager.m_Instance.m_ControlSettingsData.MouseAcceleration;

                //update field of view
                pC_Cam.RenderingFieldOfView = C_SaveManager.m_Instance.m_ControlSettingsData.FOV;

                //we need to actually call refreshdefaultstate for fov changing to work properly
                if (pC_Cam.StateEnabled("Crouch"))
                {
                    // With crouch active, the Crouch state is turned off for the
                    // RefreshDefaultState call and then turned back on.
                    pC_Cam.SetState("Crouch", false);
                    pC_Cam.RefreshDefaultState();
                    pC_Cam.SetState("Crouch", true);
                }
                else
                {
                    pC_Cam.RefreshDefaultState();
                }
                // Applied after the state refresh, once the new field of view is in place.
                pC_Cam.SnapZoom();
            }
        }
    }

    /// <summary>
    /// Close the window, hide it, and return to the pause menu
    /// </summary>
    public void CloseWindowAndReturn()
    {
        // Hides the window, then reopens the escape menu if one exists, or else the home screen.
        // Unlike CloseWindow, it leaves Time.timeScale as it is.
        m_ShowMenu = false;
        m_pHolder.SetActive(false);
        if (C_MenuEscape.m_Instance != null)
        {
            C_MenuEscape.m_Instance.ActivateMenu();
        }
        else if (C_MenuHomeScreen.m_Instance != null)
        {
            C_MenuHomeScreen.m_Instance.ActivateMenu();
        }
    }

    public void CloseWindow()
    {
        m_ShowMenu = false;
        m_pHolder.SetActive(false);
        // Undoes the pause set by ActivateMenu.
        Time.timeScale = 1;
    }

    public void ActivateMenu()
    {
        // Calling this while the menu is open closes it instead, so the method works as a toggle.
        if (m_ShowMenu)
        {
            CloseWindow();
            return;
        }

        // Any pending bind state is cleared so that Update does not touch a stale button.
        m_WhichKeybind = -1;
        m_pWhichKeybindButton = null;

        m_ShowMenu = true;
        m_pHolder.SetActive(true);
        C_UIMenuToggler.m_Instance.NotifyUiOpened();
        m_RequestRefresh = true;
        // Opening the menu pauses scaled time. The bind cooldown still counts down, because it is
        // counted in frames.
        Time.timeScale = 0;
    }



}
