/*
 * Randomises a hunter's visible gear at start and later handles its death. Detonate drops the gear
 * as physics debris, plays a death sound and spawns a ragdoll that copies the model's pose.
 * CrackGun and UnCrackGun pass the request on to a C_GunCracker found under the gun anchor. If
 * none is found yet, they set a flag, and Update retries the matching call every frame until it
 * succeeds.
 */
using System.Collections.Generic;
using UnityEngine;
		public class C_HunterGear : C_DropsAndDolls {
	public Mesh[] m_Hats;
	public Material[] m_HatMats;
	public GameObject m_HatAnchor;
	
	public Mesh[] m_Bags;
	public Material[] m_BagMats;
	public GameObject m_BagAnchor;
	
	public Material[] m_CoatMats;
	public GameObject m_Coat;
	
	public Material[] m_TacheMats;
	public Mesh[] m_Taches;
	public GameObject m_TacheAnchor;
	
	public Material[] m_VisorMats;
	public GameObject m_VisorAnchor;
	
	public Mesh[] m_Pipes;
	public Material[] m_PipeMats;
	public GameObject m_PipeAnchor;
	
	public int m_HasWhichPipe = 0;
	
	public GameObject m_GunAnchor;
	public C_GunCracker m_pC_GunCracker = null;
	
				private bool m_hasDetonated;
	public GameObject m_RagDollPrefab;
	public GameObject m_HunterModel;
	
	/// <summary>
	/// 1 means a crack is pending, 2 means an uncrack is pending, and 0 means none.
	/// </summary>
	public int m_WantsToCrackGun;
	
	public List<AudioClip> m_DieSounds		= new List<AudioClip>();
	
	private void Start() {
		m_WantsToCrackGun = 0;
		SetRandomGear();
	}
	
	private void Update() {
		if(m_WantsToCrackGun == 1) { 
			CrackGun();
		}
		if(m_WantsToCrackGun == 2) { 
			UnCrackGun();
		}
	}
	
	private void SetRandomGear() {
		m_Coat.renderer.material = m_CoatMats[Random.Range(0, m_CoatMats.Length)];

		// Integer Random.Range excludes its maximum, so hat 0 takes material 0 or 1 and hat 1
		// takes material 2 or 3; m_HatMats needs at least four entries.
		int pWhichHat = Random.Range(0, 2);
		m_HatAnchor.GetComponent<MeshFilter>().mesh = m_Hats[pWhichHat];
		if(pWhichHat == 0) {
			m_HatAnchor.GetComponent<MeshRenderer>().material = m_HatMats[Random.Range(0, 2)];
		} else if(pWhichHat == 1) {
			m_HatAnchor.GetComponent<MeshRenderer>().material = m_HatMats[Random.Range(2, 4)];
		}
		
		int pWhichBag = Random.Range(0, 2);
		m_BagAnchor.GetComponent<MeshFilter>().mesh = m_Bags[pWhichBag];
		if(pWhichBag == 0) {
			m_BagAnchor.GetComponent<MeshRenderer>().material = m_BagMats[0];
		} else if(pWhichBag == 1) {
			m_BagAnchor.GetComponent<MeshRenderer>().material = m_BagMats[1];
		}
		
		// A roll of 31 to 99 adds a moustache, 69 times in 100.
		if(Random.Range(0,100) > 30) {
			int pWhichTache = Random.Range(0, 2);
			m_TacheAnchor.GetComponent<MeshFilter>().mesh = m_Taches[pWhichTache];
			m_TacheAnchor.GetComponent<MeshRenderer>().material = m_TacheMats[Random.Range(0, m_TacheMats.Length)];
		}
		
		// Only a roll of 0 (1 in 100) leaves the hunter without a pipe; that case clears the mesh
		// and stops the pipe's emitter and particles.
		if(Random.Range(0,100) > 0) {
			int pWhichPipe = Random.Range(0, 2);
			m_PipeAnchor.GetComponent<MeshFilter>().mesh = m_Pipes[pWhichPipe];
			m_PipeAnchor.GetComponent<MeshRenderer>().material = m_PipeMats[pWhichPipe];
			m_HasWhichPipe = pWhichPipe;
		} else {
			m_HasWhichPipe = -1;
			m_PipeAnchor.GetComponent<MeshFilter>().mesh = null;
			if(m_PipeAnchor.GetComponent<pipeEmitter>() != null) {
				m_PipeAnchor.GetComponent<pipeEmitter>().enabled = false;
				m_PipeAnchor.particleSystem.Stop();
			}
		}
		
		m_VisorAnchor.GetComponent<MeshRenderer>().material = m_VisorMats[Random.Range(0, m_VisorMats.Length)];
	}
	
	private void DetatchGear() {
		DropWithCollider(m_HatAnchor);
		DropWithCollider(m_BagAnchor);
		// The pipe is dropped only if it has a mesh, which the no-pipe case clears.
		if(m_PipeAnchor.GetComponent<MeshFilter>().mesh != null) {
			DropWithCollider(m_PipeAnchor);
		}
		DropWithCollider(m_TacheAnchor);
	}
	
	public void DropWithCollider(GameObject gob) {
		// The piece is moved under the drops parent, so it survives the hunter's own destruction.
		gob.transform.parent = _dropsParent;
		gob.AddComponent<Rigidbody>();
		gob.AddComponent<MeshCollider>();
		gob.GetComponent<MeshCollider>().sharedMesh = gob.GetComponent<MeshFilter>().sharedMesh;
		// Unity needs a convex mesh collider on a non-kinematic rigidbody; KillMe removes the
		// piece after 10 to 15 seconds.
		gob.GetComponent<MeshCollider>().convex = true;
		gob.AddComponent<KillMe>();
		gob.GetComponent<KillMe>().TimeTilDeath = 10 + Random.Range(0f, 5f);
	}
	
	public void Detonate () {
		if(!m_hasDetonated) {
			print("人偶大炮引爆");
			m_hasDetonated = true;
			// Destroy is deferred to the end of the frame, so the steps below still run on this
			// object.
			Destroy(gameObject);
			DetatchGear();
			if(m_DieSounds.Count > 0) {
				AudioClip pBarkSound	= m_DieSounds[UnityEngine.Random.Range(0, m_DieSounds.Count)];
				C_AudioLayerManager.PlayClipAtPoint("机器人嗓音", pBarkSound, transform.position);
			}
			if(m_RagDollPrefab != null) {
				var pRagDoll = Instantiate(m_RagDollPrefab, transform.position, transform.rotation) as GameObject;
				pRagDoll.name = "RaggyDoll";
				pRagDoll.transform.parent = _ragdollParent;
				Transform pSkin = pRagDoll.transform.Find("hunterClothGeo");
				pSkin.renderer.material = m_Coat.renderer.material;
				// The ragdoll takes the live model's pose, and then a horizontal push of 1000
				// times the bot's movement direction is applied to its root.
				CopyTransformsRecurse(m_HunterModel.transform, pRagDoll.transform);
				Vector3 pAppliedForce = GetComponent<C_BotAICore>().m_DesiredMovementDirection;
				pAppliedForce.y = 0;
				Transform pRootNode =pRagDoll.transform.Find("hunterRoot");
				pRootNode.rigidbody.AddForce(pAppliedForce*1000);
				
			}
		}
	}
	
	private void CopyTransformsRecurse(Transform src, Transform dst) {
		dst.position = src.position;
		dst.rotation = src.rotation;
		
		// Source children are matched to ragdoll children by name, and unmatched ones are skipped.
		// Dictionary.Add throws if two source children share a name.
		Dictionary<string, Transform> dstChilds = new Dictionary<string, Transform>();
		foreach (Transform child in src)
			dstChilds.Add(child.name, child);
		
		foreach (Transform dstChild in dst) {
			Transform srcChild;
			if (dstChilds.TryGetValue(dstChild.name, out srcChild)) {
				CopyTransformsRecurse(srcChild, dstChild);
			}
		}
	}
	
	public void CrackGun() {
		// The cracker is looked up once. If it is still missing, the flag stays at 1 and Update
		// calls this method again next frame.
		if(m_pC_GunCracker == null) {
			m_pC_GunCracker = m_GunAnchor.transform.GetComponentInChildren<C_GunCracker>();
			m_WantsToCrackGun = 1;
		}
		if(m_pC_GunCracker != null) {
			m_pC_GunCracker.CrackGun();
			m_WantsToCrackGun = 0;
		}
	}
	
	public void UnCrackGun() {
		// Same lazy lookup as CrackGun, with flag 2 so that Update retries the uncrack.
		if(m_pC_GunCracker == null) {
			m_pC_GunCracker = m_GunAnchor.transform.GetComponentInChildren<C_GunCracker>();
			m_WantsToCrackGun = 2;
		}
		if(m_pC_GunCracker != null) {
			m_pC_GunCracker.UnCrackGun();
			m_WantsToCrackGun = 0;
		}
	}
}
