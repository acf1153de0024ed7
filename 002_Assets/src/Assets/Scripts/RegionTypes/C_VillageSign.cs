/*
 * On start, fills the child Title and Subtitle SpriteText labels from the village name whose ID
 * matches the parent C_RegionBase's m_RegionID. With no match (-1), the text is left unchanged.
 */
using UnityEngine;

public class C_VillageSign : MonoBehaviour
{
    //proceduralise the text..
    private void Start()
    {
        SetText();
    }

    public void SetText()
    {
        int tempid = transform.parent.GetComponent<C_RegionBase>().m_Data.m_RegionID;
        int sid = C_VillageNameGen.m_Instance.FindByID(tempid);
        if (sid == -1)
        { return;}
        string v1 = C_VillageNameGen.m_Instance.m_VillageNames[sid].m_Title;
        string v2 = C_VillageNameGen.m_Instance.m_VillageNames[sid].m_SubTitle;
        transform.Find("Title").GetComponent<SpriteText>().Text = v1;
        transform.Find("Subtitle").GetComponent<SpriteText>().Text = v2;
    }
}
