/*
 * Thrown grenade that counts down its fuse each frame and detonates when it runs out, or at once
 * on touching a living enemy. Detonation plays an effect and sends an explosion event with the
 * radius and common grenade damage, then the grenade returns to its pool or is destroyed.
 */
using UnityEngine;
using PathologicalGames;

public class Grenade : MonoBehaviour {

	public float dmgradius;

	SpawnPool sourcepool;

	public float fusetime;
	float fusetimer;

	public TrailRenderer trail;
	
	void OnEnable()
	{
		trail.Clear();
		// A grenade instantiated without a pool gets its full fuse here.
		fusetimer = fusetime;
	}
	
	void OnSpawned (SpawnPool pool)
	{
		fusetimer = fusetime;
		sourcepool = pool;
	}
	
	void OnCollisionEnter(Collision targetCollision)
	{
		GameObject target = targetCollision.gameObject;
		
		// Try find the enemy script in parent hiearchy
		Enemy tempEnemy = target.GetComponentInParent<Enemy>();
		
		// Hitting a dead enemy or any other object leaves the fuse running.
		if(tempEnemy != null && tempEnemy.hp > 0)
		{
			fusetimer = 0f;
		}
	}
	
	private void Detonate() 
	{
		EffectsManager.Instance.ExplosionFx(transform.position, transform.rotation);
		
		GameWorldEvent<ExplosionEvent>.Send(this, new ExplosionEvent(transform.position, dmgradius, GameData.Instance.commondata.GrenadeDamage, 250));
		
		
		if(sourcepool)
			sourcepool.Despawn(gameObject.transform, sourcepool.transform);
		else
			GameObject.Destroy(gameObject);
	}
	
	void Update () {
		
		fusetimer -= Time.deltaTime;
		if(fusetimer <= 0.0f)
		{
			Detonate();
		}
	}
}
