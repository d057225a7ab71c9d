/*
 * Runs one pooled zombie enemy: a state machine in Update moves it between Idle, Moving, Attacking
 * and Dead. Damage comes from callers and from explosion events, and it lowers hp. Reaching zero
 * hp enters Dead, which grants rewards and ragdolls the body. After a delay the enemy returns
 * itself to the "Enemies" pool. OnSpawned resets per-life fields and sets needinit, so the next
 * Update (or an InitIfNeeded call) rebuilds the UI, hp and controller speeds before the instance
 * acts again.
 */
using UnityEngine;
using GameDataEditor;
using PathologicalGames;
using DarkTonic.MasterAudio;

public class Enemy : MonoBehaviour, IGameWorldEventListener<ExplosionEvent>
{
	public enum MOVEMENT_TYPE
	{
		WALK,
		RUN,
		CRAWL,
	}

	public enum AiState
	{
		Idle,
		Moving,
		Attacking,
		Dead,
	}

	/// <summary>
	/// Cached lazily by Head and Body; cleared in OnSpawned so a reused instance looks them up
	/// again.
	/// </summary>
	Transform head_;
	Transform body_;

	public GameDataEditor.GDEEnemyData enemydata;
	public float hp;
	public float maxhp;

	/// <summary>
	/// Searches inactive children too (the true argument) and caches the result; it stays null and
	/// is searched again on every access while no ZombieHead exists.
	/// </summary>
	public Transform Head
	{
		get
		{
			if(head_ == null)
			{
				var head = GetComponentInChildren<ZombieHead>(true);
				if(head != null)
				{
					head_ = head.transform;
				}
			}
			return head_;
		}
	}

	public Transform Body
	{
		get
		{
			if(body_ == null)
			{
				var body = GetComponentInChildren<ZombieBody>(true);
				if(body != null)
				{
					body_ = body.transform;
				}
			}
			return body_;
		}
	}

	/// <summary>
	/// Prefers the head, falls back to the body, and gives null only when neither child component
	/// is found.
	/// </summary>
	public Transform ValidBodyTransform
	{
		get
		{
			if(Head != null)
			{
				return Head;
			}
			else if(Body != null)
			{
				return Body;
			}
			return null;
		}
	}

	GenericController controller;

	Transform currTarget;
	HoverBar hpbar;

	OffscreenIndicator offindicator;

	/// <summary>
	/// Compared against a squared distance, so the real reach is about 2.24 units (the square root
	/// of 5).
	/// </summary>
	const float NEAR_DIST = 5f;

	/// <summary>
	/// Seconds of scaled time the corpse stays after death before CleanupAndDespawn.
	/// </summary>
	private float deadTime = 5.5f;
	private float deadTimer = 0f;

	/// <summary>
	/// Set while the activeskill2 slowdown has been applied, so the speed changes in Update run
	/// once on entry and once on exit rather than every frame.
	/// </summary>
	bool isBulletTimeSlowed;
	float mdlatkspeed = 1f;
	float mdlwalkspeed = 1f;

	public float difficultyMult;

	void Awake()
	{
		controller = GetComponent<GenericController>();
		isBulletTimeSlowed = false;
		// AtkHit runs when the controller reports the hit moment of an attack animation.
		controller.OnAttackAnimationHit += AtkHit;

	}

	void OnEnable()
	{
		// Listening only while enabled means despawned, disabled pool instances ignore explosions.
		GameWorldEvent<ExplosionEvent>.AddListener(this);
	}

	void OnDisable()
	{
		GameWorldEvent<ExplosionEvent>.RemoveListener(this);
	}

	/// <summary>
	/// The protect target takes the hit when one exists, otherwise the player; damage scales with
	/// difficulty, e.g. attackdmg 10 at multiplier 1.5 deals 15.
	/// </summary>
	void AtkHit()
	{
		if(GameController.Instance.protectTarget != null)
		{
			GameController.Instance.protectTarget.Damage(enemydata.attackdmg*difficultyMult);
		}
		else
		{
			GameController.Instance.player.Damage(enemydata.attackdmg*difficultyMult);
		}
	}

	/// <summary>
	/// Clears per-life state left from the previous use of this pooled instance, including the
	/// death-force data that ChangeState(Dead) reads.
	/// </summary>
	void OnSpawned(SpawnPool pool)
	{
		head_ = null;
		body_ = null;
		hitForceMultiplier = 0f;
		hitForceIsExplosive = false;
		lastHitRb = null;
		lastHitDir = Vector3.zero;
		hp = 0;
		maxhp = 0;
		needinit = true;
		difficultyMult = 0f;
	}

