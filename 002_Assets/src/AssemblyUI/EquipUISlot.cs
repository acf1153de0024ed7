/*
 * Shows the item held in one equipment slot and keeps a hover tooltip describing it. Each frame,
 * Update reads the item name at m_SlotID from the player equipment controller. It sets the
 * held-item material from the HUD manager and rewrites the tooltip text and background size. Start
 * creates the tooltip from the prefab, parents it to the slot and hides it. Start also registers a
 * pointer delegate, so hovering shows the tooltip and moving off hides it. OnEnable and OnDisable
 * hide it again.
 */
using UnityEngine;

public class C_EquipUISlot : MonoBehaviour {
	public int 				m_SlotID;
	
	public Renderer 		m_pHeldItem;
	public SpriteText		m_pLabel;
	public string			m_MyLabel;
	
	public GameObject 		m_pToolTipPrefab;
	GameObject				m_pToolTip;
	
	bool					m_ShowToolTip;
	

	void Start () 
	{
		m_ShowToolTip = false;
		
		// The label is one-based, so slot 0 displays "1".
		int displaywithoffset = m_SlotID + 1;
		
		m_pLabel.Text = "" + displaywithoffset;
		
		
		GameObject newtooltip = Instantiate(m_pToolTipPrefab) as GameObject;
		m_pToolTip = newtooltip;
		// The world position is set before parenting, so the tooltip sits 0.5 left and 0.5 nearer
		// in z than the slot and keeps that offset as a child.
		m_pToolTip.transform.position = new Vector3(transform.position.x - 0.5f, transform.position.y, transform.position.z - 0.5f);
		m_pToolTip.transform.parent = transform;
		HideToolTip();
		
		//gui control members
		IUIObject pUIObject = (IUIObject)GetComponent(typeof(IUIObject)); 
		// This needs an IUIObject component on the same object; if there is none the cast yields
		// null and this call throws.
		pUIObject.AddInputDelegate(MyDelegate);
	}
	
	void OnEnable()
	{
		//turn off tooltip again
		HideToolTip();
	}
	
	void OnDisable()
	{
		//turn off tooltip again just in case
		HideToolTip();
	}

