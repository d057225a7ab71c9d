/*
 * Drives a NavMeshAgent dog through Animator parameters. Command methods set animator bools or
 * triggers. Update reads them back to pause or resume the agent, sends the speed multipliers to
 * the animator, and raises the reach-destination event once per destination. ReloadModel swaps the
 * model through the factory, hooks the root-motion turning callback, and calls Reset to restore
 * the animator, agent, dissolve and collider layers. Unlike the bat, death here has no pose
 * interpolation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
public class DogController : GenericController, IAttackStateListener
{
    /// <summary>
    /// The agent's speed is the current gait's base speed times its multiplier; the multipliers
    /// also go to the animator each frame.
    /// </summary>
    [System.Serializable]
    public class Properties
    {
        public float walkSpeedMultiplier;
        public float runSpeedMultiplier;
        public float attackSpeedMultiplier;
        public float walkSpeed;
        public float runSpeed;
    }

    /// <summary>
    /// Holds the prefab and layer settings, plus references to components that Reload finds on the
    /// spawned instance.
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
        public LODGroup lodGroup;

        /// <summary>
        /// Stores the prefab for later parameterless reloads, then reloads.
        /// </summary>
        public void Reload(GameObject prefab, GameObjectFactory factory, Transform parent = null)
        {
            this.modelPrefab = prefab;
            Reload(factory, parent);
        }

        /// <summary>
        /// Returns any previous instance to the factory, produces a new one at the parent's origin,
        /// and caches its components. DissolveSmokeEffect and ShadowPositionToGround are
        /// dereferenced with no null check, so the model must contain both.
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
            animator = instance.GetComponentInChildren<Animator>();
            rootMotionProxy = instance.GetComponentInChildren<RootMotionProxy>();
            dissolvecontroller = instance.GetComponentInChildren<DissolveController>();
            dissolveSmokeEffect = instance.GetComponentInChildren<DissolveSmokeEffect>();
            lodGroup = instance.GetComponentInChildren<LODGroup>();
            dissolveSmokeEffect.lodgroup = lodGroup;

            if (dissolveSmokeEffect.lodgroup != null)
            {
                // The cast requires LOD 0's first renderer to be a SkinnedMeshRenderer; any other
                // type throws InvalidCastException.
                dissolveSmokeEffect.skinmesh = (SkinnedMeshRenderer)dissolveSmokeEffect.lodgroup.GetLODs()[0].renderers[0]; // Renderer reference of the dog's skinned mesh
            }
            else
                dissolveSmokeEffect.skinmesh = instance.GetComponentInChildren<SkinnedMeshRenderer>();
            shadow = instance.GetComponentInChildren<ShadowPositionToGround>();
            shadow.SetTargetGroundPosToTrack(parent);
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
    /// isMoving gates the agent in Update. isMovingPreviously keeps movement that was paused by an
    /// attack, a hurt or death so it can resume.
    /// </summary>
    private bool isMoving;
    private bool isMovingPreviously;
    private float attackExitTimer = 0f;

    public Animator Animator { get { return model.animator; } }

    #region MONOBEHAVIOUR

    /// <summary>
    /// Unsubscribes from the old proxy first, so the callback is not attached twice, then reloads
    /// and resets.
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
        // Fetched before ReloadModel, because Reset uses the agent.
        agent = GetComponent<NavMeshAgent>();
        if (model.loadAutomatically)
            ReloadModel(model.modelPrefab);
    }

    private void OnEnable()
    {
        hasFiredReachDestinationEvent = false;
    }

    private void OnDisable()
    {

    }

    #endregion

    /// <summary>
    /// Clears the three gait bools so that only the one set next stays true.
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
    /// Running overrides walking when both bools are set; when idle, the speed is left unchanged.
    /// Example: runSpeed 5 × runSpeedMultiplier 2 = 10.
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
        properties.attackSpeedMultiplier = multiplier;
    }

    /// <summary>
    /// Does nothing when the agent is disabled, or when the target equals the current destination
    /// per axis within Mathf.Approximately. Any other target re-arms the reach event.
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
    /// Turns the controller toward the desired velocity at up to angularSpeed degrees per second.
    /// It is skipped near the stopping distance or at zero velocity, where LookRotation has no
    /// direction.
    /// </summary>
    private void OnAnimatorMoving()
    {
        if (agent.isOnNavMesh && agent.remainingDistance > agent.stoppingDistance && agent.desiredVelocity != Vector3.zero)
        {
            Quaternion rotation = Quaternion.LookRotation(agent.desiredVelocity);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, agent.angularSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Stays false while the path is pending, so a new destination is not reported as reached
    /// straight away.
    /// </summary>
    public override bool IsReachedDestination()
    {
        return !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance;
    }

    /// <summary>
    /// Also clears isMovingPreviously, so an explicit idle is not undone when an attack or hurt
    /// ends.
    /// </summary>
    public override void Idle()
    {
        ResetBools();
        Animator.SetBool("IsIdling", true);
        isMoving = false;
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

    /// <summary>
    /// Crawling is not supported; it logs and walks instead.
    /// </summary>
    public override void Crawl()
    {
        Debug.Log("Dog cannot crawl! Defaulting to walk");
        Walk();
    }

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

    public bool IsDead()
    {
        return Animator.GetBool("IsDead");
    }

    /// <summary>
    /// Switches each cached collider between the ignore-raycast layer and the default layer.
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
    /// The force arguments are unused; both force variants just die.
    /// </summary>
    public override void DieWithExplosiveForce(Rigidbody targetRb, float forceAmt, Vector3 explosionPosition, float explosionRadius)
    {
        Die();
    }

    public override void DieWithForce(Rigidbody targetRb, Vector3 force, ForceMode forceMode)
    {
        Die();
    }

    /// <summary>
    /// Sets the death bool, which pauses movement in Update. It also starts the dissolve, starts
    /// the smoke only when that effect exists, and hides the shadow.
    /// </summary>
    public override void Die()
    {
        SetCollidersIgnoreRaycast(true);
        Animator.SetBool("IsDead", true);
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
    /// Puts LOD selection back to automatic and clears the movement flags and the reach latch.
    /// Rebind returns the animator's parameters to their defaults, with the previous culling mode
    /// restored afterwards. It then clears the agent's path and velocity, re-enables the agent,
    /// resets the dissolve and restores the collider layers.
    /// </summary>
    public override void Reset()
    {
        if (model.lodGroup != null)
            model.lodGroup.ForceLOD(-1);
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
        agent.enabled = true;

        model.dissolvecontroller.Reset();
        SetCollidersIgnoreRaycast(false);
    }

    /// <summary>
    /// Records movement only while moving, so repeated calls during a pause keep isMovingPreviously
    /// true.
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
    /// Restores movement only if it was paused earlier; isMovingPreviously itself is cleared only
    /// by Idle and Reset.
    /// </summary>
    private void SetMovingFlagsIfNeeded()
    {
        if (!isMoving && isMovingPreviously)
        {
            isMoving = isMovingPreviously;
        }
    }

    /// <summary>
    /// Pauses while attacking, hurting or dead, and resumes when the animator sets an "Exited"
    /// bool. It then gates the agent, copies the multipliers into the animator, and fires the reach
    /// event once.
    /// </summary>
    private void Update()
    {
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

        // The latch is cleared again by SetDestination, Reset and OnEnable.
        if (agent.enabled && !hasFiredReachDestinationEvent && IsReachedDestination())
        {
            hasFiredReachDestinationEvent = true;
            InvokeReachDestinationEvent();
        }

    }

    #region ICOMBATROUTINELISTENER

    /// <summary>
    /// Called by the attack state notifier at the hit mark; it forwards to OnAttackAnimationHit.
    /// </summary>
    void IAttackStateListener.RaiseOnAnimationHitEvent()
    {
        InvokeAttackAnimationHitEvent();
    }

    #endregion

}
