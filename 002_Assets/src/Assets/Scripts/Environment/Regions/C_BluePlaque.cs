/*
 * Fills a plaque's three labels on Start with a random name, a random honour and a year span. The
 * birth year is 1850-2007, and death adds 14-109 years, since integer Random.Range excludes its
 * upper bound. For example, 1900 + 60 gives "1900 - 1960".
 */
using UnityEngine;

public class C_BluePlaque : MonoBehaviour {

    public SpriteText m_pTitle;
    public SpriteText m_pTitleDate;
    public SpriteText m_pTitleHonour;

    private string[] m_TitleA = new string[] { "Edwin Marlowe", "Percy Thimble", "Agnes Hollins", "Basil Wrenfield","Mabel Crook",
    "Rupert Gale", "Ivy Pennant", "Cyril Stoat", "Hester Quill" };

    private string[] m_TitleB = new string[] { "Poet Engineer", "世界上最好的爱人", "绒布囤积者", "纠错将军","12级战士", "Gunslinger",
    "茶检查员","Teleoptimist" };

    private int Date;
    private int Death;

	// Use this for initialization
	void Start () {
        SetText();
	}

    public void SetText()
    {
        var t = m_TitleA[Random.Range(0, m_TitleA.Length)];
        var d = m_TitleB[Random.Range(0, m_TitleB.Length)];

        Date = Random.Range(1850,2008);

        Death = Date + Random.Range(14,110);

        string years = Date + " - " + Death;

        m_pTitle.Text = t;
        m_pTitleDate.Text = years;
        m_pTitleHonour.Text = d;
    }
}
