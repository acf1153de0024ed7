/*
 * Dresses a poacher with a random hat and, usually, a tache mesh. On Detonate it replaces the bot
 * with a ragdoll posed like the model, while the hat and tache fall as short-lived physics props.
 * Detonate does its work only on the first call.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_PoacherGear : C_DropsAndDolls 
{
    public Mesh[] m_Hats;
    public Material[] m_HatMats;
    public GameObject m_HatAnchor;

    public Mesh[] m_Taches;
    public GameObject m_TacheAnchor;
    private bool m_hasDetonated;
    public GameObject m_RagDollPrefab;
    public GameObject m_pModel;

    //Exploding sound
    public List<AudioClip> m_DieSounds = new List<AudioClip>();

	// Use this for initialization
	void Start () 
	{
        SetRandomGear();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

    void SetRandomGear()
    {
        // Random.Range(0, 2) gives 0 or 1, so only the first two hats are used, and sharing the
        // index keeps each mesh paired with its material.
        int whichHat = Random.Range(0, 2);
        m_HatAnchor.GetComponent<MeshFilter>().mesh = m_Hats[whichHat];
        m_HatAnchor.GetComponent<MeshRenderer>().material = m_HatMats[whichHat];
        // Values 31 to 99 pass, so about 69 in 100 poachers get m_Taches[0].
        if (Random.Range(0, 100) > 30)
        {
            m_TacheAnchor.GetComponent<MeshFilter>().mesh = m_Taches[0];
        }
        else
        {
            m_TacheAnchor.GetComponent<MeshFilter>().mesh = null;
        }
            

    }

    /// <summary>
    /// Reparents the object under _dropsParent and gives it a rigidbody with a convex mesh collider
    /// built from its own mesh, as Unity needs for a moving rigidbody. It also adds KillMe with a
    /// TimeTilDeath of 10 to 15 s.
    /// </summary>
    public void DropWithCollider(GameObject gob)
    {
        gob.transform.parent = _dropsParent;
        gob.AddComponent<Rigidbody>();
        gob.AddComponent<MeshCollider>();
        gob.GetComponent<MeshCollider>().sharedMesh = gob.GetComponent<MeshFilter>().sharedMesh;
        gob.GetComponent<MeshCollider>().convex = true;
        gob.AddComponent<KillMe>();
        gob.GetComponent<KillMe>().TimeTilDeath = 10.0f + Random.Range(0.0f, 5.0f);
    }

    void DetatchGear()
    {
        DropWithCollider(m_HatAnchor);
        DropWithCollider(m_TacheAnchor);
    }

    public void Detonate()
    {
        if (!m_hasDetonated)
        {
            Debug.Log("人偶大炮引爆");

            m_hasDetonated = true;
            // Unity defers Destroy to the end of the frame, so the rest of this method can still
            // read this transform.
            Destroy(gameObject);
            DetatchGear();

            if (m_DieSounds.Count >= 1)
            {
                AudioClip randomSound = m_DieSounds[Random.Range(0, m_DieSounds.Count)];
                C_AudioLayerManager.PlayClipAtPoint("机器人嗓音", randomSound, transform.position);

            }

            if (m_RagDollPrefab != null)
            {
                GameObject go = Instantiate(m_RagDollPrefab, transform.position, transform.rotation) as GameObject;
                go.name = "RaggyDoll";
                go.transform.parent = _ragdollParent;
                // Puts the ragdoll in the model's current pose.
                CopyTransformsRecurse(m_pModel.transform, go.transform);

                Vector3 direction = GetComponent<C_BotAICore>().m_DesiredMovementDirection;
                direction.y = 0.0f;
            }
               

        }
    }


    /// <summary>
    /// Copies world position and rotation, then recurses into children matched by name; a dst child
    /// with no same-named src child keeps its pose. Dictionary.Add throws if two src children share
    /// a name.
    /// </summary>
    void CopyTransformsRecurse(Transform src, Transform dst)
    {

        dst.position = src.position;
        dst.rotation = src.rotation;

        // Recursively copy the transform of each child in src to the corresponding
        // child in dst.
        Dictionary<string, Transform> src_children = new Dictionary<string, Transform>();
        foreach (Transform child in src)
        {
            src_children.Add(child.name, child);
        }

        foreach (Transform dst_child in dst)
        {
            Transform src_child;
            if (src_children.TryGetValue(dst_child.name, out src_child))
            {
                CopyTransformsRecurse(src_child, dst_child);
            }
        }

    }
}
