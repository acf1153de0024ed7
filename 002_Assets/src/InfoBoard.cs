/*
 * Fills two sprite text labels with a randomly assembled place name and description when the
 * component starts. The name is one pick from each of two word lists, and the description is one
 * pick from each of three phrase lists.
 */
using UnityEngine;

public class C_InfoBoard : MonoBehaviour
{
	public SpriteText m_pTitle;
	public SpriteText m_pInfo;
	
	//params for combos
	private string[] m_TitleA = {"The","King's","West","North","South","East","Idiot's","Queen's","Juggler's","Knight's","Cold","Fool's","Ruined","旧","新"};
	private string[] m_TitleB = {"Porridgery","Lavatorium","Fidgethouse","House","Ward","Barn","Woderry","Smudgehut","Scratchery","Hutchings","Fumium","Baths","Fossery","Ponderium","Library","Buttery","Gossit"};
	private string[] m_InfoA = {"伫立于这些地基上的建筑","国王下令这间房间应该","女王埃尔斯珀斯三世曾说这些房间","In 1204AD these rooms were","In 1209AD this site was","1023AD时，'法定毕安德'住在这，后来声称这地方","昂布里吉夏尔的公爵和公爵夫人在这里住了10年，后来承认这地方","每年不低于17位法国人被拘留，主要是确保这些营房","曾经弗雷克王子的灵魂经常出没这些房间.他弟弟乌戈纳斯确保"};
	private string[] m_InfoB = {"足够空间","完美的休息处"," 'too pokey' for","不错的住所","足够宽敞","满满当当都是","塞得满满都是","完全毁坏，凶手是"," 'raised stone by stone' by","从上到下画满，","从头开始重建，发起人是","被夷为平地，始作俑者是","配有舒适的躺椅，上面覆盖的皮剥自","用于主持宴会，为了","装满了床，适合","一天清理三次，由","不经常光顾的","要想舒服，就得装满","分与","可用到","很少缺失","常住地，住着"};
	private string[] m_InfoC = {"极度兴奋的农民.","獾.","猎狗.","维塞克斯公爵.","女帮厨","王子的宠物.","第3艾塞克斯医院牧师的人","本地农民.","国王的马","附近村庄的人.","教士.","郡县的每一只山羊.","西班牙人军团"," 12 strong footmen.","少数结实的女人.","各种各样的工匠.","表演猩猩.","国会议员."};
	
	
	/// <summary>
	/// Unity calls this once before the first frame, so each board gets its random text when it
	/// spawns; SetText is public and can be called again to pick new text.
	/// </summary>
	void Start ()
	{
		SetText();
	}
	
	
	public void SetText()
	{
		
		string objname="";
		
		// The integer form of Random.Range excludes its upper bound, so with 15 entries the index
		// runs from 0 to 14 and every entry can be picked.
		objname+=m_TitleA[UnityEngine.Random.Range(0,m_TitleA.Length)];
		objname+=" " + m_TitleB[UnityEngine.Random.Range(0,m_TitleB.Length)];
		
		string desc="";
		
		// The three fragments are joined with no separator, so any spacing between them has to be
		// inside the fragment strings themselves.
		desc+=m_InfoA[UnityEngine.Random.Range(0,m_InfoA.Length)];
		desc+=m_InfoB[UnityEngine.Random.Range(0,m_InfoB.Length)];
		desc+=m_InfoC[UnityEngine.Random.Range(0,m_InfoC.Length)];
		
		m_pTitle.Text = objname;
		m_pInfo.Text = desc;
	}
	
}
