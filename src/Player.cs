using System;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// The player: hp, the timers that keep shooting, reloading, switching, throwing and melee apart,
/// the walk between move points and the aim at the living enemy nearest the view.
/// </summary>
public class Player : MonoBehaviour
{
    public event Action<float> OnPlayerHPChanged;

    public float maxhp = 100f;
    float hp_;

    /// <summary>
    /// Kept within 0..maxhp; every set is reported to OnPlayerHPChanged.
    /// </summary>
    public float hp
    {
        get { return hp_; }
        set
        {
            hp_ = Mathf.Clamp(value, 0f, maxhp);
            if (OnPlayerHPChanged != null)
            {
                OnPlayerHPChanged(hp_);
            }
        }
    }

    [HideInInspector]
    public FPSController guncontroller;

    // WeaponController sets these from the current weapon.
    [HideInInspector]
    public float bulletdamage;
    [HideInInspector]
    public float reloadTime;
    [HideInInspector]
    public float shootCooldownTime;

    [HideInInspector]
    public float reloadTimer;
    [HideInInspector]
    public float shootTimer;
    // After a kill the aim waits this long before it turns to the next enemy.
    [HideInInspector]
    public float autoaimlagtimer;

    public float switchTime = 0.5f;
    public float grenadeThrowTime = 0.5f;
    public float meleeSwingTime = 0.5f;
    public float meleeRange = 2.5f;
    public float moveSpeed = 4f;
    public float turnSpeed = 360f;
    public float eyeHeight = 1.6f;
    public float shotRange = 100f;
    public GameObject grenadePrefab;
    public float grenadeFlightTime = 1f;
    public float reviveExplosionRadius = 10f;
    public float reviveExplosionDamage = 1000f;

    float switchTimer;
    float grenadeTimer;
    float meleeTimer;
    Transform moveDest;
    bool rotateAtDest;
    Enemy target;

    Vector3 Eye { get { return transform.position + Vector3.up * eyeHeight; } }

    WeaponBehavior Weapon { get { return guncontroller.playerWeapons.CurrentWeaponBehaviorComponent; } }

    void Awake()
    {
        guncontroller = GetComponentInChildren<FPSController>();
        hp_ = maxhp;
    }

    /// <summary>
    /// Full hp, no action running, standing on the environment's current (starting) move point.
    /// </summary>
    public void Reset()
    {
        hp = maxhp;
        reloadTimer = shootTimer = autoaimlagtimer = switchTimer = grenadeTimer = meleeTimer = 0f;
        moveDest = null;
        target = null;
        Transform start = GameEnvironment.Instance.GetCurrentMovePoint();
        transform.position = start.position;
        transform.rotation = start.rotation;
    }

    public bool IsMoving() { return moveDest != null; }
    public bool IsReloading() { return reloadTimer > 0f; }
    public bool IsShootOnCooldown() { return shootTimer > 0f; }
    public bool IsSwitchingWeapon() { return switchTimer > 0f; }
    public bool IsThrowingGrenade() { return grenadeTimer > 0f; }
    public bool IsSwingingMeleeWeapon() { return meleeTimer > 0f; }

    public void SetRotateAtDest(bool rotate)
    {
        rotateAtDest = rotate;
    }

    public void SetNewMoveDestPoint(Transform dest)
    {
        moveDest = dest;
    }

    public void SwitchCooldown()
    {
        switchTimer = switchTime;
    }

    /// <summary>
    /// The ammo moves from reserve to clip when reloadTime has passed (see Update).
    /// </summary>
    public void Reload()
    {
        reloadTimer = reloadTime;
        if (Weapon)
        {
            Weapon.Reload();
        }
    }

    /// <summary>
    /// One projectile from the eye toward the aimed enemy (straight ahead without one). The hit
    /// zone the ray finds takes the shot's damage; a head zone counts the headshot.
    /// </summary>
    public void Shoot()
    {
        Vector3 eye = Eye;
        Vector3 dir = target != null ? target.ValidBodyTransform.position - eye : transform.forward;
        RaycastHit hit;
        if (!Physics.Raycast(eye, dir, out hit, shotRange))
        {
            return;
        }

        ZombieHead head = hit.collider.GetComponent<ZombieHead>();
        ZombieBody body = hit.collider.GetComponent<ZombieBody>();
        if (head != null)
        {
            head.Damage(bulletdamage);
        }
        else if (body != null)
        {
            body.Damage(bulletdamage);
        }
    }

