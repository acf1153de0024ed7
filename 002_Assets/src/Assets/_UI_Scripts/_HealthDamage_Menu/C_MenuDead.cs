/*
 * Death screen. ActivateMenu shows the holder, fills in a stats summary and slows time almost to a
 * stop; DeActivateMenu hides it and restores normal speed. Reload and MainMenu reset timeScale,
 * then load the autosave or the main menu scene.
 */
using UnityEngine;
using System;

public class C_MenuDead : MonoBehaviour {




    [HideInInspector]
    public GameObject m_pHolder;
    public bool m_ShowMenu;


    public SpriteText m_pStatsText;

    


    public static C_MenuDead m_Instance
    {
        get;
        private set;
    }

	// Use this for initialization
	void Awake () {
        m_Instance = this;
	}

    void Start()
    {
        FindComponents();


        // Hiding the menu here also calls NotifyUiClosed and sets timeScale to 1.
        DeActivateMenu();



    }


    void FindComponents()
    {
        m_pHolder = transform.Find("Holder").gameObject;
    }


    void FillGameStats()
    {

        // Time alive is cut to whole seconds, e.g. 3725.9 gives 01h:02m:05s. TimeSpan.Hours wraps
        // after a day, so 90000 seconds shows 01h:00m:00s.
        TimeSpan timeSpan = TimeSpan.FromSeconds((int)C_GameStatsManager.m_Instance.m_GameStatsData.m_TimeAlive);
        string timee = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
                                                                timeSpan.Hours,
                                                                timeSpan.Minutes,
                                                                timeSpan.Seconds);

        m_pStatsText.Text = "\n存活时间:" + timee;
        m_pStatsText.Text += "\n被杀机器人:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_RobotsKilled;
        m_pStatsText.Text += "\n使用的绷带:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_BandagesUsed;
        m_pStatsText.Text += "\n吃掉的食物:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_FoodEaten;
        m_pStatsText.Text += "\n开的枪数:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_ShotsFired;
        m_pStatsText.Text += "\n触发的陷阱:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_TrapsSprung;
        m_pStatsText.Text += "\n烹调的动物:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_AnimalsCooked;
        m_pStatsText.Text += "\n喝掉的茶:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_TeaDrunk;
        m_pStatsText.Text += "\n死亡的时间:" + C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied;

        


        m_pStatsText.Text += "\n潜行等级:完成后可用";

        Debug.Log(")))))))))))))))))))))))))))))))))))))))))))Trying to save new dead times");

        // Runs after the text is built from the in-memory stats: it reloads the saved stats, adds
        // one death and saves.
        C_SaveManager.m_Instance.GameStatsLoadData();
        C_GameStatsManager.m_Instance.m_GameStatsData.m_TimesDied++;
        C_SaveManager.m_Instance.GameStatsSaveData();

    }




    public void Reload()
    {
        Time.timeScale = 1.0f;
        DeActivateMenu();
        C_SaveManager.m_Instance.LoadAutoSave(true);
    }



    public void MainMenu()
    {
        Time.timeScale = 1.0f;
        Application.LoadLevel("_MainMenu");

    }

    public void CloseWindow()
    {
        Debug.Log("关闭窗口中");



        DeActivateMenu();



    }




    public void ActivateMenu()
    {

        // Works as a toggle: a second call while the menu is shown closes it.
        if (m_ShowMenu == true)
        {
            DeActivateMenu();
        }
        else
        {


            m_ShowMenu = true;

            m_pHolder.SetActive(true);

            C_UIMenuToggler.m_Instance.NotifyUiOpened();


            FillGameStats();


        

            // A tiny non-zero timeScale almost freezes scaled-time gameplay while the menu is
            // open.
            Time.timeScale = 0.0001f;



       
            
        }
    }

    void DeActivateMenu()
    {

      


        m_ShowMenu = false;
        m_pHolder.SetActive(false);

        C_UIMenuToggler.m_Instance.NotifyUiClosed();



        // Restores normal time, so every way of closing the menu, including the one in Start,
        // resumes the game.
        Time.timeScale = 1.0f;


        
    }


    void Update()
    {



    }
}
