/*
 * Builds a random place name when the object starts, by joining one entry from each of two word
 * lists with a space. The same text goes to both sprite labels so the two faces of the sign match.
 */
using UnityEngine;

public class C_FingerPost : MonoBehaviour
{
    public SpriteText m_pTitle;
    public SpriteText m_pTitle2;

    private string[] m_TitleA = new string[] { "Bort's", "Murdringham","Cragmoor","Scorfe","Durbly","Crangham",
        "Dongerton","Ludgeston","Sandalbry","Ponefrome","Doydby","Boydnom","Brambwick","Dudby","Kenilwot","Woodmuck",
    "Ravenpit","Guildnup","Farnwoke","Framgay","Tamstout","Eccleworm","Altbab","Ticknot","Taunberry","Stogley",
        "Wattlepot","Rowkwick","Longpork" , "Wrenfield" , "Thimble", "Hollins", "Marlowe"};

    private string[] m_TitleB = new string[] {"Castle", "Keep", "Montfort", "House", "Rock", "Hill",
        "Estate", "Tower", "Watch", "Look", "Palace" , "Hall", "Mount", "Gaol", "Bluff", "Abbey" };

    // Use this for initialization
    void Start()
    {
        SetText();
    }

    public void SetText()
    {
        // Integer Random.Range excludes its upper bound, so passing Length picks any index from 0
        // to Length-1.
        var v = m_TitleA[Random.Range(0, m_TitleA.Length )] + " " + m_TitleB[Random.Range(0, m_TitleB.Length )];

        m_pTitle.Text = v;
        m_pTitle2.Text = v;
    }
}
