/*
 * Spawns pooled enemies and runs a data-driven spawn sequence. OnEnable starts the Run coroutine,
 * which waits for round data and loading, picks a sequence ID, then steps through its actions:
 * spawning at listed or random points, moving the player, and waiting on time, player movement or
 * all enemies dead. Every spawn registers the enemy with GameWorld and broadcasts the new count,
 * and despawn events remove it again. Run sets flags that Update reads to send
 * NoMoreEnemyLeftEvent once. In ENDLESS and ADVENTURE the sequence repeats forever, raising the
 * difficulty multiplier by 5% after each pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using System.Linq;
using PathologicalGames;

/**
	 * Controls all the zombies.
	 **/

public class ZombieController : MonoBehaviour, IGameWorldEventListener<EnemyDespawnEvent>
{
	/// <summary>
	/// Indexed by the enemy ID in SpawnEnemy, so an ID at or past its length would be out of range.
	/// </summary>
	[SerializeField]
	GameObject[] models;

	/// <summary>
	/// Prefabs are chosen by the enemy data's unittype string: "human", "dog" or "bat".
	/// </summary>
	[SerializeField]
	GameObject humanPrefab;

	[SerializeField]
	GameObject dogPrefab;

	[SerializeField]
	GameObject batPrefab;

	/// <summary>
	/// Countdown read and written only by OldUpdate; Reset sets it back to 0.
	/// </summary>
	float spawntimer;
	/// <summary>
	/// Cap on live enemies: OldUpdate spawns only below it, and Run skips SPAWN actions at or above
	/// it in ENDLESS and ADVENTURE.
	/// </summary>
	const int maxspawn = 10;
	/// <summary>
	/// Remaining spawns for OldUpdate; each spawn there decrements it, and at 0 the timer keeps
	/// being refilled instead of firing.
	/// </summary>
	[HideInInspector]
	public int spawnleft;

	/// <summary>
	/// Written by Run: isLastActionInSpawnSequence_ is set anew at every step, while the other two
	/// are only ever set to true.
	/// </summary>
	private bool isEndOfSpawnSequence_;
	private bool isLastActionInSpawnSequence_;
	private bool isFinishSpawningAllEnemies_;

	/// <summary>
	/// Cache behind the player property, filled on first use.
	/// </summary>
	private Player player_;

	private bool isFinishSpawningAllEnemiesFired;
	private bool isEndOfSpawnSequenceFired;
	/// <summary>
	/// Keeps Update from sending NoMoreEnemyLeftEvent more than once.
	/// </summary>
	private bool isAllEnemiesDeadEventFired;

	/// <summary>
	/// The local is never used; only the access to Instance matters here.
	/// </summary>
	void Awake()
	{
		// Auto init
		ZombieDataResource resource = ZombieDataResource.Instance;
	}

