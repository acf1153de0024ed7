/*
 * Flips a training mode between still and moving each time "Aim / Menu" is pressed, and shows the
 * matching text as a notification. Other scripts read TrundleMode through the static m_Instance
 * that Awake assigns.
 */
using UnityEngine;

public class C_TrainModeSetter : MonoBehaviour {

    public static C_TrainModeSetter m_Instance
	{
			get;
			private set;
	}
    
    public bool TrundleMode = false;

    /// <summary>
    /// This stays empty until the first key press.
    /// </summary>
    public string ModeString = string.Empty;

	// Use this for initialization
    void Awake()
    {
        m_Instance = this;
    }

	// Update is called once per frame
	void Update () {
        if (cInput.GetKeyDown("Aim / Menu"))
        {
            // false gives the still text, true the moving text.
            TrundleMode = !TrundleMode;
            if (!TrundleMode)
            {
                ModeString = "训练模式:静止";
            }
            else
            {
                ModeString = "训练模式:移动";
            }
            // Both steps check for the notification, so a scene without one just updates the
            // string.
            if (null != C_Notification.m_Instance)
            {
                C_Notification.m_Instance.ShowNotification(ModeString);
            }
            if (null != C_Notification.m_Instance)
            {
                C_Notification.m_Instance.m_FadeTimer = 1.0f;
            }
        }
	}

}
