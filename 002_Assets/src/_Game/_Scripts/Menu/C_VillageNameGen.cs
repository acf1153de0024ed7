/*
 * Generates unique village names for regions. GenerateName joins a random first and second word
 * and redraws until CheckAlreadyExists finds no stored title equal to it. It then adds a random
 * subtitle and stores the result with the region ID, and FindByID looks names up by that ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_VillageNameGen : MonoBehaviour {

	/// <summary>
	/// With 33 first words and 36 second words there are 33 × 36 = 1188 distinct titles;
	/// GenerateName returns only while an unused one remains.
	/// </summary>
	string[] m_NamePart1 = new string[] { "Little", "Great", "Upper", "Much", "High", "Down" ,"Long", "Bishops", "Hedge", "Oak", "Slippery", "Trump", "Wanton", "Lumble", "Misty", "Peaty", "Comely",
		"Leafy", "Wooley", "Lesser", "Royal", "Sandy", "Odd", "Shallow", "Diddle", "Kings", "Shoddy", "Grump", "Sloe", "Iron", "Saffron", "Nimby", "Mild" }; 
	string[] m_NamePart2 = new string[] { "Bottom", "Hampton", "End", "Eating", "Wantage", "Cheating", "Upton", "Harpington", "Bury", "Watting", "Cove", "Handle", "Bucket",
		"Dottage", "Swelling", "Combe", "Frumpwich", "Dangling", "Knocking", "Twiddle", "Umbridge", "Tweaking", "Burrow", "Coddling", "Horne", "Green", "Waddling", "Gifford", "Bogshot",
		"Hamlet", "Fitchet", "Bullfitch", "Bumpstead", "Clubbin", "Bunmer", "Dreading" };
	string[] m_NamePart3 = new string[] { "on-the-End", "小心欢迎漫步者", "in-the-Wold", "小心驾驶", "历史市镇", "没什么好玩的事", "欢迎你", "你永远也不会离开!", "没有游客", "英国冠军", "别那么快死了" };

	/// <summary>
	/// These hold the most recently generated name, and CheckAlreadyExists compares against
	/// m_Title, so m_Title must be set before calling it.
	/// </summary>
	public string m_Title = string.Empty;
	public string m_SubTitle = string.Empty;

	public List<C_VillageName> m_VillageNames = new List<C_VillageName>();

	
#region Unity
	public static C_VillageNameGen m_Instance{ get; private set; }

	void Awake() {
		m_Instance = this;
	}
	
	void Start () {
	}
#endregion


#region Naming
	// add this.villageName to the list
	public void GenerateName( int regionID ) {
	
		bool alreadyExists = true;
		while( alreadyExists ) {
			m_Title = string.Empty;
			m_Title += m_NamePart1[ Random.Range(0, m_NamePart1.Length) ];
			m_Title += " ";
			m_Title += m_NamePart2[ Random.Range(0, m_NamePart2.Length) ];
			alreadyExists = CheckAlreadyExists();
		}
		
		// Subtitles are not checked for uniqueness, so villages may share one.
		m_SubTitle =  m_NamePart3[ Random.Range(0, m_NamePart3.Length) ];
		
		C_VillageName villageName = new C_VillageName();
		villageName.m_Title = m_Title;
		villageName.m_SubTitle = m_SubTitle;
		villageName.m_RegionID = regionID;
		
		m_VillageNames.Add( villageName );
	}
	
	public bool CheckAlreadyExists() {
		
		for( int i=0; i < m_VillageNames.Count; i++ ) {
			if( m_Title == m_VillageNames[i].m_Title ) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// A linear search that returns the index of the first name with this region ID, or -1 when
	/// none matches.
	/// </summary>
	public int FindByID( int id ) {
		for( int i=0; i < m_VillageNames.Count; i++ ) {
			if( m_VillageNames[i].m_RegionID == id ) {
				return i;
			}
		}
		return -1;
	}
#endregion
}