	/// <summary>
	/// Picks a random ID from allowedEnemiesId, minus any in restrictedenemiesid, spawns the
	/// matching prefab from the "Enemies" pool, reskins it with models[id], sets walk or run and
	/// registers it. Example: allowed {0,1,2} with restricted {1} leaves {0,2}, and Range(0,2)
	/// picks index 0 or 1, so ID 0 or 2.
	/// </summary>
	public void SpawnEnemy(Vector3 pos, Quaternion rot, int[] restrictedenemiesid = null, bool shouldRun = false)
	{
		int randomindex;
		int enemyandResid;

		if (restrictedenemiesid != null && restrictedenemiesid.Length > 0)
		{
			// Works on a copy so the removals leave the shared allowed list unchanged.
			List<int> replacedEnemies = new List<int>(GameEnvironment.Instance.allowedEnemiesId);

			foreach (int id in restrictedenemiesid)
			{
				if (replacedEnemies.Contains(id))
				{
					// Remove drops only the first match, so an ID listed twice in allowedEnemiesId
					// would still remain once.
					replacedEnemies.Remove(id);
				}
			}

			// Every allowed ID was restricted, so nothing is spawned.
			if (replacedEnemies.Count == 0)
			{
				Debug.Log("No enemies to spawn");
				return;
			}

			randomindex = UnityEngine.Random.Range(0, replacedEnemies.Count);
			enemyandResid = replacedEnemies[randomindex];
		}
		else
		{
			// The integer Range excludes its upper bound, so the index stays below Count.
			randomindex = UnityEngine.Random.Range(0, GameEnvironment.Instance.allowedEnemiesId.Count);
			enemyandResid = GameEnvironment.Instance.allowedEnemiesId[randomindex];
		}

		GDEEnemyData enemydata = GameData.Instance.GetEnemyData(enemyandResid);

		Transform enemyTransform = null;
		switch (enemydata.unittype)
		{
			case "human":
				enemyTransform = PoolManager.Pools["Enemies"].Spawn(humanPrefab, pos, rot);
				break;
			case "dog":
				enemyTransform = PoolManager.Pools["Enemies"].Spawn(dogPrefab, pos, rot);
				break;
			case "bat":
				enemyTransform = PoolManager.Pools["Enemies"].Spawn(batPrefab, pos, rot);
				break;
			default:
				Debug.Log("Enemy Type Not Found!");
				break;
		}

		GenericController controller = enemyTransform.GetComponent<GenericController>();
		if (controller)
		{
			// The enemy ID doubles as the index into models.
			controller.ReloadModel(models[enemyandResid]);
		}

		Enemy enemy = enemyTransform.GetComponent<Enemy>();


		enemy.movementType = shouldRun ? Enemy.MOVEMENT_TYPE.RUN : Enemy.MOVEMENT_TYPE.WALK;

		enemy.enemydata = enemydata;
		enemy.ChangeState(Enemy.AiState.Moving);

		// Registering first means the count sent in the event already includes this enemy.
		GameWorld.AddEnemy(enemy.gameObject);

		GameWorldEvent<EnemyCounterChangedEvent>.Send(this, new EnemyCounterChangedEvent(GameWorld.EnemiesCount));
	}

	/// <summary>
	/// True when no registered enemy has hp above 0, and also when none are registered;
	/// WaitForEnemyDead and Update poll it every frame.
	/// </summary>
	public bool AllEnemiesDead()
	{
		IEnumerable<GameObject> enemies = GameWorld.Enemies;
		foreach (var en in enemies)
		{
			Enemy enemy = en.GetComponent<Enemy>();
			if (enemy.hp > 0)
			{
				return false;
			}
		}
		return true;
	}

	public void RemoveEnemy(Enemy enemy)
	{
		GameWorld.RemoveEnemy(enemy.gameObject);
	}

	/// <summary>
	/// Runs Cleanup on each registered enemy and returns it to the pool, then empties the list; the
	/// sequence flags and running coroutines are left as they are.
	/// </summary>
	public void Reset()
	{
		IEnumerable<GameObject> enemies = GameWorld.Enemies;
		foreach (var en in enemies)
		{
			Enemy enemy = en.GetComponent<Enemy>();
			enemy.Cleanup();
			PoolManager.Pools["Enemies"].Despawn(enemy.transform);
		}

		GameWorld.ClearEnemyList();
		spawntimer = 0;
	}