	/// <summary>
	/// needinit is true after each spawn and false once Init has run.
	/// </summary>
	bool needinit = false;
	bool isIniting = false;
	public void InitIfNeeded()
	{
		if(needinit)
		{
			Init();
			needinit = false;
		}
	}

	/// <summary>
	/// Example: enemydata.maxhp 100 at multiplier 1.5 gives maxhp and hp of 150.
	/// </summary>
	public void InitDifficulty()
	{
		difficultyMult = GameEnvironment.Instance.DifficultyMultiplier;
		maxhp = enemydata.maxhp*difficultyMult;
		hp = maxhp;
	}

	void Init()
	{
		var body = Body;
		// The offscreen indicator tracks the head when present, otherwise the body.
		var head = Head != null ? Head : ValidBodyTransform;

		offindicator = HealthBarManager.Instance.MakeOffscreenIndicator(head);
		hpbar = HealthBarManager.Instance.MakeHealthBarZombie(this.transform, healthBarOffset);

		difficultyMult = GameEnvironment.Instance.DifficultyMultiplier;
		maxhp = enemydata.maxhp*difficultyMult;
		hp = maxhp;
		// currState is set directly before ChangeState so the controller is reset from a known
		// state before the move order.
		currState = AiState.Idle;
		controller.Reset();
		ChangeState(AiState.Moving);
		isBulletTimeSlowed = false;
		mdlatkspeed = 1f;
		mdlwalkspeed = 1f;
		controller.SetAttackSpeed(mdlatkspeed);
		// Per-enemy speed multipliers come from data; Update swaps them out while the slowdown
		// skill is active.
		controller.SetWalkSpeed(enemydata.walkspeedmult);
		controller.SetRunSpeed(enemydata.runspeedmult);

		needinit = false;
	}

	/// <summary>
	/// Stores the target for later distance checks in ReachedDestination and sends the controller
	/// toward its current position.
	/// </summary>
	void DoTarget(Transform target)
	{
		currTarget = target.transform;
		controller.SetDestination(target.position);
	}

	AiState currState;

	[Header("Debug Use")]
	public bool disableAi;

	public Rigidbody lastHitRb;
	public Vector3 lastHitDir;
	public Vector3 lastExplosionPosition;

	public float hitForceMultiplier;
	public bool hitForceIsExplosive;

	public MOVEMENT_TYPE movementType = MOVEMENT_TYPE.WALK;

	public Vector3 healthBarOffset;

	/// <summary>
	/// Runs the side effects of entering newState, then records newState as currState; the recorded
	/// state changes even when disableAi skips the action.
	/// </summary>
	public void ChangeState(AiState newState)
	{
		switch(newState)
		{
			case AiState.Idle:
				controller.Idle();
				break;
			case AiState.Moving:
			{
				if(disableAi)
				{
					break;
				}

				Transform target = null;

				// A protect target, when set, takes priority over the player for both movement and
				// AtkHit.
				if(GameController.Instance.protectTarget != null)
				{
					target = GameController.Instance.protectTarget.transform;
				}
				else
				{
					target = GameController.Instance.player.transform;
				}

				if(target == null)
				{
					currTarget = null;
					ChangeState(AiState.Idle);
				}
				else
				{
					DoTarget(target);
					
					switch(movementType)
					{
						case MOVEMENT_TYPE.RUN: controller.Run(); break;
						case MOVEMENT_TYPE.CRAWL: controller.Crawl(); break;
						// Any other movement value falls through to walking.
						default: 
						case MOVEMENT_TYPE.WALK: controller.Walk(); break;
					}
				}
				break;
			}
			case AiState.Attacking:
				if(disableAi)
				{
					break;	
				}
				controller.Attack();	
				break;
			case AiState.Dead:
			{
				// Dead is entered once per life because Damage checks currState first; each kill
				// grants 5 ult charge and 5 coins and counts one kill.
				GameController.Instance.GrantUltCharge(5f);
				GameController.Instance.player.autoaimlagtimer = 0.3f;
				GameController.Instance.killedcounter++;
				GameController.Instance.killedcoinscounter += 5;
                

				if(Warmup.isWarmupDone)
				{
					GameWorldEvent<ZombieDeathEvent>.Send(this, new ZombieDeathEvent());
				}

				if(offindicator) offindicator.visible = false;

				// With a recorded hit body, the ragdoll gets a push: from the explosion position
				// if the last hit was explosive, otherwise along lastHitDir scaled by
				// hitForceMultiplier.
				if(lastHitRb)
				{
					if(controller)
					{
						if(hitForceIsExplosive)
						{
							controller.DieWithExplosiveForce(lastHitRb, hitForceMultiplier, lastExplosionPosition, 1000);
						}
						else
						{
							controller.DieWithForce(lastHitRb, lastHitDir*hitForceMultiplier, ForceMode.Force);

						}
					}
				}
				else
				{
					if(controller)
					{
						controller.Die();
					}
				}
				
				deadTimer = 0;

				MasterAudio.PlaySoundAndForget("die_zombie");
			}
				break;
		}
		currState = newState;
	}

