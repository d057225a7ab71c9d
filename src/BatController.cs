/*
 * Drives a NavMeshAgent creature through Animator parameters. Idle, Walk, Run, Attack, Hurt and
 * Die set animator bools or triggers. Update reads those parameters back each frame to pause or
 * resume the agent, copies the speed multipliers into the animator, and raises the
 * reach-destination event once per destination. ReloadModel swaps the visual model through the
 * factory, hooks the root-motion callback that turns the body toward the agent's desired velocity,
 * and then calls Reset. After Die, LateUpdate slides the model toward its "DeathTransform" child
 * over the length of the "Death" state. Most members read model.animator, so a model must be
 * loaded first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
public class BatController : GenericController, IAttackStateListener
{
    /// <summary>
    /// Base speeds and their multipliers. The agent's speed is the current gait's base speed times
    /// its multiplier. Update copies all three multipliers into the animator every frame.
    /// </summary>
    [System.Serializable]
    public class Properties
    {
        public float walkSpeed;
        public float runSpeed;

        public float walkSpeedMultiplier;
        public float runSpeedMultiplier;
        public float attackSpeedMultiplier;
    }

    /// <summary>
    /// Holds the prefab and the layer settings, plus references to components found on the spawned
    /// instance. Reload fills in every field under "Debug View".
    /// </summary>
    [System.Serializable]
    public class Model
    {
        public DissolveController dissolvecontroller;
        public DissolveSmokeEffect dissolveSmokeEffect;
        public ShadowPositionToGround shadow;
        public GameObject modelPrefab;
        public SingleUnityLayer ignoreRaycastLayer;
        public SingleUnityLayer defaultLayer;
        public bool loadAutomatically;
        [Header("Debug View")]
        public Animator animator;
        public Transform instance;
        public RootMotionProxy rootMotionProxy;
        public List<Collider> colliders;
        public Transform deathTransform;
        public LODGroup lodGroup;

        /// <summary>
        /// Records the prefab so that a later parameterless Reload spawns the same one again.
        /// </summary>
        public void Reload(GameObject prefab, GameObjectFactory factory, Transform parent = null)
        {
            this.modelPrefab = prefab;
            Reload(factory, parent);
        }

        /// <summary>
        /// Detaches any existing instance and returns it to the factory, then produces a new one at
        /// the parent's origin and caches its components. The spawned model must contain a
        /// DissolveSmokeEffect and a ShadowPositionToGround, because both are dereferenced with no
        /// null check.
        /// </summary>
        public void Reload(GameObjectFactory factory, Transform parent = null)
        {
            if (instance != null)
            {
                instance.parent = null;
                factory.DecommissionModel(instance.gameObject);
            }

            instance = factory.ProduceModel(modelPrefab).transform;
            instance.parent = parent;
            instance.localPosition = Vector3.zero;
            instance.localRotation = Quaternion.identity;
            // Transform.Find with a plain name only checks direct children. Die reads this
            // transform's pose, so the prefab needs a direct child with this exact name.
            deathTransform = instance.Find("DeathTransform");
            animator = instance.GetComponentInChildren<Animator>();
            rootMotionProxy = instance.GetComponentInChildren<RootMotionProxy>();
            dissolvecontroller = instance.GetComponentInChildren<DissolveController>();
            dissolveSmokeEffect = instance.GetComponentInChildren<DissolveSmokeEffect>();
            lodGroup = instance.GetComponentInChildren<LODGroup>();
            dissolveSmokeEffect.lodgroup = lodGroup;

            if (dissolveSmokeEffect.lodgroup != null)
            {
                // This cast requires the first renderer of LOD 0 to be a SkinnedMeshRenderer; any
                // other renderer type throws InvalidCastException.
                dissolveSmokeEffect.skinmesh = (SkinnedMeshRenderer)dissolveSmokeEffect.lodgroup.GetLODs()[0].renderers[0]; // Renderer reference of the bat's skinned mesh
            }
            else
                dissolveSmokeEffect.skinmesh = instance.GetComponentInChildren<SkinnedMeshRenderer>();
            shadow = instance.GetComponentInChildren<ShadowPositionToGround>();
            // The shadow follows the ground position under the parent, which is the controller's
            // transform when called from ReloadModel.
            shadow.SetTargetGroundPosToTrack(parent);
            // Rebuilt on every reload, so it holds only the current instance's colliders.
            this.colliders = new List<Collider>(instance.GetComponentsInChildren<Collider>());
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
    /// isMoving decides whether Update lets the agent advance this frame. isMovingPreviously
    /// remembers movement that was paused by an attack, a hurt or death, so it can be resumed
    /// later.
    /// </summary>
    private bool isMoving;
    private bool isMovingPreviously;
    private float attackExitTimer = 0f;
    /// <summary>
    /// Death interpolation state: a flag, elapsed time, and the start and end poses captured in
    /// Die.
    /// </summary>
    private bool animateDeath;
    private float animateDeathTimer;
    private Vector3 deathStartPos, deathEndPos;
    private Quaternion deathStartRot, deathEndRot;

    public Animator Animator { get { return model.animator; } }

    #region MONOBEHAVIOUR

    /// <summary>
    /// The old proxy is unsubscribed before the reload, so the callback is never attached twice. A
    /// non-null instance is taken as the sign that a previous subscription exists.
    /// </summary>
    public override void ReloadModel(GameObject prefab)
    {
        if (model.instance != null)
            model.rootMotionProxy.OnAnimatorMoving -= OnAnimatorMoving;
        model.Reload(prefab, factory, transform);
        model.rootMotionProxy.OnAnimatorMoving += OnAnimatorMoving;
        Reset();
    }

    private void Awake()
    {
        // The agent must be fetched before ReloadModel, because Reset uses it.
        agent = GetComponent<NavMeshAgent>();
        if (model.loadAutomatically)
        {
            ReloadModel(model.modelPrefab);
        }
    }

    private void OnEnable()
    {
        // Re-arms the reach-destination event when the component is re-enabled.
        hasFiredReachDestinationEvent = false;
    }

    private void OnDisable()
    {

    }

    #endregion

    /// <summary>
    /// Clears only the gait bools, so exactly one of them ends up set. Attack, hurt and death
    /// parameters are left alone.
    /// </summary>
    private void ResetBools()
    {
        Animator.SetBool("IsIdling", false);
        Animator.SetBool("IsWalking", false);
        Animator.SetBool("IsRunning", false);
    }

    public bool IsWalking
    {
        get { return Animator.GetBool("IsWalking"); }
    }

    public bool IsRunning
    {
        get { return Animator.GetBool("IsRunning"); }
    }

    /// <summary>
    /// Picks the speed from the gait bool read back from the animator. If both bools are set,
    /// running wins because it is assigned last; if neither is set (idle), the speed stays as it
    /// was. Example: walkSpeed 2 with walkSpeedMultiplier 1.5 gives an agent speed of 3.
    /// </summary>
    private void ComputeAndSetAgentSpeed()
    {
        if (IsWalking)
        {
            agent.speed = properties.walkSpeed * properties.walkSpeedMultiplier;
        }

        if (IsRunning)
        {
            agent.speed = properties.runSpeed * properties.runSpeedMultiplier;
        }
    }

    public override void SetWalkSpeed(float multiplier)
    {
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
        // Only stored here; Update passes it to the animator as ATTACK_SPEED_MULTIPLIER.
        properties.attackSpeedMultiplier = multiplier;
    }

    /// <summary>
    /// Ignored while the agent is disabled. A target matching the current destination on all three
    /// axes (per Mathf.Approximately) is also dropped, which avoids a repath and leaves the reach
    /// event un-armed for that same target.
    /// </summary>
    public override void SetDestination(Vector3 target)
    {
        if (!agent.enabled)
            return;

        Vector3 currentDestination = agent.destination;
        bool samePosition = Mathf.Approximately(target.x, currentDestination.x) && Mathf.Approximately(target.y, currentDestination.y) && Mathf.Approximately(target.z, currentDestination.z);
        if (samePosition)
            return;
        agent.SetDestination(target);
        hasFiredReachDestinationEvent = false;
    }

    /// <summary>
    /// Called through the root-motion proxy's event. It turns the controller toward the agent's
    /// desired velocity by at most angularSpeed × deltaTime degrees, for example 120 × 0.02 = 2.4°
    /// per call. It is skipped inside the stopping distance and when the velocity is zero, since
    /// LookRotation needs a non-zero direction.
    /// </summary>
    private void OnAnimatorMoving()
    {
        if (agent.isOnNavMesh && agent.remainingDistance > agent.stoppingDistance && agent.desiredVelocity != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(agent.desiredVelocity);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, agent.angularSpeed * Time.deltaTime);
        }
    }

    public override bool IsReachedDestination()
    {
        // Reports false while a path is still being computed, so a freshly set destination is not
        // taken as reached.
        return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
    }

    public bool IsDead()
    {
        return Animator.GetBool("IsDead");
    }

    public override void Idle()
    {
        ResetBools();
        Animator.SetBool("IsIdling", true);
        isMoving = false;
        // Clearing isMovingPreviously as well stops a finished attack or hurt from resuming motion
        // after an explicit Idle.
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
        Debug.LogError("Bat cannot crawl! defaulting to walk");
        Walk();
    }

    /// <summary>
    /// Only sets the bool. The next Update sees IsAttacking and pauses the agent.
    /// </summary>
    public override void Attack()
    {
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

    /// <summary>
    /// Moves each cached collider to the ignore-raycast layer when value is true, and back to the
    /// default layer when false.
    /// </summary>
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
    /// The force arguments are ignored; both force variants only call Die.
    /// </summary>
    public override void DieWithExplosiveForce(Rigidbody targetRb, float forceAmt, Vector3 explosionPosition, float explosionRadius)
    {
        Die();
    }

    public override void DieWithForce(Rigidbody targetRb, Vector3 force, ForceMode forceMode)
    {
        Die();
    }

    public override void Die()
    {
        SetCollidersIgnoreRaycast(true);
        Animator.SetBool("IsDead", true);
      
        // The start and end poses are captured only on the first Die after a Reset. Repeated calls
        // therefore do not restart the slide from a pose that has already moved partway.
        if (!animateDeath)
        {
            animateDeath = true;
            deathStartPos = model.instance.position;
            deathStartRot = model.instance.rotation;
            deathEndPos = model.deathTransform.position;
            deathEndRot = model.deathTransform.rotation;
        }

        model.dissolvecontroller.StartDissolve();
        if (model.dissolveSmokeEffect != null)
            model.dissolveSmokeEffect.StartSmoking();
        model.shadow.StartHideShadow();
    }

    public bool IsHurting()
    {
        return Animator.GetBool("IsHurting");
    }

    public override void Hurt()
    {
        Animator.SetTrigger("Hurt");
    }

    /// <summary>
    /// Returns the controller to its spawn state. ForceLOD(-1) gives LOD choice back to the
    /// LODGroup. Rebind restores the animator's parameters to their defaults, which clears IsDead
    /// and IsAttacking for Update, and the original culling mode is restored afterwards.
    /// </summary>
    public override void Reset()
    {
        if (model.lodGroup != null)
            model.lodGroup.ForceLOD(-1);

        animateDeathTimer = 0f;
        animateDeath = false;

        isMovingPreviously = false;
        isMoving = false;
        hasFiredReachDestinationEvent = false;

        // Rebind animator
        AnimatorCullingMode previousCullingMode = Animator.cullingMode;
        Animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        Animator.enabled = true;
        Animator.Rebind();
        Animator.cullingMode = previousCullingMode;

        // reset agent
        if (agent.hasPath)
            agent.ResetPath();
        agent.velocity = Vector3.zero;
        // Re-enables the agent, since SetDestination ignores calls while it is disabled.
        agent.enabled = true;

        model.dissolvecontroller.Reset();
        SetCollidersIgnoreRaycast(false);

        // Undoes the world-space slide that LateUpdate applies during death.
        model.instance.localPosition = Vector3.zero;
        model.instance.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Saves the moving state only while moving. Calling it every frame of a long attack therefore
    /// never overwrites isMovingPreviously with false.
    /// </summary>
    private void SetStopMovingFlagsIfNeeded()
    {
        if (isMoving)
        {
            isMovingPreviously = isMoving;
            isMoving = false;
        }
    }

    /// <summary>
    /// Resumes only when movement was paused rather than stopped by Idle. isMovingPreviously is
    /// left set and is cleared only by Idle and Reset.
    /// </summary>
    private void SetMovingFlagsIfNeeded()
    {
        if (!isMoving && isMovingPreviously)
        {
            isMoving = isMovingPreviously;
        }
    }

    /// <summary>
    /// Waits until layer 0 is in the "Death" state, then lerps the model from the start pose to the
    /// end pose. The fraction is the timer divided by the state length, clamped to 1; for example,
    /// 0.5 s into a 2 s clip gives 25%.
    /// </summary>
    private void LateUpdate()
    {
        if (animateDeath)
        {
            if (!Animator.GetCurrentAnimatorStateInfo(0).IsName("Death"))
            {
                return;
            }

            float percentage = animateDeathTimer / Animator.GetCurrentAnimatorStateInfo(0).length;
            if (percentage >= 1f)
                percentage = 1f;
            model.instance.transform.position = Vector3.Lerp(deathStartPos, deathEndPos, percentage);
            model.instance.transform.rotation = Quaternion.Lerp(deathStartRot, deathEndRot, percentage);

            animateDeathTimer += Time.deltaTime;
        }
    }

    private void Update()
    {
        // While attacking, hurting or dead, movement is paused. Otherwise the animator's "Exited"
        // bools decide when paused movement comes back.
        if (IsAttacking() || IsHurting() || IsDead())
        {
            SetStopMovingFlagsIfNeeded();
        }
        else
        {
            if (Animator.GetBool("IsHurtingExited"))
            {
                SetMovingFlagsIfNeeded();
            }

            if (Animator.GetBool("IsAttackingExited"))
            {
                SetMovingFlagsIfNeeded();
            }
            else
            {
                attackExitTimer -= Time.deltaTime;
            }
        }

        // Resume only runs when the agent has a path, but Stop runs on every frame without
        // movement.
        if (isMoving)
        {
            if (agent.hasPath)
                agent.Resume();
        }
        else
        {
            agent.Stop();
        }

        Animator.SetFloat("WALK_SPEED_MULTIPLIER", properties.walkSpeedMultiplier);
        Animator.SetFloat("RUN_SPEED_MULTIPLIER", properties.runSpeedMultiplier);
        Animator.SetFloat("ATTACK_SPEED_MULTIPLIER", properties.attackSpeedMultiplier);

        // Fires once per destination. SetDestination, Reset and OnEnable clear the latch.
        if (agent.enabled && !hasFiredReachDestinationEvent && IsReachedDestination())
        {
            hasFiredReachDestinationEvent = true;
            InvokeReachDestinationEvent();
        }

    }

    #region ICOMBATROUTINELISTENER

    /// <summary>
    /// The attack state's notifier calls this when the hit mark is crossed; it forwards the call to
    /// the base class's OnAttackAnimationHit event.
    /// </summary>
    void IAttackStateListener.RaiseOnAnimationHitEvent()
    {
        InvokeAttackAnimationHitEvent();
    }

    #endregion
}