	/// <summary>
	/// Timer-based spawning: while the game runs and fewer than maxspawn enemies exist, spawntimer
	/// counts down, and once it reaches 0 with spawns left and the player standing still, one enemy
	/// spawns at a random spawn point.
	/// </summary>
	void OldUpdate()
	{

		// Decrement spawn timer.
		if (!GameController.Instance.IsGameOver)
		{
			// In GameType 2 with survivaltimer under 30, the timer runs three times faster: a 0.02
			// s frame takes 0.06 off.
			if (GameController.Instance.rounddat.GameType == 2 && GameController.Instance.survivaltimer < 30f)
			{
				spawntimer -= Time.deltaTime * 3;
			}
			else
			{
				spawntimer -= Time.deltaTime;
			}

			// You can not spawn, because Limit hit
			if (GameWorld.EnemiesCount < maxspawn)
			{
				// While the player moves or no spawns remain, the timer is held at its full value,
				// so the countdown only really runs once the player stops.
				if (GameController.Instance.player.IsMoving() || spawnleft <= 0)
				{
					spawntimer = GameEnvironment.Instance.GetSpawnTimerForThisPoint();
				} // let it run to zero, start it again, when you can actually spawn new enemies.

				if (spawntimer <= 0 && spawnleft > 0 && !GameController.Instance.player.IsMoving())
				{
					spawnleft--;
					spawntimer = GameEnvironment.Instance.GetSpawnTimerForThisPoint();
					Transform trans = GameEnvironment.Instance.GetRandomEnemySpawnPoint();
					EnemySpawnPoint spawnpt = trans.GetComponent<EnemySpawnPoint>();

					bool shouldrun = false;
					// RANDOM gives even odds, because the integer Range(0, 2) returns only 0 or 1.
					switch (spawnpt.movetype)
					{
						case EnemySpawnPoint.EnemyMoveType.RUN:
							shouldrun = true;
							break;
						case EnemySpawnPoint.EnemyMoveType.WALK:
							shouldrun = false;
							break;
						case EnemySpawnPoint.EnemyMoveType.RANDOM:
							// Randomly decide, you can adjust this to change to number of RUN - WALK enemies.
							if (UnityEngine.Random.Range(0, 2) == 0)
							{
								shouldrun = true;
							}
							else
							{
								shouldrun = false;
							}
							break;
					}

					// NavMesh.samplePosition will try to find a point nearby the origin in the NavMesh.
					// Ideally the spawn point is at where we supposed to be, and it is valid.
					// But if not, we try to find a closest point nearby.
					UnityEngine.AI.NavMeshHit hit;
					// Searches within a radius of 1 across all areas (mask -1); when nothing is
					// found, the raw spawn point is used instead.
					bool hitresult = UnityEngine.AI.NavMesh.SamplePosition(trans.position, out hit, 1.0f, -1);
					if (hitresult)
					{
						SpawnEnemy(hit.position, trans.rotation, spawnpt.restrictedenemiesid, shouldrun);
					}
					else
					{
						SpawnEnemy(trans.position, trans.rotation, spawnpt.restrictedenemiesid, shouldrun);
					}
				}
			}
		}
	}

	public bool IsEndOfSpawnSequence()
	{
		return isEndOfSpawnSequence_;
	}

	public bool IsLastActionInSpawnSequence()
	{
		return isLastActionInSpawnSequence_;
	}

	public bool IsFinishSpawningAllEnemies()
	{
		return isFinishSpawningAllEnemies_;
	}

	//==================================================================
	// New setup for the design of spawn enemy, etc
	//==================================================================

