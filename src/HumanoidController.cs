/*
 * Drives a human enemy through Animator bools while a NavMeshAgent carries it. Walk, Run and Crawl
 * each clear the other locomotion bools, set their own, and recompute agent speed. Each frame,
 * Update pauses the agent while attacking, hurting or dead, and resumes travel once the animator
 * reports the attack or hurt state exited. Facing is turned toward the agent's desired velocity in
 * OnAnimatorMoving, which is subscribed to the model's RootMotionProxy in ReloadModel. Every
 * Animator call goes through model.animator, so a model must be loaded before Update runs; Awake
 * does this when loadAutomatically is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Human enemy. Driven like the dog, with crawl and plank besides walk and run, a choice of
/// animation style per action, and a ragdoll for the force deaths.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class HumanoidController : GenericController, IAttackStateListener
{
    [System.Serializable]
    public class Properties
    {
        public float walkSpeed;
        public float runSpeed;
        public float crawlSpeed;

        /// <summary>
        /// These multipliers scale agent speed and are also pushed to the animator every frame in
        /// Update.
        /// </summary>
        public float walkSpeedMultiplier;
        public float runSpeedMultiplier;
        public float attackSpeedMultiplier;

        // Number of motions in each blend tree; the style parameter steps through 0 .. count - 1.
        public int attackStyleCount = 1;
        public int walkStyleCount = 1;
        public int hurtStyleCount = 1;
        public int runStyleCount = 1;
        public int crawlStyleCount = 1;
    }

    [System.Serializable]
    public class Model
    {
        public DissolveController dissolvecontroller;
        public DissolveSmokeEffect dissolveSmokeEffect;
        public ShadowPositionToGround shadow;
        public GameObject modelPrefab;
        /// <summary>
        /// SetCollidersIgnoreRaycast puts every collider on ignoreRaycastLayer when the enemy dies
        /// and back on defaultLayer when it is Reset.
        /// </summary>
        public SingleUnityLayer ignoreRaycastLayer;
        public SingleUnityLayer defaultLayer;
        public bool loadAutomatically;

        /// <summary>
        /// Reload refills the fields below from each new instance, so values set here in the
        /// inspector are overwritten.
        /// </summary>
        [Header("Debug View")]
        public Animator animator;
        public Transform instance;
        public RootMotionProxy rootMotionProxy;
        public List<Collider> colliders;
        public List<Rigidbody> ragdoll;
        public LODGroup lodGroup;

        public void Reload(GameObject prefab, GameObjectFactory factory, Transform parent = null)
        {
            // Stores the prefab so that a later Reload(factory, parent) builds the same model
            // again.
            this.modelPrefab = prefab;
            Reload(factory, parent);
        }

        /// <summary>
        /// Hands any current instance back to the factory and re-reads every reference from the new
        /// one. The prefab must contain a DissolveSmokeEffect and a ShadowPositionToGround; its
        /// bone rigidbodies make the ragdoll.
        /// </summary>
        public void Reload(GameObjectFactory factory, Transform parent = null)
        {
            if (instance != null)
            {
                // The old model is detached from this enemy before it goes back to the factory.
                instance.parent = null;
                factory.DecommissionModel(instance.gameObject);
            }

            instance = factory.ProduceModel(modelPrefab).transform;
            instance.parent = parent;
            // A zero local pose puts the model exactly on the parent, which is the controller's
            // own transform when called from ReloadModel.
            instance.localPosition = Vector3.zero;
            instance.localRotation = Quaternion.identity;
            animator = instance.GetComponentInChildren<Animator>();
            rootMotionProxy = instance.GetComponentInChildren<RootMotionProxy>();
            dissolvecontroller = instance.GetComponentInChildren<DissolveController>();
            dissolveSmokeEffect = instance.GetComponentInChildren<DissolveSmokeEffect>();
            lodGroup = instance.GetComponentInChildren<LODGroup>();
            dissolveSmokeEffect.lodgroup = lodGroup;

            if (dissolveSmokeEffect.lodgroup != null)
            {
                // Takes the first renderer of LOD 0; the cast throws if that renderer is not a
                // SkinnedMeshRenderer.
                dissolveSmokeEffect.skinmesh = (SkinnedMeshRenderer)dissolveSmokeEffect.lodgroup.GetLODs()[0].renderers[0];
            }
            else
                dissolveSmokeEffect.skinmesh = instance.GetComponentInChildren<SkinnedMeshRenderer>();
            shadow = instance.GetComponentInChildren<ShadowPositionToGround>();
            // The shadow follows the parent's ground position, not the model's.
            shadow.SetTargetGroundPosToTrack(parent);
            // These lists cover the bone colliders and bodies as well, and drive layer switching
            // and the ragdoll.
            this.colliders = new List<Collider>(instance.GetComponentsInChildren<Collider>());
            this.ragdoll = new List<Rigidbody>(instance.GetComponentsInChildren<Rigidbody>());
        }
    }

    public GameObjectFactory factory;
    [SerializeField]
    private Model model;
    [SerializeField]
    private Properties properties;

    [Header("Debug View")]
    [SerializeField]
    private NavMeshAgent agent;
    /// <summary>
    /// isMoving says whether the agent may travel this frame. isMovingPreviously remembers that
    /// travel was under way when an attack, hurt or death paused it, so Update can resume it later.
    /// </summary>
    private bool isMoving;
    private bool isMovingPreviously;
    /// <summary>
    /// Style indices, each within 0 .. count - 1, are sent to the animator every frame.
    /// </summary>
    private int attackStyle, walkStyle, hurtStyle, runStyle, crawlStyle;

    private Animator Animator { get { return model.animator; } }

    #region MONOBEHAVIOUR

    /// <summary>
    /// Unsubscribe from the old proxy before it is replaced. Reset then readies the new animator,
    /// ragdoll and agent.
    /// </summary>
    public override void ReloadModel(GameObject prefab)
    {
        // On the first load there is no instance yet, so there is no old proxy to unsubscribe
        // from.
        if (model.instance != null)
            model.rootMotionProxy.OnAnimatorMoving -= OnAnimatorMoving;
        model.Reload(prefab, factory, transform);
        model.rootMotionProxy.OnAnimatorMoving += OnAnimatorMoving;
        // Reset needs the new animator, ragdoll and colliders, so it runs only after the reload.
        Reset();
    }

    private void Awake()
    {
        // The agent is fetched before ReloadModel because Reset touches it.
        agent = GetComponent<NavMeshAgent>();
        if (model.loadAutomatically)
            ReloadModel(model.modelPrefab);
    }

    private void OnEnable()
    {
        // Re-enabling lets the reach-destination event fire again.
        hasFiredReachDestinationEvent = false;
    }

    #endregion

    private void ResetBools()
    {
        // IsAttacking, IsHurting and IsDead are left alone; only the locomotion bools are
        // exclusive.
        Animator.SetBool("IsIdling", false);
        Animator.SetBool("IsWalking", false);
        Animator.SetBool("IsRunning", false);
        Animator.SetBool("IsCrawling", false);
        Animator.SetBool("IsPlanking", false);
    }

    /// <summary>
    /// Speed changes only while walking, running or crawling. Crawling uses the walk multiplier:
    /// crawlSpeed 0.5 with multiplier 2 gives 1.
    /// </summary>
    private void ComputeAndSetAgentSpeed()
    {
        // Because Walk, Run and Crawl clear the other bools first, at most one branch applies.
        // When idling or planking, none applies and the agent keeps its last speed.
        if (Animator.GetBool("IsWalking"))
            agent.speed = properties.walkSpeed * properties.walkSpeedMultiplier;
        if (Animator.GetBool("IsRunning"))
            agent.speed = properties.runSpeed * properties.runSpeedMultiplier;
        if (Animator.GetBool("IsCrawling"))
            agent.speed = properties.crawlSpeed * properties.walkSpeedMultiplier;
    }

    public override void SetWalkSpeed(float multiplier)
    {
        // A new walk multiplier also rescales the speed while crawling.
        properties.walkSpeedMultiplier = multiplier;
        ComputeAndSetAgentSpeed();
    }

    public override void SetRunSpeed(float multiplier)
    {
        properties.runSpeedMultiplier = multiplier;
        ComputeAndSetAgentSpeed();
    }

    public override void SetAttackSpeed(float multiplier)
    {
        // Agent speed is unchanged here; the value reaches the animator only through Update.
        properties.attackSpeedMultiplier = multiplier;
    }

    // Each style wraps after the last, e.g. with 3 styles: 1, 2, 0, 1.
    public void NextAttackStyle() { attackStyle = (attackStyle + 1) % properties.attackStyleCount; }
    public void NextWalkStyle() { walkStyle = (walkStyle + 1) % properties.walkStyleCount; }
    public void NextHurtStyle() { hurtStyle = (hurtStyle + 1) % properties.hurtStyleCount; }
    public void NextRunStyle() { runStyle = (runStyle + 1) % properties.runStyleCount; }
    public void NextCrawlStyle() { crawlStyle = (crawlStyle + 1) % properties.crawlStyleCount; }

    public override void SetDestination(Vector3 target)
    {
        // While the agent is disabled the request is dropped and the old destination stays.
        if (!agent.enabled)
            return;

        Vector3 currentDestination = agent.destination;
        // Compares the target component by component, so calling this every frame with the same
        // point neither re-paths nor re-arms the reach event.
        bool samePosition = Mathf.Approximately(target.x, currentDestination.x) && Mathf.Approximately(target.y, currentDestination.y) && Mathf.Approximately(target.z, currentDestination.z);
        if (samePosition)
            return;
        agent.SetDestination(target);
        hasFiredReachDestinationEvent = false;
    }

    private void OnAnimatorMoving()
    {
        // Turns only while on the NavMesh, still outside the stopping distance, and with a
        // non-zero desired direction, which LookRotation needs.
        if (agent.isOnNavMesh && agent.remainingDistance > agent.stoppingDistance && agent.desiredVelocity != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(agent.desiredVelocity);
            // RotateTowards caps the turn; with angularSpeed 120 and a frame of 0.02 s, the enemy
            // turns at most 2.4 degrees.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, agent.angularSpeed * Time.deltaTime);
        }
    }

    public override bool IsReachedDestination()
    {
        // A pending path counts as not reached, whatever remainingDistance reads.
        return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
    }

    public override void Idle()
    {
        ResetBools();
        Animator.SetBool("IsIdling", true);
        isMoving = false;
        // Clearing isMovingPreviously keeps the end of a later attack or hurt from restarting
        // travel.
        isMovingPreviously = false;
    }

    public override void Walk()
    {
        ResetBools();
        Animator.SetBool("IsWalking", true);
        isMoving = true;
        ComputeAndSetAgentSpeed();
    }

    public override void Run()
    {
        ResetBools();
        Animator.SetBool("IsRunning", true);
        isMoving = true;
        ComputeAndSetAgentSpeed();
    }

    public override void Crawl()
    {
        ResetBools();
        Animator.SetBool("IsCrawling", true);
        isMoving = true;
        ComputeAndSetAgentSpeed();
    }

    /// <summary>
    /// Lies flat in place. Like Idle, it stops travel and keeps an interruption from resuming it.
    /// </summary>
    public void Plank()
    {
        ResetBools();
        Animator.SetBool("IsPlanking", true);
        isMoving = false;
        isMovingPreviously = false;
    }

    public override void Attack()
    {
        // Attack leaves the locomotion bools set; Update pauses travel while this bool is true.
        Animator.SetBool("IsAttacking", true);
    }

    public override void StopAttack()
    {
        Animator.SetBool("IsAttacking", false);
    }

    public override bool IsAttacking()
    {
        return Animator.GetBool("IsAttacking");
    }

    private bool IsDead()
    {
        return Animator.GetBool("IsDead");
    }

    private bool IsHurting()
    {
        return Animator.GetBool("IsHurting");
    }

    private void SetCollidersIgnoreRaycast(bool value)
    {
        foreach (Collider col in model.colliders)
        {
            if (value)
                col.gameObject.layer = model.ignoreRaycastLayer.LayerIndex;
            else
                col.gameObject.layer = model.defaultLayer.LayerIndex;
        }
    }

    /// <summary>
    /// With the ragdoll on, the animator stops posing the bones and physics moves them. Reset
    /// turns the animator back on and the bones kinematic and still again.
    /// </summary>
    private void SetRagdoll(bool value)
    {
        Animator.enabled = !value;
        foreach (Rigidbody rb in model.ragdoll)
        {
            rb.isKinematic = !value;
            if (!value)
                rb.velocity = Vector3.zero;
        }
    }

    public override void DieWithExplosiveForce(Rigidbody targetRb, float forceAmt, Vector3 explosionPosition, float explosionRadius)
    {
        Die();
        // The ragdoll goes on before the force, so targetRb, when it is one of this model's bones,
        // is no longer kinematic and takes the push.
        SetRagdoll(true);
        targetRb.AddExplosionForce(forceAmt, explosionPosition, explosionRadius);
    }

    public override void DieWithForce(Rigidbody targetRb, Vector3 force, ForceMode forceMode)
    {
        Die();
        SetRagdoll(true);
        targetRb.AddForce(force, forceMode);
    }

    public override void Die()
    {
        SetCollidersIgnoreRaycast(true);
        Animator.SetBool("IsDead", true);
        model.dissolvecontroller.StartDissolve();
        // The smoke effect is optional here, but the dissolve controller and the shadow are used
        // without checks.
        if (model.dissolveSmokeEffect != null)
            model.dissolveSmokeEffect.StartSmoking();
        model.shadow.StartHideShadow();
    }

    public override void Hurt()
    {
        // Which hurt motion plays follows hurtStyle, which Update sends as HURT_STYLE.
        Animator.SetTrigger("Hurt");
    }

    public override void Reset()
    {
        // ForceLOD(-1) hands LOD choice back to the automatic camera-distance selection.
        if (model.lodGroup != null)
            model.lodGroup.ForceLOD(-1);
        isMovingPreviously = false;
        isMoving = false;
        hasFiredReachDestinationEvent = false;

        // Turning the ragdoll off first makes the bones kinematic again before Rebind restores
        // their pose.
        SetRagdoll(false);
        // Rebind returns the state machine and the bones to their defaults, leaving the death,
        // attack and hurt states and any ragdoll pose behind.
        AnimatorCullingMode previousCullingMode = Animator.cullingMode;
        // Only the Rebind runs under AlwaysAnimate; the earlier culling mode is put back right
        // after.
        Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        Animator.Rebind();
        Animator.cullingMode = previousCullingMode;

        // reset agent
        if (agent.hasPath)
            agent.ResetPath();
        agent.velocity = Vector3.zero;
        // Speed is not recomputed here; the next Walk, Run or Crawl sets it.
        agent.enabled = true;

        model.dissolvecontroller.Reset();
        SetCollidersIgnoreRaycast(false);
    }

    private void SetStopMovingFlagsIfNeeded()
    {
        if (isMoving)
        {
            // Runs only while isMoving is true, so a second pause in a row keeps the remembered
            // travel state. For example, a hurt during an attack still resumes the walk
            // afterwards.
            isMovingPreviously = isMoving;
            isMoving = false;
        }
    }

    private void SetMovingFlagsIfNeeded()
    {
        // Travel comes back only if it was paused; Idle and Plank clear isMovingPreviously, so
        // they stay put.
        if (!isMoving && isMovingPreviously)
        {
            isMoving = isMovingPreviously;
        }
    }

    private void Update()
    {
        // Pausing takes priority; the exited flags are checked only once no attack, hurt or death
        // is active.
        if (IsAttacking() || IsHurting() || IsDead())
        {
            SetStopMovingFlagsIfNeeded();
        }
        else if (Animator.GetBool("IsHurtingExited") || Animator.GetBool("IsAttackingExited"))
        {
            SetMovingFlagsIfNeeded();
        }

        if (isMoving)
        {
            // Resume needs a path. Stop is issued on every frame the enemy is not moving.
            if (agent.hasPath)
                agent.Resume();
        }
        else
        {
            agent.Stop();
        }

        // Speeds and styles are pushed every frame, so they also survive the Rebind in Reset.
        Animator.SetFloat("WALK_SPEED_MULTIPLIER", properties.walkSpeedMultiplier);
        Animator.SetFloat("RUN_SPEED_MULTIPLIER", properties.runSpeedMultiplier);
        Animator.SetFloat("ATTACK_SPEED_MULTIPLIER", properties.attackSpeedMultiplier);
        Animator.SetFloat("ATTACK_STYLE", attackStyle);
        Animator.SetFloat("WALK_STYLE", walkStyle);
        Animator.SetFloat("HURT_STYLE", hurtStyle);
        Animator.SetFloat("RUN_STYLE", runStyle);
        Animator.SetFloat("CRAWL_STYLE", crawlStyle);

        // The event fires once per destination. SetDestination, OnEnable and Reset re-arm it.
        if (agent.enabled && !hasFiredReachDestinationEvent && IsReachedDestination())
        {
            hasFiredReachDestinationEvent = true;
            InvokeReachDestinationEvent();
        }
    }

    #region ICOMBATROUTINELISTENER

    void IAttackStateListener.RaiseOnAnimationHitEvent()
    {
        // The animation's hit moment is forwarded as the controller's attack-hit event.
        InvokeAttackAnimationHitEvent();
    }

    #endregion
}
