/*
 * Plays the rider's death. Enter barks, sets the animator's WhichIdle to 10 and starts a timeout,
 * and each Act holds the bot in place while reading the animator's ThrowPoint value. When that
 * value first passes 0.01, the rider and horse are replaced by ragdoll prefabs posed to match the
 * live model and pushed backward, the hat gets physics, and the whole bot GameObject is destroyed.
 * m_IsActive is set false in Start and read by WantsToBeActive.
 */
using UnityEngine;
using System.Collections.Generic;

public class AI_RiderDeath : C_BasePriorityStateMachineState<C_BotAICore>
{
    public Animator m_pAnimator = null;

    //These variables will be accessed and set by the parent handler depending on what the current state is and how
    //badly this state needs to fight to take control
    public bool m_WasRiderShot = false;
    public float m_DeathTimeOut = 0.0f;
    public bool m_IsActive = false;
    public bool m_hasDetonated = false;

    public GameObject m_HorseRagDollPrefab = null;
    public GameObject m_pHorseModel = null;

    public GameObject m_HunterRagDollPrefab = null;
    public GameObject m_pHunterModel = null;
    public SkinnedMeshRenderer m_pHunterSKin = null;

    public GameObject m_pHat = null;
    public GameObject m_pVisor = null;

    public bool m_HasThrownRider = false;
    public bool m_HasKilledHorse = false;

    private C_BotAICore _bot = null;

    //sounds
    public List<AudioClip> m_EntryBarks = new List<AudioClip>();
    public float BarkVolume = 8.0f;

    // Use this for initialization
    void Start()
    {
        _bot = GetComponent<C_BotAICore>();
        m_IsActive = false;
        m_hasDetonated = false;
        m_WasRiderShot = false;
        m_HasThrownRider = false;
        m_HasKilledHorse = false;
    }

    /*======== STATEMACHINESTATE OVERRIDDEN FUNCTIONS ========*/
    public override string StateName { get { return "Dying"; } }
    public override int Priority { get { return 1000; } }//will never be undone but to be fair might as well be highest

    public void Detonate()
    {
    }

    /// <summary>
    /// Turns gob into a loose physics prop: it gets a Rigidbody, a convex MeshCollider built from
    /// its MeshFilter mesh, and a KillMe timer of 10 to 15 seconds. gob must have a MeshFilter.
    /// </summary>
    public void DropWithCollider(GameObject gob)
    {
        gob.AddComponent<Rigidbody>();
        gob.AddComponent<MeshCollider>();
        gob.GetComponent<MeshCollider>().sharedMesh = gob.GetComponent<MeshFilter>().sharedMesh;
        gob.GetComponent<MeshCollider>().convex = true;
        gob.AddComponent<KillMe>();
        gob.GetComponent<KillMe>().TimeTilDeath = 10f + Random.Range(0f, 5f);
    }

    private void DropRider()
    {
        DropWithCollider(m_pHat);

         m_HasThrownRider = true;

         // The live rider's skin, hat and visor are hidden so that only the ragdoll remains
         // visible.
         m_pHunterSKin.enabled = false;
         m_pHat.SetActive(false);
         m_pVisor.SetActive(false);

        if (m_HunterRagDollPrefab != null)
        {
            GameObject newRagdoll = Instantiate(m_HunterRagDollPrefab, transform.position, transform.rotation) as GameObject;
            newRagdoll.name = "RaggyDoll";
            // Copying the live bone transforms makes the ragdoll start in the pose the animation
            // had reached.
            CopyTransformsRecurse(m_pHunterModel.transform, newRagdoll.transform);

            Vector3 throwVector = -transform.forward;
            throwVector.y = 0.1f;
            // The push is the reversed forward vector with y forced to 0.1, scaled by 1000; the
            // prefab must contain this child path with a Rigidbody on it.
            newRagdoll.transform.Find("hunterRoot/horsePelvis/riderPelvis").rigidbody.AddForce(throwVector * 1000);
        }
    }

    private void DropHorse()
    {
         m_HasKilledHorse = true;

        if (m_HorseRagDollPrefab != null)
        {
            GameObject newRagdoll = Instantiate(m_HorseRagDollPrefab, transform.position, transform.rotation) as GameObject;
            newRagdoll.name = "RaggyDollhORSE";
            CopyTransformsRecurse(m_pHunterModel.transform, newRagdoll.transform);

            Vector3 throwVector = -transform.forward;
            throwVector.y = 0.1f;
            // Same backward push as for the rider, applied at the horse pelvis.
            newRagdoll.transform.Find("hunterRoot/horsePelvis").rigidbody.AddForce(throwVector * 1000);
        }
    }

    /// <summary>
    /// Copies world position and rotation from src to dst, then pairs children by name: src's
    /// children go into a map, and each dst child with a matching name recurses with the src child
    /// as its source. Unmatched children keep their instantiated pose, and two src children with
    /// the same name make Dictionary.Add throw.
    /// </summary>
    private void CopyTransformsRecurse(Transform src, Transform dst)
    {
        dst.position = src.position;
        dst.rotation = src.rotation;

        Dictionary<string, Transform> dstChild = new Dictionary<string, Transform>();
        foreach (Transform child in src)
        {
            dstChild.Add(child.name, child);
        }

        foreach (Transform src_child in dst)
        {
            Transform dst_child = null;
            if (dstChild.TryGetValue(src_child.name, out dst_child))
            {
                CopyTransformsRecurse(dst_child, src_child);
            }
        }
    }



    // Update is called once per frame
    void Update()
    {
    }

    public override bool WantsToBeActive { get { return m_IsActive; } }

    public override void Enter(C_BotAICore target, string fromWhichState)
    {
        base.Enter(target, fromWhichState);
        target.CopyViewAndMotion(m_ViewAndMotion);
        target.m_AllowStrafing = false;//HUNTERS CANNOT STRAFE

        _bot.BarkFrom(m_EntryBarks, BarkVolume, true);
        m_pAnimator.SetInteger("WhichIdle", 10);
        // Records a deadline 10 seconds after entry.
        m_DeathTimeOut = Time.time + 10f;
    }

    public override void Exit(C_BotAICore target, string toWhichState)
    {
        target.m_TurnSpeed = 4;
         m_pAnimator.SetInteger("WhichIdle", 0);

        base.Exit(target, toWhichState);
    }

    public override void Act(C_BotAICore target)
    {
        base.Act(target);

        // The first frame ThrowPoint exceeds 0.01 spawns both ragdolls and destroys the bot;
        // m_HasThrownRider stops any later frame before destruction from spawning a second set.
        float throwpoint = m_pAnimator.GetFloat("ThrowPoint");
        if (throwpoint > 0.01f && !m_HasThrownRider)
        {
            DropRider();
            DropHorse();

            Destroy(gameObject);

        }


        // A straight-down movement direction gives no horizontal motion.
        _bot.m_DesiredMovementDirection = new Vector3(0.0f, -1.0f, 0.0f);
    }




}