	// debugMode disables the AI of the spawned enemy
	public void SpawnEnemyNew(Vector3 pos, Quaternion rot, string zombieType, string movementType, bool debugMode = false)
	{
		bool shouldrun = false;

		// Looks the type up by name, spawns the matching pooled prefab, reskins it, maps the
		// movement string, initialises difficulty, then registers the enemy and sends the spawn
		// and counter events. A null lookup logs an error and spawns nothing.
		GDEEnemyData enemydata = GameData.Instance.GetEnemyData(zombieType);
		Transform enemyTransform = null;

		if (enemydata == null)
		{
			Debug.LogError("Cannot spawn enemy of type " + zombieType);
			return;
		}

		switch (enemydata.unittype)
		{
			case "human":
				enemyTransform = PoolManager.Pools["Enemies"].Spawn(humanPrefab, pos, rot);
				break;
			case "dog":
				enemyTransform = PoolManager.Pools["Enemies"].Spawn(dogPrefab, pos, rot);
				break;
			case "bat":
				enemyTransform = PoolManager.Pools["Enemies"].Spawn(batPrefab, pos, rot);
				break;
			default:
				Debug.Log("Enemy Type Not Found!");
				break;
		}

		GenericController controller = enemyTransform.GetComponent<GenericController>();
		if (controller)
		{
			// The skin table is keyed by the same zombieType as the enemy data; without a local
			// prefab, the remote prefab is fetched by name.
			GameObject customPrefabToUse = ZombieDataResource.Instance.modelSkinToUse[zombieType].prefab;
			if ( customPrefabToUse == null )
			{
				customPrefabToUse = RemoteResources.GetPrefab(ZombieDataResource.Instance.modelSkinToUse[zombieType].remotePrefabName);
			}

			controller.ReloadModel(customPrefabToUse);
		}

		Enemy enemy = enemyTransform.GetComponent<Enemy>();

		if (debugMode)
		{
			enemy.disableAi = true;
		}

		// Any other string, including null, falls to the default case and gives WALK.
		switch (movementType)
		{
			case "CRAWLING":
				enemy.movementType = Enemy.MOVEMENT_TYPE.CRAWL;
				break;
			case "RUNNING":
				enemy.movementType = Enemy.MOVEMENT_TYPE.RUN;
				break;
			case "WALKING":
			default:
				enemy.movementType = Enemy.MOVEMENT_TYPE.WALK;
				break;
		}

		enemy.enemydata = enemydata;
		enemy.ChangeState(Enemy.AiState.Moving);
		// Difficulty and init run only after enemydata and movementType are set on the enemy.
		enemy.InitDifficulty();
		enemy.InitIfNeeded();

		GameWorld.AddEnemy(enemy.gameObject);
		// EnemySpawnEvent goes out before the counter event, and both go out after registration.
		GameWorldEvent<EnemySpawnEvent>.Send(this, new EnemySpawnEvent(enemy.gameObject));
		GameWorldEvent<EnemyCounterChangedEvent>.Send(this, new EnemyCounterChangedEvent(GameWorld.EnemiesCount));
	}

	/// <summary>
	/// Used for SPAWN actions with no listed points. It searches within 1 unit and, unlike
	/// SpawnEnemy, skips the spawn with an error when no NavMesh point is found.
	/// </summary>
	public void SpawnZombieAutoSpawnPt(string movementType, string zombieType)
	{
		Transform trans = GameEnvironment.Instance.GetRandomEnemySpawnPointInGrp();
		Debug.Log(string.Format("Spawning {0} {1} at point {2}", movementType, zombieType, trans.name));
		UnityEngine.AI.NavMeshHit hit;
		bool hitresult = UnityEngine.AI.NavMesh.SamplePosition(trans.position, out hit, 1.0f, -1);
		if (hitresult)
		{
			SpawnEnemyNew(hit.position, trans.rotation, zombieType, movementType);
		}
		else
		{
			Debug.LogError("Unable to find a proper navmesh point to spawn zombie! Did you bake the navmesh properly?");
		}
	}
	/// <summary>
	/// Uses the explicit group and point index with a wider 2-unit search. The log joins the two
	/// numbers as text, so group 1 point 3 prints 13.
	/// </summary>
	public void SpawnZombie(string movementType, string zombieType, int moveGrpNumber, int spawnNumber)
	{
		Debug.Log(string.Format("Spawning {0} {1} at point {2}", movementType, zombieType, moveGrpNumber + "" + spawnNumber));
		Transform trans = GameEnvironment.Instance.GetEnemySpawnPoint(moveGrpNumber, spawnNumber);
		UnityEngine.AI.NavMeshHit hit;
		bool hitresult = UnityEngine.AI.NavMesh.SamplePosition(trans.position, out hit, 2.0f, -1);
		if (hitresult)
		{
			SpawnEnemyNew(hit.position, trans.rotation, zombieType, movementType);
		}
		else
		{
			Debug.LogError("Unable to find a proper navmesh point to spawn zombie! Did you bake the navmesh properly?");
		}
	}

