/*
 * Opens the shared text reader with this object's type and asset index when used. Letters and
 * books with no preset index pick one at random in Start, from 0 to 23, since integer Random.Range
 * excludes 24.
 */
using UnityEngine;

public class C_Readable : C_UsableItem {
	//0 = letter
	//1 = book
	//2 = note
	//3 = tip
	//4 = plaque
	public int m_TextType 		= 0;
	public int m_WhichTextAsset = -1;
	
	void Start(){
		if(m_WhichTextAsset > -1)
		{
			return;
		}
		if(m_TextType == 0)
		{
			m_WhichTextAsset = Random.Range(0, 24);
		}
		else if(m_TextType == 1)
		{
			m_WhichTextAsset = Random.Range(0, 24);
		}
	}
	public override bool Use(Ray ignored, GameObject user){
		C_MenuTextReader.m_Instance.ActivateMenu(m_TextType, m_WhichTextAsset);
		
		return true;
	}
		
}
