/*
 * Dog appearance and death handling. Start picks a random coat material. DropWithCollider turns a
 * piece into a physics object under the shared drops root that destroys itself after 10 to 15
 * seconds. Detonate runs once: it destroys the dog, plays a random death sound and spawns a
 * ragdoll with the same coat. The ragdoll is posed like the live model and pushed along the bot's
 * horizontal movement direction.
 */
using UnityEngine;
using System.Collections.Generic;

public class C_DogGear : C_DropsAndDolls {

    public Material[] m_CoatMats;
    public GameObject m_Coat;
    private bool m_hasDetonated = false;

    public GameObject m_RagDollPrefab;
    public GameObject m_HunterModel;
    public List<AudioClip> m_DieSounds = new List<AudioClip>();
    // Use this for initialization
    void Start() {
        SetRandomGear();
    }

    // Update is called once per frame
    void Update() {
    }
    private void SetRandomGear() {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // be picked; an empty array throws.
        m_Coat.renderer.material = m_CoatMats[Random.Range(0, m_CoatMats.Length)];
    }
    public void DropWithCollider(GameObject gob) {
        gob.transform.parent = _dropsParent;
        gob.AddComponent<Rigidbody>();
        gob.AddComponent<MeshCollider>();
        gob.GetComponent<MeshCollider>().sharedMesh = gob.GetComponent<MeshFilter>().sharedMesh;
        gob.GetComponent<MeshCollider>().convex = true;
        gob.AddComponent<KillMe>();
        // 10 seconds plus up to 5 more, so the piece lasts 10 to 15 seconds.
        gob.GetComponent<KillMe>().TimeTilDeath = 10.0f + Random.Range(0f, 5f);
    }
    public void Detonate() {
        if (!m_hasDetonated) {
            m_hasDetonated = true;
            // Unity defers Destroy until the end of the frame, so the lines below can still read
            // this object's transform and components.
            Destroy(gameObject);
            if (m_DieSounds.Count > 0) {
                AudioClip clip = m_DieSounds[Random.Range(0, m_DieSounds.Count)];
                C_AudioLayerManager.PlayClipAtPoint("机器人嗓音", clip, transform.position);
            }
            if (m_RagDollPrefab != null) {
                GameObject ragdoll = Instantiate(m_RagDollPrefab, this.transform.position, this.transform.rotation) as GameObject;
                ragdoll.name = "RaggyDoll";
                ragdoll.transform.parent = _ragdollParent;
                Transform dog = ragdoll.transform.Find("dog");
                dog.renderer.material = m_Coat.renderer.material;
                // Copies the live model's pose onto the ragdoll so it starts from the dog's
                // current posture.
                CopyTransformsRecurse(m_HunterModel.transform, ragdoll.transform);
                Vector3 force = GetComponent<C_BotAICore>().m_DesiredMovementDirection;
                force.y = 0; //Don't pop into air
                // The horizontal movement direction is scaled by 1000 to throw the skeleton root.
                ragdoll.transform.Find("dogSkeleton").rigidbody.AddForce(force * 1000);
            }
        }
    }

    /// <summary>
    /// Copies world position and rotation node by node. Source children are keyed by name, and each
    /// destination child with a matching name recurses; unmatched destination children keep their
    /// pose. Duplicate sibling names in the source make Dictionary.Add throw.
    /// </summary>
    private void CopyTransformsRecurse(Transform src, Transform dst) {
        dst.position = src.position;
        dst.rotation = src.rotation;

        // Children are matched by name, order is irrelevant
        System.Collections.Generic.Dictionary<string, Transform> dstChilds = new System.Collections.Generic.Dictionary<string, Transform>();
        foreach (Transform t in src) {
            dstChilds.Add(t.name, t);
        }
        foreach (Transform child in dst) {
            Transform curSrc;
            if (dstChilds.TryGetValue(child.name, out curSrc)) {
                CopyTransformsRecurse(curSrc, child);
            }
        }
    }

}