	Player player
	{
		get
		{
			// Unity's overloaded == treats a destroyed Player as null, so the search runs again in
			// that case.
			if (player_ == null)
			{
				player_ = FindObjectOfType<Player>();
			}
			return player_;
		}
	}

	public void MovePlayer(int movePtNumber, bool rotateAtDest = true)
	{
		Debug.Log(string.Format("Move player to point {0}", movePtNumber));
		// The move point is recorded in currentMapMovePtNumber even in ADVENTURE, where the actual
		// move is skipped.
		Transform target = GameEnvironment.Instance.LevelDesign.GetMovePt(movePtNumber);
		GameEnvironment.Instance.currentMapMovePtNumber = movePtNumber;

		if(GameController.targetGameMode == GameController.GameMode.ADVENTURE)
		{
			return;
		}
	
		if (player != null)
		{
			player.SetRotateAtDest(rotateAtDest);
			player.SetNewMoveDestPoint(target);
		}
	}

	/// <summary>
	/// Ends at once in ADVENTURE and checks the mode again each frame, so a switch to ADVENTURE
	/// mid-wait also ends it.
	/// </summary>
	public IEnumerator WaitForPlayerMovingDone()
	{
		if (GameController.targetGameMode == GameController.GameMode.ADVENTURE)
		{
			yield break;
		}
	
		Debug.Log("Wait for player moving done");
		while (player.IsMoving())
		{
			if (GameController.targetGameMode == GameController.GameMode.ADVENTURE)
			{
				yield break;
			}
			yield return null;
		}
	}

	public IEnumerator WaitForEnemyDead()
	{
		Debug.Log("Wait for enemy dead");
		while (!AllEnemiesDead())
		{
			yield return null;
		}
	}