	public AiState GetCurrentState()
	{
		return currState;
	}

	/// <summary>
	/// Compares positions on the ground plane only (y zeroed), so height differences don't prevent
	/// reaching the target.
	/// </summary>
	bool ReachedDestination()
	{
		if(currTarget == null)
		{
			return false;
		}

		Vector3 pos = new Vector3(transform.position.x, 0, transform.position.z);
		Vector3 target = new Vector3(currTarget.position.x, 0, currTarget.position.z);
		if((target - pos).sqrMagnitude < NEAR_DIST)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// Rolls a critical hit, shows the damage number, lowers hp, may enter Dead and grants
	/// experience for the hp actually removed.
	/// </summary>
	public void Damage(float amt, bool doHurtAnimation = true, bool playSound = true)
	{
		if(controller && doHurtAnimation)
		{
			controller.Hurt();
		}

		// Crit chance adds the weapon's value, the activeskill4 amount while that ult is active,
		// and the passiveskill2 amount; a Random.Range(0,1) roll below the total multiplies amt by
		// the common crit damage.
		float critChance = WeaponController.CalculateCriticalChance(WeaponController.Instance.currentWeapon.Key, WeaponController.DmgCalcType.TOTAL);
        float critxamt = GameData.Instance.commondata.critdamage;

        if(GameController.Instance.IsUltActive(Enums.ActiveSkill.activeskill4))
        {
        	GDEActiveSkillData data = GameData.Instance.GetActiveSkillData(Enums.ActiveSkill.activeskill4);
			critChance += data.Amount;
        }

        critChance += GameController.Instance.GetPassiveAmount(Enums.PassiveSkill.passiveskill2);

        bool wascrit = false;
        if(Random.Range(0f,1f) < critChance)
        {
        	amt *= critxamt;
			wascrit = true;
        }

   		var head = Head != null ? Head : ValidBodyTransform;

		// The popup shows the full hit before clamping, slightly jittered above the head or body.
		CanvasFXManager.Instance.DmgFX(head.position + new Vector3(Random.Range(-0.15f,0.15f), 0.2f, Random.Range(-0.15f,0.15f)), amt, wascrit);

		// Clamping makes the experience match the hp removed: hp 30 hit for 50 shows 50, ends at 0
		// and grants 30 experience.
		if(hp < amt)
		{
			amt = hp;
		}
		hp -= amt;
		
		hp = hp < 0 ? 0 : hp;

		if(playSound)
		{
			MasterAudio.PlaySoundAndForget("blood");
		}

		if(hp <= 0)
		{
	        if(currState != AiState.Dead)
			{
				ChangeState(AiState.Dead);
			}
		}

		// The cast to int truncates, so 7.9 damage grants 7 experience.
		GameController.Instance.GrantExp((int)amt);

	}



	public void Cleanup()
	{
		deadTimer = 0;

		HealthBarManager.Instance.RemoveHealthBar(hpbar);
		HealthBarManager.Instance.RemoveOffscreenIndicator(offindicator);
		hpbar = null;
		offindicator = null;
	}


	/// <summary>
	/// Init runs here for spawned instances nobody initialised yet; on game over the enemy idles
	/// and skips all other logic.
	/// </summary>
	void Update()
	{
		if(needinit)
		{
			Init();
		}

		if(GameController.Instance.IsGameOver)
		{
			controller.Idle();
			return;
		}

		if(!isBulletTimeSlowed)
		{
			// On entering the slowdown ult, attack and run speed become the skill amount and walk
			// speed twice that.
			if(GameController.Instance.IsUltActive(Enums.ActiveSkill.activeskill2))
			{
				GameDataEditor.GDEActiveSkillData data = GameData.Instance.GetActiveSkillData(Enums.ActiveSkill.activeskill2);
				mdlatkspeed = data.Amount;
				mdlwalkspeed = data.Amount;
				controller.SetAttackSpeed(mdlatkspeed);
				controller.SetRunSpeed(mdlwalkspeed);
				controller.SetWalkSpeed(mdlwalkspeed * 2f);
				isBulletTimeSlowed = true;
			}
		}
		
		if(isBulletTimeSlowed)
		{
			
			if(!GameController.Instance.IsUltActive(Enums.ActiveSkill.activeskill2))
			{
				GameDataEditor.GDEActiveSkillData data = GameData.Instance.GetActiveSkillData(Enums.ActiveSkill.activeskill2);
				mdlatkspeed = 1f;
				mdlwalkspeed = 1f;
				controller.SetAttackSpeed(mdlatkspeed);
				// Leaving the slowdown restores the enemy's own data multipliers, not 1.
				controller.SetRunSpeed(enemydata.runspeedmult);
				controller.SetWalkSpeed(enemydata.walkspeedmult);
				isBulletTimeSlowed = false;
			}
		}


		switch(currState)
		{
			// Idle lasts one frame: the next Update re-targets through Moving.
			case AiState.Idle:
				ChangeState(AiState.Moving);
			break;
			case AiState.Moving:
				if(!disableAi)
				{
					
					// A target that was destroyed or deactivated sends the enemy back to Idle to
					// pick a new one.
					if(currTarget == null || (currTarget && !currTarget.gameObject.activeSelf))
					{
						ChangeState(AiState.Idle);
					}
					else
					{
						// The destination is refreshed every frame because the target may move.
						controller.SetDestination(currTarget.position);
						if(ReachedDestination())
						{
							Util.LookAt(this.transform, currTarget, 150f);
							ChangeState(AiState.Attacking);
						}
					}
				}
			break;
			case AiState.Attacking:
				if(!disableAi)
				{
					// Leaves the attack when the target vanishes or moves out of reach; StopAttack
					// runs before the Idle change.
					if(currTarget == null || (currTarget && !currTarget.gameObject.activeSelf) || ReachedDestination() == false)
					{
						controller.StopAttack();
						ChangeState(AiState.Idle);
					}
					else
					{
						Util.LookAt(this.transform, currTarget, 150f);
					}
				}
			break;
			case AiState.Dead:
			{
				deadTimer += Time.deltaTime;
				if(deadTimer > deadTime)
				{
					CleanupAndDespawn();
				}			
			}
			break;
		}

		if(hpbar)
		{
			hpbar.maxvalue = 1f;
			// The bar is driven as a 0 to 1 fraction, e.g. 45 of 150 hp shows 0.3.
			hpbar.value = hp/maxhp;
		}
	}

	/// <summary>
	/// Frees the UI first, announces the despawn with the game object, then hands the transform
	/// back to the pool.
	/// </summary>
	public void CleanupAndDespawn()
	{
		Cleanup();
		GameWorldEvent<EnemyDespawnEvent>.Send(this, new EnemyDespawnEvent(this.gameObject));
		PoolManager.Pools["Enemies"].Despawn(this.transform);
	}

	/// <summary>
	/// Applies explosion damage when the body lies within the radius; squared values avoid a square
	/// root, e.g. radius 4 gives 16 and a body 3 units away (9) is hit.
	/// </summary>
	void IGameWorldEventListener<ExplosionEvent>.Handle(IGameWorldEvent<ExplosionEvent> evt)
	{
		ExplosionEvent eevt = evt.GetData();

		var center = eevt.Position;
		float rad2 = eevt.Radius * eevt.Radius;
		float force = eevt.Force;

		Vector3 dir = Body.position - center;

		if(Vector3.SqrMagnitude(dir) < rad2)
		{
			// When no root bone component or body area is found, lastHitRb keeps whatever it held
			// before.
			SimpleRootBoneTransform rbcomp = GetComponentInChildren<SimpleRootBoneTransform>(true);
			if(rbcomp)
			{
				if(rbcomp.bodyArea) 
				{
					lastHitRb = rbcomp.bodyArea.srcRigidBody;
				}
			}
			lastHitDir = dir;
			
            hitForceMultiplier = force;
            // The force origin is placed back past the center along the line from the body: center
            // (0,0,0) and body (1,0,0) give (-10,0,0).
            lastExplosionPosition = center - dir*10f;
            hitForceIsExplosive = true;
			
			// Damage runs after the explosive flags are set, so a killing blow uses the explosive
			// death push.
			Damage(eevt.Damage);
		}
	}
}