    /// <summary>
    /// Tosses a grenade from the "Enemies" pool (the game's one pool) so that it lands on the aimed
    /// enemy after grenadeFlightTime; its fuse and the explosion are the Grenade's.
    /// </summary>
    public void Grenade()
    {
        grenadeTimer = grenadeThrowTime;
        Vector3 from = Eye + transform.forward * 0.5f;
        Vector3 to = target != null ? target.transform.position : transform.position + transform.forward * 10f;
        Transform grenade = PoolManager.Pools["Enemies"].Spawn(grenadePrefab, from, transform.rotation);
        grenade.GetComponent<Rigidbody>().velocity = (to - from) / grenadeFlightTime - Physics.gravity * (0.5f * grenadeFlightTime);
        GameWorldEvent<PlayerTossGrenadeEvent>.Send(this, new PlayerTossGrenadeEvent());
    }

    /// <summary>
    /// Called every frame the melee button is held: a new swing starts when the last one is over
    /// and hits the nearest living enemy within meleeRange with the weapon's damage.
    /// </summary>
    public void MeleeAttackStart()
    {
        if (GameController.Instance.IsGameOver || meleeTimer > 0f || IsReloading() || IsThrowingGrenade() || IsSwitchingWeapon())
        {
            return;
        }

        meleeTimer = meleeSwingTime;
        if (Weapon)
        {
            Weapon.Melee();
        }
        GameObject near = GameWorld.GetClosestEnemy(transform.position, e => e.activeSelf && e.GetComponent<Enemy>().hp > 0f);
        if (near != null && (near.transform.position - transform.position).sqrMagnitude < meleeRange * meleeRange)
        {
            near.GetComponent<Enemy>().Damage(bulletdamage);
        }
    }

    /// <summary>
    /// Releasing the button ends the swing.
    /// </summary>
    public void MeleeAttackStop()
    {
        meleeTimer = 0f;
    }

    /// <summary>
    /// Armor takes the hit first; what it cannot hold comes off hp.
    /// </summary>
    public void Damage(float amt)
    {
        if (hp <= 0f)
        {
            return;
        }

        float absorbed = Mathf.Min(GameData.Instance.armor, amt);
        if (absorbed > 0f)
        {
            GameData.Instance.armor -= absorbed;
        }
        hp -= amt - absorbed;
        GameUi.Instance.BleedFx();
    }

    /// <summary>
    /// Back to full hp (and the protect target too), with a blast that hits every enemy within
    /// reviveExplosionRadius.
    /// </summary>
    public void ReviveWithExplosion()
    {
        hp = maxhp;
        ProtectObject protect = GameController.Instance.protectTarget;
        if (protect != null)
        {
            protect.hp = protect.maxhp;
        }

        EffectsManager.Instance.ExplosionFx(transform.position, transform.rotation);
        GameWorldEvent<ExplosionEvent>.Send(this, new ExplosionEvent(transform.position, reviveExplosionRadius, reviveExplosionDamage, 250));
    }

    void Update()
    {
        float dt = Time.deltaTime;
        shootTimer = Tick(shootTimer, dt);
        switchTimer = Tick(switchTimer, dt);
        grenadeTimer = Tick(grenadeTimer, dt);
        meleeTimer = Tick(meleeTimer, dt);
        autoaimlagtimer = Tick(autoaimlagtimer, dt);
        if (reloadTimer > 0f)
        {
            reloadTimer = Tick(reloadTimer, dt);
            if (reloadTimer <= 0f)
            {
                WeaponController.Instance.ReloadAmmoNow();
            }
        }

        if (moveDest != null)
        {
            Walk(dt);
        }
        else
        {
            Aim();
        }
    }

    static float Tick(float timer, float dt)
    {
        return timer > dt ? timer - dt : 0f;
    }

    void Walk(float dt)
    {
        transform.position = Vector3.MoveTowards(transform.position, moveDest.position, moveSpeed * dt);
        if (transform.position == moveDest.position)
        {
            Debug.Log("Player reached move point " + moveDest.name);
            if (rotateAtDest)
            {
                transform.rotation = moveDest.rotation;
            }
            moveDest = null;
        }
        else
        {
            Util.LookAt(transform, moveDest, turnSpeed);
        }
    }

    /// <summary>
    /// Keeps facing the aimed enemy; once it dies (and autoaimlagtimer has run out) the aim turns to
    /// the living enemy at the smallest angle from the view.
    /// </summary>
    void Aim()
    {
        if (target != null && (target.hp <= 0f || !target.gameObject.activeInHierarchy))
        {
            target = null;
        }

        if (target == null && autoaimlagtimer <= 0f)
        {
            GameObject next = GameWorld.GetClosestAngleEnemy(Eye, transform.forward, Vector3.up, e => e.activeSelf && e.GetComponent<Enemy>().hp > 0f);
            if (next != null)
            {
                target = next.GetComponent<Enemy>();
            }
        }

        if (target != null)
        {
            Util.LookAt(transform, target.transform, turnSpeed);
        }
    }
}