	/// <summary>
	/// Sequence engine started from OnEnable. It runs the steps in order, yielding between them,
	/// and in endless modes repeats the whole list.
	/// </summary>
	IEnumerator Run()
	{
		// Wait until the rounddata is ready
		while (GameController.Instance.rounddat == null)
		{
			yield return null;
		}

		// Wait until the loading is finished
		while (LoadingManager.isLoading)
		{
			yield return null;
		}

		// Normal modes use the round's SpawnSequenceID. ENDLESS maps the selected world-map area
		// to a fixed ID, and ADVENTURE always uses one fixed ID.
		string LEVEL_SS = GameController.Instance.rounddat.SpawnSequenceID;

		if (GameController.targetGameMode == GameController.GameMode.ENDLESS)
		{
			WorldMapAreaSelectedEvent.AREA area = PlayingData.Instance.worldMapSelectedArea;
			switch (area)
			{
				case WorldMapAreaSelectedEvent.AREA.CITY_RUIN:
					LEVEL_SS = "mapA_endless1";
					break;
				case WorldMapAreaSelectedEvent.AREA.CRASH_SITE:
					LEVEL_SS = "mapC_endless1";
					break;
				case WorldMapAreaSelectedEvent.AREA.HOSPITAL:		
					LEVEL_SS = "mapB_endless1";
					break;
				default:
					LEVEL_SS = string.Empty;
					Debug.LogError ("No mapping found : " + area + " ZombieController:Run()");
					break;
			}
		}
		else if(GameController.targetGameMode == GameController.GameMode.ADVENTURE)
		{
			LEVEL_SS = "mapA_endless1";
		}

		// Both ENDLESS and ADVENTURE count as endless here, which controls both the outer loop and
		// the finish events.
		bool isEndless = GameController.targetGameMode == GameController.GameMode.ENDLESS || GameController.targetGameMode == GameController.GameMode.ADVENTURE;

		List<Sequence> sequences = GameData.Instance.levelSequences[LEVEL_SS];

		int count = sequences.Count;

		// MOVE_PLAYER actions are counted only during the first pass. In endless modes no move
		// rotates at its destination on that pass. Later passes rotate only if at least 2 moves
		// were counted, so with 3 moves every move from pass two on rotates.
		int trackMoveCounterForEndlessMode = 0;
		bool finishTrackingMoveCounterForEndlessMode = false;

		do // Run sequence 1 times for Normal Mode, infinity for Endless Mode.
		{
			for (int i = 0; i < count; ++i)
			{
				var current = sequences[i];

				// Set before the action runs, so a SPAWN step can tell it is the final one.
				isLastActionInSpawnSequence_ = (i == (count - 1));

				switch (current.action.Value)
				{
					case Sequence.ActionEnumValue.ACTION.SPAWN:
					{
						if ((GameController.targetGameMode == GameController.GameMode.ADVENTURE || GameController.targetGameMode == GameController.GameMode.ENDLESS) && GameWorld.EnemiesCount >= maxspawn)
						{
							break; // Do not spawn because maxspawn limit reached, go on with the next action.
						}

						// A null amount skips the spawn loop entirely.
						int? zombiesToSpawnPerPt = current.s_amount.Value;
						int spawnPtsCount = current.s_spawn_pt.Count;
						Sequence.IntGroupValue[] spawnPts = current.s_spawn_pt.Items;
						// Example: amount 2 with points A and B spawns at A, then B, waits the
						// interval, then spawns at A and B again, giving four zombies, each one
						// frame after the last.
						for (int z = 0; zombiesToSpawnPerPt.HasValue && z < zombiesToSpawnPerPt.Value; z++)
						{
							// Spawn zombie at every pt for 'ZombiePerPt' times.
							if (spawnPtsCount > 0)
							{
								for (int s = 0; s < spawnPtsCount; s++)
								{
									Sequence.IntGroupValue sp = spawnPts[s];
									// Yielding before every single spawn spreads the spawns over
									// frames.
									yield return new WaitForEndOfFrame();
									SpawnZombie(
										current.s_movement.Value, 
										current.s_zombie_type.Value, 
										sp.Get.Value.group, 
										sp.Get.Value.value);
								}
							}
							else
							{
								yield return new WaitForEndOfFrame();
								SpawnZombieAutoSpawnPt(current.s_movement.Value, current.s_zombie_type.Value);
							}

							// Wait interval seconds before next zombie spawn.
							if (current.s_interval_second.Value.HasValue)
							{
								// The interval applies only between rounds, not after the last
								// one.
								if (zombiesToSpawnPerPt.HasValue && z + 1 < zombiesToSpawnPerPt.Value) // All but not the last
								{
									Debug.Log(string.Format("Waiting interval : {0}", current.s_interval_second.Value));
									yield return new WaitForSeconds(current.s_interval_second.Value.Value);
								}
							}
						}

						// Set when the final action is a SPAWN, in endless modes too, which lets
						// Update's all-dead check pass.
						if (IsLastActionInSpawnSequence()) { isFinishSpawningAllEnemies_ = true; }

						// Wait for all zombies dead.
						if (current.s_wait_all_dead.Value == "YES")
						{
							yield return StartCoroutine(WaitForEnemyDead());
						}
					}
					break;

					case Sequence.ActionEnumValue.ACTION.MOVE_PLAYER:
					{
						if (!finishTrackingMoveCounterForEndlessMode)
						{
							trackMoveCounterForEndlessMode++;
						}

						if (isEndless)
						{
							if (finishTrackingMoveCounterForEndlessMode && trackMoveCounterForEndlessMode >= 2)
							{
								MovePlayer(current.mp_pt.Value.Value, true);
							}
							else
							{
								MovePlayer(current.mp_pt.Value.Value, false);
							}
						}
						else
						{
							MovePlayer(current.mp_pt.Value.Value, true);
						}

						// Wait for player move complete.
						if (current.mp_wait_finish.Value != null && current.mp_wait_finish.Value.ToUpper() == "YES")
						{
							yield return StartCoroutine(WaitForPlayerMovingDone());
						}
					}
					break;

					case Sequence.ActionEnumValue.ACTION.WAIT:
					{
						Debug.Log(string.Format("Wait : {0}", current.w_second.Value));
						yield return new WaitForSeconds(current.w_second.Value.Value);
					}
					break;

					case Sequence.ActionEnumValue.ACTION.WAIT_FOR_ENEMY_DEAD:
					{
						yield return StartCoroutine(WaitForEnemyDead());
					}
					break;

					case Sequence.ActionEnumValue.ACTION.WAIT_PLAYER_MOVE:
					{
						yield return StartCoroutine(WaitForPlayerMovingDone());
					}
					break;
				} // end of switch

				// In normal mode, the last action of any kind sets the finish flag and sends
				// FinishSpawningAllEnemiesEvent; endless modes never send it.
				if (IsLastActionInSpawnSequence() && !isEndless)
				{
					isFinishSpawningAllEnemies_ = true;
					GameWorldEvent<FinishSpawningAllEnemiesEvent>.Send(this, new FinishSpawningAllEnemiesEvent());
				}

				// Gives one frame between consecutive actions.
				yield return null;
			}

			if (isEndless)
			{
				// From now on, later passes reuse the move count from the first pass.
				finishTrackingMoveCounterForEndlessMode = true;

				if (GameController.targetGameMode == GameController.GameMode.ENDLESS || GameController.targetGameMode == GameController.GameMode.ADVENTURE)
				{
					// The increase compounds: 1.0 becomes 1.05 after the first pass and 1.1025
					// after the second.
					GameEnvironment.Instance.DifficultyMultiplier *= 1.05f;
				}

				Debug.Log("Endless mode, difficulty has increased! -> " + GameEnvironment.Instance.DifficultyMultiplier);
			}
		}
		while (isEndless);

		// Reached only in normal mode, since the endless loop runs until the coroutine is stopped.
		isEndOfSpawnSequence_ = true;
		GameWorldEvent<EndOfSpawnSequenceEvent>.Send(this, new EndOfSpawnSequenceEvent());
	}