	/// <summary>
	/// Only MOVE_OVER and MOVE_OFF matter here; every other pointer event is ignored.
	/// </summary>
	void MyDelegate(ref POINTER_INFO ptr)
    {
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OVER)
		{
			ShowToolTip();
		}
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF)
		{
			HideToolTip();
		}
	}
	
	void ShowToolTip()
	{
		if(m_pToolTip == null)
		{
			return;	
		}
		
		// The tooltip is not shown while its text is empty, so a hover before UpdateSlotGraphic
		// has filled it shows nothing.
		if(m_pToolTip.GetComponent<SpriteText>().Text == string.Empty)
		{
			return;
		}
		
		m_pToolTip.SetActiveRecursively(true);
	}
	
	void HideToolTip()
	{
		if(m_pToolTip == null)
		{
			return;	
		}
		
		m_pToolTip.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!enabled)
		{
			return;	
		}
		
		//update the held item material
		UpdateSlotGraphic();
	}
	
	public void UpdateSlotGraphic()
	{
		// m_SlotID must be a valid index into m_SlotItems.
		string item = C_PlayerEquipmentController.m_Instance.m_SlotItems[m_SlotID];
		
		m_pHeldItem.material =  C_HudUiManager.m_Instance.HeldMaterialForItem(item);
		
		string p1 = string.Empty;
		string p2 = string.Empty;
		bool special = true;
		
		SpriteText tooltiptext = m_pToolTip.GetComponent<SpriteText>();
		
		// Each known item name sets a description (p1) and a usage line (p2). The usage line
		// embeds the current binding from cInput, so a rebound key shows on the next frame.
		if(item == "Shotgun")
		{
			p1 = "霰弹枪.近距离时威力大";
			p2 = "使用[" + cInput.GetText("Aim / Menu") + "]瞄准";
		}
		else if(item == "Rifle")
		{
			p1 = "步枪.远距离时精准";
			p2 = "使用[" + cInput.GetText("Aim / Menu") + "]瞄准";
		}
		else if(item == "Scanner")
		{
			p1 = "Thingoscope. Keys off Micro-Changes In Air Density";
			p2 = "使用[" + cInput.GetText("Fire") + "]开启/关闭";
		}
		else if(item == "Axe")
		{
			p1 = "伐木斧.适合调度被困的机器人";
			p2 = "";
		}
		else if(item == "Revolver")
		{
			p1 = "手枪.被瞄准的话，快速射击且精准";
			p2 = "使用[" + cInput.GetText("Aim / Menu") + "]瞄准";
		}
		else if(item == "Torch")
		{
			p1 = "火炬.适合观察…和被观察到…";
			p2 = "使用[" + cInput.GetText("Fire") + "]开启/关闭";
		}
		else if(item == "Trombone")
		{
			p1 = "长号.可变螺距";
			p2 = "[" + cInput.GetText("Aim / Menu") + "]开始和[" + cInput.GetText("放大/装备下一步") + "] / [" + cInput.GetText("缩小/装备上一页") + "]改变音高";
		}
		else if(item == "Binoculars")
		{
			p1 = "双筒望远镜.可调倍率";
			p2 = "[" + cInput.GetText("Aim / Menu") + "]使用和[" + cInput.GetText("放大/装备下一步") + "] / [" + cInput.GetText("缩小/装备上一页") + "]缩放";
		}
		else if(item == "ThrowBottles")
		{
			p1 = "空瓶子.非常适合引开机器人";
			p2 = "";
		}
		else if(item == "ThrowTraps")
		{
			p1 = "陷阱.短时间内瘫痪机器人";
			p2 = "可用钳子回收利用";
		}
		else if(item == "ThrowTrains")
		{
			p1 = "火车玩具.适合声东击西";
			p2 = "使用[" + cInput.GetText("Aim / Menu") + "]更换模式";
		}
		else if(item == "ThrowStones")
		{
			p1 = "小石头.引开机器人和吓跑乌鸦";
			p2 = "";
		}
		else if(item == "ThrowClocks")
		{
			p1 = "闹钟.延迟的分散点";
			p2 = "使用[" + cInput.GetText("Aim / Menu") + "]设置定时器";
		}
		else if(item == "ThrowDynamite")
		{
			p1 = "炸药.适合摧毁和声东击西";
			p2 = "";
		}
		else if(item == "Blunderbuss")
		{
			p1 = "火枪.近距离威力极大，但非常不精准";
			p2 = "使用[" + cInput.GetText("Aim / Menu") + "]瞄准";
		}
		else
		{
			// Any unmatched name, including an empty slot, lands here. It writes a coloured
			// prompt, sizes the background and returns before the shared sizing below.
			p1 = "将可装备物品拖到此处分配";
			special = false;
			
			tooltiptext.Text =  Color.black + "拖动" + Color.blue + "Equippable" + Color.black + "到此处分配";

			
			
			// The width is measured from p1, not from the coloured text actually displayed.
			float width2= tooltiptext.GetWidth(p1);
			
			width2 += 0.2f;

			//tooltip
			m_pToolTip.transform.Find("ToolTipBG").transform.localScale = new Vector3(width2, 0.35f,1.0f);
			// The border is kept 0.07 wider and taller than the background so it frames it.
			m_pToolTip.transform.Find("ToolTipBGBorder").transform.localScale = new Vector3(width2 + 0.07f, 0.42f,1.0f);
			
			return;
		}
		
		//set tooltips
		if(p2.Length == 0)
		{
			// With no usage line the tooltip is one line tall, 0.35 for the background and 0.42
			// for the border.
			tooltiptext.Text =  Color.black + p1;
			float width = tooltiptext.GetWidth(p1);
			
			width += 0.2f;

			//tooltip
			m_pToolTip.transform.Find("ToolTipBG").transform.localScale = new Vector3(width,  0.35f, 1.0f);
			m_pToolTip.transform.Find("ToolTipBGBorder").transform.localScale = new Vector3(width+0.07f,  0.42f, 1.0f);
		}
		else
		{
			tooltiptext.Text =  Color.black + p1 + "\n" + p2;
			
			float width = tooltiptext.GetWidth(p1);
			float width2= tooltiptext.GetWidth(p2);

			// The box must fit the longer line: widths 1.5 and 2.0 give 2.0, plus 0.2 padding
			// makes 2.2, and the border becomes 2.27.
			if(width2 > width)
			{
				width = width2;
			}
			
			width += 0.2f;

			//tooltip
			m_pToolTip.transform.Find("ToolTipBG").transform.localScale = new Vector3(width,  0.7f, 1.0f);
			m_pToolTip.transform.Find("ToolTipBGBorder").transform.localScale = new Vector3(width+0.07f, 0.77f,1.0f);
		}
	}
	

}