	/// <summary>
	/// Subscribes to despawn events and starts the sequence; OnDisable undoes both and stops every
	/// coroutine on this component.
	/// </summary>
	void OnEnable()
	{
		GameWorldEvent<EnemyDespawnEvent>.AddListener(this);

		Debug.Log("Running spawn sequence engine...");
		StopCoroutine(Run());
		StartCoroutine(Run());
	}

	void OnDisable()
	{
		GameWorldEvent<EnemyDespawnEvent>.RemoveListener(this);

		StopAllCoroutines();
	}

	void Update()
	{
		// After game over, running coroutines are stopped on every frame, including the sequence
		// and any waits.
		if (GameController.Instance.IsGameOver)
		{
			StopAllCoroutines();
			return;
		}

		// Game is not over yet.

		if (!isAllEnemiesDeadEventFired && AllEnemiesDead() && IsFinishSpawningAllEnemies())
		{
			isAllEnemiesDeadEventFired = true;
			GameWorldEvent<NoMoreEnemyLeftEvent>.Send(this, new NoMoreEnemyLeftEvent());
		}
	}

	void IGameWorldEventListener<EnemyDespawnEvent>.Handle(IGameWorldEvent<EnemyDespawnEvent> evt)
	{
		// The despawned enemy is removed by its GameObject, and the reduced count is broadcast.
		GameWorld.RemoveEnemy(evt.GetData().Target);
		GameWorldEvent<EnemyCounterChangedEvent>.Send(this, new EnemyCounterChangedEvent(GameWorld.EnemiesCount));
	}
}
