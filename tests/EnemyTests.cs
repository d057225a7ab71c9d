/*
 * Tests for enemy controllers (humanoid, dog, bat), their demo harnesses and several small
 * gameplay behaviours. Each test builds objects the way a prefab or scene would and fills private
 * serialized fields by reflection. It then advances the simulated engine with EngineHost.Step or
 * EngineHost.Run and checks animator bools, agent speeds, positions, collider layers and
 * EngineHost.Logs. ModelPrefab, Enemy<T> and HitTarget are combined in that order: build a model,
 * wrap it in an inactive controller, attach a hit target, and only then activate it so Awake sees
 * the finished setup. Most tests end with AssertNoExceptions, and the event bus test removes its
 * own Ping listeners so the static bus holds none of them afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameDataEditor;
using PathologicalGames;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using Xunit;

namespace Tests
{
    /// <summary>Enemy controllers, their demo harnesses and small behaviours, built as their prefabs and scenes would be.</summary>
    public class EnemyTests : World
    {
        // The scene file's part: serialized fields (private ones too) set by reflection.
        static FieldInfo Field(object o, string name)
        {
            // Type.GetField with NonPublic does not return private fields declared on a base
            // class, so the loop climbs BaseType one level at a time until some type declares the
            // name. A name that no type in the chain declares runs t past System.Object to null,
            // and the next GetField call throws a NullReferenceException instead of returning
            // null.
            FieldInfo f = null;
            for (System.Type t = o.GetType(); f == null; t = t.BaseType)
                f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return f;
        }
        /// <summary>
        /// Returns the field's current value, which the caller may use as the target of a further
        /// Set, as Enemy&lt;T&gt; does with the controller's model and properties.
        /// </summary>
        static object Get(object o, string name) => Field(o, name).GetValue(o);
        /// <summary>
        /// Applies each (name, value) pair in order. Because Field also searches static fields and
        /// FieldInfo.SetValue ignores the target object for a static field, the same call can fill
        /// a static such as instance_.
        /// </summary>
        static void Set(object o, params (string name, object value)[] values) { foreach (var (n, v) in values) Field(o, n).SetValue(o, v); }

        static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
        {
            // The child is parented first and positioned second, so localPosition is taken
            // relative to the parent, for example Hips one unit above the model root.
            GameObject c = EngineHost.CreatePrefab(name);
            c.transform.SetParent(parent.transform);
            c.transform.localPosition = localPosition;
            return c;
        }

        // An enemy model: animator states (death 2 s, hurt, a 1 s attack loop with its hit marked at half, idle), root motion
        // proxy, dissolve, smoke, shadow, LOD 0 of the "Hips" mesh with collider and kinematic rigidbody, DeathTransform.
        static GameObject ModelPrefab(string name)
        {
            GameObject m = EngineHost.CreatePrefab(name);
            Animator anim = m.AddComponent<Animator>();
            // The 2 s Death state is the duration the bat test relies on when it expects the slide
            // to DeathTransform to be half done after 1 s.
            anim.AddState("Death", "IsDead", 2f);
            anim.AddState("Hurt", "Hurt", 0.5f);
            // The notifier marks blend value 0 of ATTACK_STYLE at playback 0.5. With a 1 s loop, a
            // hit therefore lands 0.5 s after Attack and again at 1.5 s, which the tests read as
            // 500 → 485 → 470 on the barricade.
            anim.AddState("Attack", "IsAttacking", 1f, new BlendTreeAttackStateNotifier
            {
                blendValueID = "ATTACK_STYLE",
                marks = new[] { new BlendTreeAttackStateNotifier.BlendTreeTimeMark { blendValueMark = 0, playbackTimeMark = 0.5f } }
            });
            // Idle has no bool parameter, so with every flag false the animator rests here. This
            // is why Bools returns an empty array after Reset.
            anim.AddState("Idle", null, 1f);
            m.AddComponent<RootMotionProxy>();
            m.AddComponent<DissolveController>();
            // Hips sits one unit up so that RayHitsBody, cast at height 1, meets its box collider.
            GameObject hips = Child(m, "Hips", Vector3.up);
            // The single LOD entry holds the hips' SkinnedMeshRenderer, the mesh the death tests
            // expect hidden once the dissolve finishes and shown again after Reset.
            m.AddComponent<LODGroup>().SetLODs(new[] { new LOD(0.5f, new Renderer[] { hips.AddComponent<SkinnedMeshRenderer>() }) });
            hips.AddComponent<BoxCollider>();
            // The bone starts kinematic. The humanoid test expects death by force to clear this
            // flag (ragdoll) and Reset to set it again, while the dog test expects it to stay set.
            hips.AddComponent<Rigidbody>().isKinematic = true;
            m.AddComponent<DissolveSmokeEffect>().smoke = Child(m, "Smoke");
            // The shadow takes only X and Z from the hips. After the humanoid runs to (0,0,4), the
            // shadow is therefore expected exactly at (0,0,4), not at the hips' height of 1.
            ShadowPositionToGround shadow = Child(m, "Shadow").AddComponent<ShadowPositionToGround>();
            shadow.trans = shadow.transform;
            shadow.takeXZPositionFromTarget = hips.transform;
            shadow.shadowRenderer = shadow.gameObject.AddComponent<MeshRenderer>();
            // With the enemy at (5,0,0) and no rotation, this local offset is the world point
            // (5,-1,2) the bat's model is expected to reach by the end of its Death state.
            Child(m, "DeathTransform", new Vector3(0, -1, 2));
            return m;
        }

        /// <summary>
        /// SingleUnityLayer keeps its index in the private m_LayerIndex. Index 2 is Unity's
        /// built-in Ignore Raycast layer, which the tests expect on a dead body's collider, with 0
        /// restored by Reset.
        /// </summary>
        static SingleUnityLayer Layer(int index) { var l = new SingleUnityLayer(); Set(l, ("m_LayerIndex", index)); return l; }

        // An inactive enemy that loads its model on Awake: walk 2, run 4, crawl 1, multipliers 1, 3 styles each.
        static T Enemy<T>(GameObject prefab, Vector3 position) where T : GenericController
        {
            // The object is made inactive before the controller is added, so Awake (and the
            // automatic model load) waits until the test calls SetActive(true), after every field
            // below has been filled.
            var go = new GameObject(typeof(T).Name);
            go.transform.position = position;
            go.SetActive(false);
            T c = go.AddComponent<T>();
            var factory = new GameObject("Factory");
            factory.transform.SetParent(go.transform);
            Set(c, ("factory", factory.AddComponent<GameObjectFactory>()));
            // Set works on the model object returned by Get, so these values configure the model
            // held by the controller. ignoreRaycastLayer and defaultLayer are the layers the tests
            // later read back through BodyLayer.
            Set(Get(c, "model"), ("modelPrefab", prefab), ("loadAutomatically", true), ("ignoreRaycastLayer", Layer(2)), ("defaultLayer", Layer(0)));
            object p = Get(c, "properties");
            // The base speeds turn into agent speeds through the multipliers. For example,
            // SetWalkSpeed(1.5) is expected to give 2 × 1.5 = 3, and SetRunSpeed(0.5) gives 4 ×
            // 0.5 = 2.
            Set(p, ("walkSpeed", 2f), ("runSpeed", 4f), ("walkSpeedMultiplier", 1f), ("runSpeedMultiplier", 1f), ("attackSpeedMultiplier", 1f));
            // Only HumanoidController gets a crawl speed and style counts. Three styles per action
            // means the demo's style keys wrap: four presses of the attack-style key from 0 leave
            // ATTACK_STYLE at 1.
            if (c is HumanoidController)
                Set(p, ("crawlSpeed", 1f), ("attackStyleCount", 3), ("walkStyleCount", 3), ("hurtStyleCount", 3), ("runStyleCount", 3), ("crawlStyleCount", 3));
            return c;
        }

        /// <summary>
        /// GetComponentInChildren without an argument skips inactive objects, so this returns the
        /// Animator of the currently active model.
        /// </summary>
        static Animator Anim(GenericController c) => c.GetComponentInChildren<Animator>();
        /// <summary>
        /// Lists which of the seven state bools are set. Tests assert exactly one with Single(), or
        /// none with Empty. Hurt is a trigger-like state checked with InState instead.
        /// </summary>
        static string[] Bools(GenericController c) =>
            new[] { "IsIdling", "IsWalking", "IsRunning", "IsCrawling", "IsPlanking", "IsAttacking", "IsDead" }.Where(Anim(c).GetBool).ToArray();
        static bool InState(GenericController c, string state) => Anim(c).GetCurrentAnimatorStateInfo(0).IsName(state);
        /// <summary>
        /// The first collider under the controller is the Hips box, so this reads the body's layer:
        /// 2 while dead, 0 otherwise.
        /// </summary>
        static int BodyLayer(GenericController c) => c.GetComponentInChildren<Collider>().gameObject.layer;

        // An inactive GameController as Instance.
        static GameController Game()
        {
            // Left inactive so that GameController's own Awake does not run. Each call creates a
            // fresh controller and overwrites instance_, so the latest one is the Instance.
            var go = new GameObject("GameController");
            go.SetActive(false);
            GameController game = go.AddComponent<GameController>();
            Set(game, ("instance_", game));
            return game;
        }

        // A disabled Enemy (AI off) beside the controller; its hits go to a 500 hp protect target, 10 × 1.5 each.
        static ProtectObject HitTarget(GenericController c)
        {
            // Disabled so that Enemy's own AI does not drive the controller. The test only needs
            // its data and multiplier when a hit lands.
            Enemy enemy = c.gameObject.AddComponent<Enemy>();
            enemy.enabled = false;
            enemy.enemydata = new GDEEnemyData();
            // attackdmg 10 with difficultyMult 1.5 makes each landed hit cost the protect target
            // 15 hp.
            enemy.enemydata.LoadFromDict("walker", new Dictionary<string, object> { ["attackdmg"] = 10f });
            enemy.difficultyMult = 1.5f;
            // A new GameController is created here, so calling HitTarget replaces any earlier
            // Instance.
            return Game().protectTarget = new GameObject("Barricade").AddComponent<ProtectObject>();
        }

        /// <summary>
        /// The ray starts 5 units behind and 1 up, heading +Z, so its first hit is the Hips box
        /// when the body is on a raycastable layer. Physics.Raycast's default mask excludes Ignore
        /// Raycast, so a dead body on layer 2 is missed.
        /// </summary>
        static bool RayHitsBody(GenericController c) =>
            Physics.Raycast(c.transform.position + new Vector3(0, 1, -5), Vector3.forward, out RaycastHit hit) && hit.transform.name == "Hips";

        [Fact]
        public void HumanoidMovesHitsDiesWithForceAndIsReusedWithAnotherModel()
        {
            GameObject walker = ModelPrefab("walker");
            var h = Enemy<HumanoidController>(walker, Vector3.zero);
            ProtectObject barricade = HitTarget(h);
            h.gameObject.SetActive(true);
            NavMeshAgent agent = h.GetComponent<NavMeshAgent>();
            Animator anim = Anim(h);
            GameObject model = anim.gameObject;

            // Walk then SetWalkSpeed(1.5) gives 2 × 1.5 = 3. Crawl then uses crawlSpeed 1 with the
            // same walk multiplier, giving 1.5. Plank keeps that speed and the 1.5 multiplier on
            // the animator.
            h.Walk();
            h.SetWalkSpeed(1.5f);
            float walk = agent.speed;
            h.Crawl();
            Assert.Equal((3f, 1.5f), (walk, agent.speed));
            h.Plank();
            // One Step lets the animator parameters update before the planking flag and
            // WALK_SPEED_MULTIPLIER are read.
            EngineHost.Step();
            Assert.Equal((1.5f, "IsPlanking", 1.5f), (agent.speed, Bools(h).Single(), anim.GetFloat("WALK_SPEED_MULTIPLIER")));

            int arrived = 0;
            // Counts OnReachDestination. The run covers 4 units at speed 4 in 1 s, so nothing has
            // fired at 0.5 s and exactly one arrival is expected by 1.5 s.
            h.OnReachDestination += () => arrived++;
            h.Run();
            h.SetDestination(new Vector3(0, 0, 4));
            EngineHost.Run(0.5f);
            Assert.Equal((4f, 0, "IsRunning"), (agent.speed, arrived, Bools(h).Single()));
            EngineHost.Run(1f);
            Assert.Equal((new Vector3(0, 0, 4), 1), (h.transform.position, arrived));
            Assert.True(model.transform.Find("Shadow").position == new Vector3(0, 0, 4));

            // The hit lands at half of each 1 s attack loop, reaching Enemy: 10 × 1.5 off the protect target; the agent stands meanwhile.
            h.Attack();
            // Attack begins at time 0. At 0.4 s no hit yet; at 0.7 s one hit (485); at 1.7 s two
            // hits (470).
            EngineHost.Run(0.4f);
            Assert.Equal(500f, barricade.hp);
            EngineHost.Run(0.3f);
            Assert.Equal(485f, barricade.hp);
            EngineHost.Run(1f);
            Assert.Equal((470f, true), (barricade.hp, agent.isStopped));

            // A forced death goes ragdoll; the dead body takes no rays, smokes, dissolves and loses its shadow at 3.5 s.
            Rigidbody hips = model.GetComponentInChildren<Rigidbody>();
            // The smoke child is expected to be switched on at death and moved onto the hips'
            // position.
            GameObject smoke = model.transform.Find("Smoke").gameObject;
            SkinnedMeshRenderer mesh = model.GetComponentInChildren<SkinnedMeshRenderer>();
            Assert.True(RayHitsBody(h));
            // An impulse of (0,0,3) on the newly non-kinematic hips gives velocity (0,0,3) at the
            // Rigidbody default mass of 1. The animator is expected off, so the bones are left to
            // physics.
            h.DieWithForce(hips, new Vector3(0, 0, 3), ForceMode.Impulse);
            Assert.Equal((false, false, 2, true), (anim.enabled, hips.isKinematic, BodyLayer(h), smoke.activeSelf));
            Assert.True(smoke.transform.position == hips.transform.position);
            Assert.Equal(new Vector3(0, 0, 3), hips.velocity);
            Assert.False(RayHitsBody(h));
            // The shadow's MeshRenderer is still on at 3.4 s and off by 3.6 s, bracketing the 3.5
            // s in the comment above.
            EngineHost.Run(3.4f);
            Assert.True(model.GetComponentInChildren<MeshRenderer>().enabled);
            EngineHost.Run(0.2f);
            Assert.Equal((false, false, false), (mesh.enabled, model.GetComponentInChildren<MeshRenderer>().enabled, smoke.activeSelf));

            // Reset for the pool: animator, bones, layer and mesh back.
            h.Reset();
            // After Reset the model is expected back in its live form: animator on, bones
            // kinematic, layer 0, mesh visible, no state flag set, and rays hitting the body
            // again.
            Assert.Equal((true, true, 0, true), (anim.enabled, hips.isKinematic, BodyLayer(h), mesh.enabled));
            Assert.Empty(Bools(h));
            Assert.True(RayHitsBody(h));

            // Another model: the old one waits inactive outside the enemy and comes back for its prefab's name.
            h.ReloadModel(ModelPrefab("runner"));
            // GetComponentInChildren(true) includes inactive objects, so the name check holds
            // whether or not the new runner model has been activated yet.
            Assert.Equal((false, null, "runner"), (model.activeSelf, model.transform.parent, h.GetComponentInChildren<Animator>(true).name));
            h.ReloadModel(walker);
            // Reloading the walker prefab is expected to reuse the parked instance itself,
            // reparented under the enemy and active again, rather than create a new one.
            Assert.Equal((model, true, h.transform), (Anim(h).gameObject, model.activeSelf, model.transform.parent));
            AssertNoExceptions();
        }

        [Fact]
        public void DogCrawlsAsWalkArrivesOnceHitsAndDiesInPlaceWithoutRagdoll()
        {
            // DogController is not a HumanoidController, so it gets no crawl speed or style counts
            // from Enemy<T>.
            var d = Enemy<DogController>(ModelPrefab("dog"), Vector3.zero);
            ProtectObject barricade = HitTarget(d);
            d.gameObject.SetActive(true);
            NavMeshAgent agent = d.GetComponent<NavMeshAgent>();
            Transform model = Anim(d).transform;
            Rigidbody bone = model.GetComponentInChildren<Rigidbody>();
            SkinnedMeshRenderer mesh = model.GetComponentInChildren<SkinnedMeshRenderer>();

            // Running at 4 × 0.5 = 2. SetWalkSpeed(1.25) does not change the running speed, but
            // Crawl falls back to walking at 2 × 1.25 = 2.5 and logs the fallback.
            d.Run();
            d.SetRunSpeed(0.5f);
            float run = agent.speed;
            d.SetWalkSpeed(1.25f);
            d.Crawl();
            Assert.Equal((2f, 2.5f, "IsWalking", "Dog cannot crawl! Defaulting to walk"), (run, agent.speed, Bools(d).Single(), EngineHost.Logs.Last()));

            // Arrival fires once; the same destination again does not re-arm it.
            int arrived = 0;
            // At 2.5 units per second the 3-unit trip takes 1.2 s, so the dog has arrived by 1.4
            // s. The repeated SetDestination to the same point then leaves the count at 1.
            d.OnReachDestination += () => arrived++;
            d.SetDestination(new Vector3(3, 0, 0));
            EngineHost.Run(1.4f);
            d.SetDestination(new Vector3(3, 0, 0));
            EngineHost.Run(0.2f);
            Assert.Equal((new Vector3(3, 0, 0), 1), (d.transform.position, arrived));

            // The single hit at 0.5 s of the attack loop costs 15, leaving 485.
            d.Attack();
            EngineHost.Run(0.7f);
            Assert.Equal(485f, barricade.hp);
            // Unlike the humanoid's DieWithForce, the dog is expected to ignore the explosion.
            // After 3.6 s its animator is on, the bone is kinematic and still, and the model is at
            // local zero. The body is on layer 2 with its mesh dissolved.
            d.DieWithExplosiveForce(bone, 30f, model.position + Vector3.forward, 5f);
            EngineHost.Run(3.6f);
            Assert.Equal((true, true, Vector3.zero, 2), (Anim(d).enabled, bone.isKinematic, bone.velocity, BodyLayer(d)));
            Assert.Equal((Vector3.zero, false), (model.localPosition, mesh.enabled));
            d.Reset();
            // Reset restores layer 0 and the mesh and clears the dead state.
            Assert.Equal((0, true, false), (BodyLayer(d), mesh.enabled, d.IsDead()));
            AssertNoExceptions();
        }

        [Fact]
        public void BatSlidesToItsDeathTransformOverTheDeathStateAndResetUndoesIt()
        {
            // Placed at (5,0,0) so the DeathTransform target becomes (5,-1,2) in world space.
            var b = Enemy<BatController>(ModelPrefab("bat"), new Vector3(5, 0, 0));
            ProtectObject barricade = HitTarget(b);
            b.gameObject.SetActive(true);
            Transform model = Anim(b).transform;

            b.Crawl();
            // Like the dog, a bat falls back to walking at 2, but it logs a differently worded
            // message.
            Assert.Equal((true, 2f, "Error: Bat cannot crawl! defaulting to walk"), (b.IsWalking, b.GetComponent<NavMeshAgent>().speed, EngineHost.Logs.Last()));
            b.Attack();
            EngineHost.Run(0.7f);
            Assert.Equal(485f, barricade.hp);

            // The 2 s Death state carries the model to DeathTransform (1 down, 2 ahead); a second Die does not restart the slide.
            b.Die();
            // Halfway through the 2 s Death state, z is expected near 1 of the 2 units toward
            // DeathTransform. The second Die at this point must not restart the slide, so it still
            // ends at (5,-1,2) 1.2 s later.
            EngineHost.Run(1f);
            Assert.InRange(model.localPosition.z, 0.9f, 1.1f);
            b.Die();
            EngineHost.Run(1.2f);
            Assert.Equal((new Vector3(5, -1, 2), 2), (model.position, BodyLayer(b)));
            b.Reset();
            // The model's position is checked only after one Step following Reset.
            EngineHost.Step();
            Assert.Equal((Vector3.zero, 0, false), (model.localPosition, BodyLayer(b), b.IsDead()));
            AssertNoExceptions();
        }

        /// <summary>
        /// A plain object with a box collider of the given size, as a solid or, with trigger, as a
        /// trigger volume.
        /// </summary>
        static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger = false)
        {
            var go = new GameObject(name);
            go.transform.position = at;
            BoxCollider box = go.AddComponent<BoxCollider>();
            (box.size, box.isTrigger) = (size, trigger);
            return go;
        }

        // The demo scenes: a camera 10 up looking straight down at a ground box; keys and clicks go through the Input stand-in.
        static void Stage()
        {
            // The camera sits 10 up and is rotated 90° about X, so it looks straight down. The
            // ground box's top face is at y = 0.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 10, 0);
            cam.transform.rotation = Quaternion.Euler(90, 0, 0);
            Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100));
        }

        static void Press(KeyCode key)
        {
            // The key is held for exactly one Step and released afterwards, so one Press is one
            // key event to whatever reads input during that frame.
            EngineHost.SetKey(key, true);
            EngineHost.Step();
            EngineHost.SetKey(key, false);
        }

        // A click at the screen's centre: its ray meets the ground at the origin.
        static void ClickGroundCentre()
        {
            // Sets the pointer, then presses the left mouse button for one Step.
            EngineHost.MousePosition = new Vector3(640, 360, 0);
            Press(KeyCode.Mouse0);
        }

        [Fact]
        public void ZombieSceneDemoKeysDriveTheHumanoidAndAClickSendsItToIdleThere()
        {
            Stage();
            // Starts at (4,0,0), 4 units from the origin where ClickGroundCentre's ray lands.
            var h = Enemy<HumanoidController>(ModelPrefab("walker"), new Vector3(4, 0, 0));
            h.gameObject.SetActive(true);
            new GameObject("Demo").AddComponent<ZombieSceneDemo>().controller = h;
            // One Step lets the demo start; the humanoid is then expected to be idling.
            EngineHost.Step();
            Assert.Equal("IsIdling", Bools(h).Single());

            // Styles cycle modulo the count of 3, starting at 0: F3 ×4 → 1, F4 ×1 → 1, F5 ×2 → 2,
            // F6 ×3 → 0, F7 ×1 → 1. This is the expected array checked for ATTACK, WALK, HURT, RUN
            // and CRAWL styles.
            foreach (var (key, times) in new[] { (KeyCode.F3, 4), (KeyCode.F4, 1), (KeyCode.F5, 2), (KeyCode.F6, 3), (KeyCode.F7, 1) })
                for (int i = 0; i < times; i++) Press(key);
            EngineHost.Step();
            Assert.Equal(new[] { 1f, 1f, 2f, 0f, 1f }, new[] { "ATTACK_STYLE", "WALK_STYLE", "HURT_STYLE", "RUN_STYLE", "CRAWL_STYLE" }.Select(Anim(h).GetFloat));
            foreach (var (key, flag) in new[] { (KeyCode.W, "IsWalking"), (KeyCode.C, "IsCrawling"), (KeyCode.P, "IsPlanking"), (KeyCode.R, "IsRunning") })
            {
                // Each movement key is expected to leave exactly its own state bool set, clearing
                // the previous one.
                Press(key);
                Assert.Equal(flag, Bools(h).Single());
            }

            ClickGroundCentre();
            EngineHost.Run(0.5f);
            Press(KeyCode.I);
            EngineHost.Run(0.5f);
            Assert.InRange(h.transform.position.x, 1.7f, 2.3f);
            Press(KeyCode.R);
            EngineHost.Run(0.6f);
            Assert.True(h.transform.position == Vector3.zero);
            Assert.Equal("IsIdling", Bools(h).Single());

            // A starts an attack and a second A stops it. H is then expected to play Hurt, D to
            // kill (layer 2), and Semicolon to reset (layer 0, IsDead cleared).
            Press(KeyCode.A);
            Assert.True(h.IsAttacking());
            Press(KeyCode.A);
            Press(KeyCode.H);
            Assert.Equal((false, true), (h.IsAttacking(), InState(h, "Hurt")));
            Press(KeyCode.D);
            Assert.Equal(2, BodyLayer(h));
            Press(KeyCode.Semicolon);
            Assert.Equal((0, false), (BodyLayer(h), Anim(h).GetBool("IsDead")));
            AssertNoExceptions();
        }

        [Fact]
        public void DogSceneDemoSetsSpeedsByKeysAndIdlesWhereClicked()
        {
            Stage();
            // Starts 6 units from the origin along -Z.
            var d = Enemy<DogController>(ModelPrefab("dog"), new Vector3(0, 0, -6));
            d.gameObject.SetActive(true);
            new GameObject("Demo").AddComponent<DogSceneDemo>().controller = d;
            NavMeshAgent agent = d.GetComponent<NavMeshAgent>();
            EngineHost.Step();

            // After W and one Equals, the walking speed is 4, twice the base walk of 2. Switching
            // to run then gives 8, twice the base run of 4, and Minus brings it back to 4.
            Press(KeyCode.W);
            Press(KeyCode.Equals);
            Assert.Equal((true, 4f), (d.IsWalking, agent.speed));
            Press(KeyCode.R);
            Assert.Equal((true, 8f), (d.IsRunning, agent.speed));
            Press(KeyCode.Minus);
            Assert.Equal(4f, agent.speed);
            // Running at 4, the 6 units take 1.5 s, within the 1.6 s allowed. The dog is then
            // expected to idle at the origin.
            ClickGroundCentre();
            EngineHost.Run(1.6f);
            Assert.True(d.transform.position == Vector3.zero);
            Assert.Equal("IsIdling", Bools(d).Single());

            Press(KeyCode.A);
            Assert.Equal((true, true), (d.IsAttacking(), InState(d, "Attack")));
            Press(KeyCode.A);
            Press(KeyCode.H);
            Assert.Equal((false, true), (d.IsAttacking(), InState(d, "Hurt")));
            Press(KeyCode.D);
            Assert.True(d.IsDead());
            Press(KeyCode.Semicolon);
            Press(KeyCode.I);
            Assert.Equal("IsIdling", Bools(d).Single());
            AssertNoExceptions();
        }

        [Fact]
        public void WorkshopSceneDemoCyclesModelsWithQ()
        {
            // The controller starts with skins[0]. Each Q is expected to load the next prefab in
            // demo.prefabs, wrapping at the end.
            GameObject[] skins = { ModelPrefab("walker"), ModelPrefab("runner"), ModelPrefab("crawler") };
            var h = Enemy<HumanoidController>(skins[0], Vector3.zero);
            h.gameObject.SetActive(true);
            WorkshopSceneDemo demo = new GameObject("Demo").AddComponent<WorkshopSceneDemo>();
            demo.prefabs = skins.ToList();
            demo.controller = h;
            GameObject first = Anim(h).gameObject;

            var shown = new List<GameObject>();
            for (int i = 0; i < 4; i++)
            {
                Press(KeyCode.Q);
                shown.Add(Anim(h).gameObject);
            }
            // Four presses from walker: runner, crawler, walker, runner. The third entry is the
            // very first model instance, reused, and it is inactive again after the fourth press.
            Assert.Equal(new[] { "runner", "crawler", "walker", "runner" }, shown.Select(g => g.name));
            Assert.Equal((first, false), (shown[2], first.activeSelf));
            Press(KeyCode.D);
            Assert.True(Anim(h).GetBool("IsDead"));
            Press(KeyCode.Semicolon);
            Assert.False(Anim(h).GetBool("IsDead"));
            AssertNoExceptions();
        }

        [Fact]
        public void GrenadeWaitsOutItsFuseAgainstADeadEnemyButGoesOffOnALiveOneAndReturnsToItsPool()
        {
            // GameData and EffectsManager are needed for the explosion to spawn its prefab.
            // SomeEntity listens for the explosion event and logs its position.
            new GameObject("GameData").AddComponent<GameData>();
            new GameObject("Effects").AddComponent<EffectsManager>().explosionPrefab = EngineHost.CreatePrefab("Explosion");
            new GameObject("Listener").AddComponent<SomeEntity>();
            var h = Enemy<HumanoidController>(ModelPrefab("walker"), new Vector3(0, 0, 5));
            // HitTarget gives the humanoid an Enemy component. Its hp is untouched until the
            // second throw, which makes it the dead enemy of the first throw.
            HitTarget(h);
            h.gameObject.SetActive(true);
            SpawnPool pool = new GameObject("GrenadesPool").AddComponent<SpawnPool>();
            GameObject prefab = EngineHost.CreatePrefab("Grenade");
            Grenade g = prefab.AddComponent<Grenade>();
            (g.trail, g.fusetime) = (prefab.AddComponent<TrailRenderer>(), 2f);
            prefab.AddComponent<SphereCollider>().radius = 0.1f;
            prefab.AddComponent<Rigidbody>().useGravity = false;
            // Each throw comes from the pool at (0,1,0) with velocity 10 along +Z and no gravity,
            // straight at the hips box of the enemy standing at z = 5.
            Transform Throw() { Transform t = pool.Spawn(prefab, new Vector3(0, 1, 0), Quaternion.identity); t.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10); return t; }

            Transform first = Throw();
            // The grenade touches the dead enemy well before its 2 s fuse, yet it is still active
            // at 1.9 s. It goes off between 1.9 and 2.1 s, logs the explosion, returns to the pool
            // and leaves an Explosion(Clone) behind.
            EngineHost.Run(1.9f);
            Assert.True(first.gameObject.activeSelf);
            EngineHost.Run(0.2f);
            Assert.Contains("Explosion @ pos : (0.00, 1.00, 4.33)", EngineHost.Logs);
            Assert.True(!first.gameObject.activeSelf && GameObject.Find("Explosion(Clone)"));
            h.GetComponent<Enemy>().hp = 100;
            // With hp 100 the enemy counts as alive. The pool hands back the same despawned
            // instance, and it is expected to go off on contact and despawn within 0.6 s.
            Assert.Same(first, Throw());
            EngineHost.Run(0.6f);
            Assert.False(first.gameObject.activeSelf);

            // one instantiated without a pool waits out its fuse too, then is destroyed
            GameObject loose = Object.Instantiate(prefab, new Vector3(0, 1, 0), Quaternion.identity);
            // This grenade gets no velocity, so it touches nothing. It is still present at 1.9 s
            // and destroyed by 2.1 s.
            EngineHost.Run(1.9f);
            Assert.True(loose);
            EngineHost.Run(0.2f);
            Assert.True(loose == null);
            AssertNoExceptions();
        }

        [Fact]
        public void WorldTextHoldsThenFadesAtTwoPerSecondAndARespawnShowsItAgain()
        {
            SpawnPool pool = new GameObject("TextsPool").AddComponent<SpawnPool>();
            GameObject prefab = EngineHost.CreatePrefab("WorldText");
            WorldText wt = prefab.AddComponent<WorldText>();
            (wt.pwrtext, wt.pwrshadow, wt.fadeaftertime, wt.text) = (Child(prefab, "Text").AddComponent<TextMesh>(), Child(prefab, "Shadow").AddComponent<TextMesh>(), 1f, "+50");
            // fadeaftertime 1: both text meshes stay at alpha 1 until 1 s, and the shadow already
            // shows the text "+50".
            WorldText t = pool.Spawn(prefab, Vector3.zero, Quaternion.identity).GetComponent<WorldText>();
            EngineHost.Run(0.9f);
            Assert.Equal(("+50", 1f, 1f), (t.pwrshadow.text, t.pwrtext.color.a, t.pwrshadow.color.a));
            // At 1.25 s, 0.25 s into the fade at 2 per second, alpha is about 1 − 0.5 = 0.5. By
            // 1.75 s the 1.5 s of fading needed to reach 0 has long passed.
            EngineHost.Run(0.35f);
            Assert.InRange(t.pwrshadow.color.a, 0.3f, 0.6f);
            EngineHost.Run(0.5f);
            Assert.True(t.pwrtext.color.a <= 0);
            pool.Despawn(t.transform);
            // A despawned instance comes back from the pool with full alpha and holds it again for
            // the first 0.9 s.
            Assert.Same(t, pool.Spawn(prefab, Vector3.zero, Quaternion.identity).GetComponent<WorldText>());
            EngineHost.Run(0.9f);
            Assert.Equal((1f, 1f), (t.pwrtext.color.a, t.pwrshadow.color.a));
        }

        // Re-sends every message it hears, from no sender.
        class Echo : MonoBehaviour, IGameWorldEventListener<MessageEvent>
        {
            /// <summary>
            /// Counts how many times this listener has been called.
            /// </summary>
            public int heard;
            /// <summary>
            /// Joins the bus while enabled and leaves it when disabled.
            /// </summary>
            void OnEnable() => GameWorldEvent<MessageEvent>.AddListener(this);
            void OnDisable() => GameWorldEvent<MessageEvent>.RemoveListener(this);
            /// <summary>
            /// Re-sending with a null sender makes every message loop back to this same listener.
            /// Only the bus's depth cut ends the chain.
            /// </summary>
            void IGameWorldEventListener<MessageEvent>.Handle(IGameWorldEvent<MessageEvent> evt) { heard++; GameWorldEvent<MessageEvent>.Send(null, evt); }
        }

        // An event only this test sends, and a listener that counts it, leaves the bus while handling it, or throws.
        class Ping : IGameWorldEvent<Ping> { public Ping GetData() => this; }
        /// <summary>
        /// heard counts calls. leave removes this listener from inside Handle, and fail throws
        /// after counting, so a send can fail part way.
        /// </summary>
        class Pinged : IGameWorldEventListener<Ping>
        {
            public int heard;
            public bool leave, fail;
            public void Handle(IGameWorldEvent<Ping> evt)
            {
                heard++;
                if (leave) GameWorldEvent<Ping>.RemoveListener(this);
                if (fail) throw new System.InvalidOperationException();
            }
        }

        [Fact]
        public void EventBusReachesListenersButNotTheSenderAndCutsACyclicSendTenDeep()
        {
            new GameObject("Entity").AddComponent<SomeEntity>();
            new GameObject("Again").AddComponent<SomeEntityAgain>();
            // Both senders pass null, so every registered listener is eligible.
            GameWorldEvent<ExplosionEvent>.Send(null, new ExplosionEvent(new Vector3(1, 2, 3), 4, 150, 250));
            GameWorldEvent<MessageEvent>.Send(null, new MessageEvent("hi"));
            // The expected log order: SomeEntityAgain's greeting from its creation, then
            // SomeEntity's explosion handler line and the position with two decimals, then its
            // message handler line and the message text.
            Assert.Equal(new[] { "Hello SomeEntityAgain", "Explosion Handler on SomeEntity", "Explosion @ pos : (1.00, 2.00, 3.00)", "Message Handler on SomeEntity", "hi" }, EngineHost.Logs);

            Echo echo = new GameObject("Echo").AddComponent<Echo>();
            // One ping starts the loop. Echo hears it 10 times, the text is logged 11 times (the
            // original plus ten echoes), and exactly one cyclic-call message appears.
            GameWorldEvent<MessageEvent>.Send(null, new MessageEvent("ping"));
            Assert.Equal((10, 11), (echo.heard, EngineHost.Logs.Count(l => l == "ping")));
            Assert.Single(EngineHost.Logs, l => l.EndsWith("Cyclic call Infinite loop detected!"));
            GameWorldEvent<MessageEvent>.Send(null, new MessageEvent("ping"));
            // Sending from echo itself skips echo, so its count stays at 20 and "pong" is the last
            // line logged.
            GameWorldEvent<MessageEvent>.Send(echo, new MessageEvent("pong"));
            Assert.Equal((20, "pong"), (echo.heard, EngineHost.Logs.Last()));

            // one leaving while it handles, one added twice and removed once, and one that threw ten times: all still hear
            Pinged early = new Pinged(), twice = new Pinged(), failing = new Pinged { fail = true }, leaving = new Pinged { leave = true };
            // Listener order: early, twice (added twice), failing, leaving. twice is removed once
            // right after.
            foreach (Pinged p in new[] { early, twice, twice, failing, leaving })
                GameWorldEvent<Ping>.AddListener(p);
            GameWorldEvent<Ping>.RemoveListener(twice);
            // Each of these ten sends is expected to throw the failing listener's exception out of
            // Send.
            for (int i = 0; i < 10; i++)
                Assert.Throws<System.InvalidOperationException>(() => GameWorldEvent<Ping>.Send(null, new Ping()));
            failing.fail = false;
            GameWorldEvent<Ping>.Send(null, new Ping());
            // Expected counts: failing hears all 11 sends, while early, twice and leaving hear one
            // each. The throw stops each of the ten failing sends before early and twice are
            // reached. leaving hears a single send and then has removed itself.
            Assert.Equal((1, 1, 11, 1), (early.heard, twice.heard, failing.heard, leaving.heard));
            // leaving already removed itself; the rest are removed here so no Ping listener stays
            // on the static bus.
            foreach (Pinged p in new[] { early, twice, failing })
                GameWorldEvent<Ping>.RemoveListener(p);
        }

        [Fact]
        public void TriggerZoneWaitsForThePlayerAndTheExitIsMarkedFlaggedAndPausesTheGame()
        {
            // Time.timeScale is read later, so TimeScaleManager exists first. The camera and
            // ObjectiveIndicator give the arrow something to point from.
            GameController game = Game();
            new GameObject("TimeScaleManager").AddComponent<TimeScaleManager>();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            GameObject arrow = new GameObject("Arrow");
            new GameObject("Indicator").AddComponent<ObjectiveIndicator>().arrow = arrow;
            GameObject exit = Box("Exit", new Vector3(5, 0, 5), Vector3.one, true), crate = new GameObject("Crate");
            exit.AddComponent<ExitMarker>();
            // Zone and Walker overlap from the start, but Walker is untagged, so the first Step
            // must leave the zone and the crate alone.
            destroyOnTriggerEnter zone = Box("Zone", new Vector3(-5, 0, 0), Vector3.one, true).AddComponent<destroyOnTriggerEnter>();
            zone.objectsToDelete.Add(crate);
            GameObject walker = Box("Walker", new Vector3(-5, 0, 0), Vector3.one);
            walker.AddComponent<Rigidbody>().useGravity = false;
            EngineHost.Step();
            Assert.True(zone && crate && arrow.activeSelf);
            // With the exit at (5,0,5), the arrow is expected active with a local Z angle of 315
            // degrees, to three decimals.
            Assert.Equal(315f, arrow.transform.localRotation.eulerAngles.z, 3);

            walker.tag = "Player";
            walker.transform.position = new Vector3(5, 0, 5);
            // Once tagged Player and moved into the exit trigger, the walker sets isOnExit.
            EngineHost.Step();
            Assert.True(game.isOnExit);
            walker.transform.position = new Vector3(-5, 0, 0);
            // Back in the zone, the zone and its listed crate are expected destroyed. Leaving the
            // exit clears isOnExit.
            EngineHost.Step();
            Assert.False(zone || crate || game.isOnExit);

            game.isOnExit = true;
            var context = new GameObject("ExitContext").AddComponent<ExitInteractionContext>();
            // Creating ExitInteractionContext is expected to pause (timeScale 0); disabling it
            // restores 1 and clears isOnExit.
            Assert.Equal(0f, Time.timeScale);
            context.gameObject.SetActive(false);
            Assert.Equal((1f, false), (Time.timeScale, game.isOnExit));
            exit.SetActive(false);
            // Once the exit is inactive, the indicator hides its arrow on the next Step.
            EngineHost.Step();
            Assert.False(arrow.activeSelf);
            AssertNoExceptions();
        }

        [Fact]
        public void ScorchLandsOnlyOnTaggedGroundBelowItAndHidesOtherwise()
        {
            GameObject ground = Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
            ground.tag = "Ground";
            var fx = new GameObject("Scorch");
            fx.SetActive(false);
            StickScorchToGround stick = fx.AddComponent<StickScorchToGround>();
            GameObject decal = new GameObject("Decal");
            decal.transform.SetParent(fx.transform);
            (stick.raycastStart, stick.targetToPositionToGround, stick.tagTarget, stick.raycastDistance) = (fx.transform, decal.transform, "Ground", 5f);
            (stick.layerMask.value, stick.yOffsetAboveGroundTarget, stick.yOffsetAboveGroundRaycastStart) = (~0, 0.02f, 0.5f);
            // Toggling inactive and active re-runs the component's enable logic at the new
            // position. The decal must be hidden right away and is shown only if placement
            // succeeds during the next Step.
            bool PlacedFrom(Vector3 at)
            {
                fx.SetActive(false);
                fx.transform.position = at;
                fx.SetActive(true);
                Assert.False(decal.activeSelf);
                EngineHost.Step();
                return decal.activeSelf;
            }
            // From (2,1,3) the ray meets the tagged ground top at y = 0, and the decal is placed
            // 0.02 above it.
            Assert.True(PlacedFrom(new Vector3(2, 1, 3)));
            Assert.True(decal.transform.position == new Vector3(2, 0.02f, 3));
            // x = 30 lies beyond the 20-wide ground, which spans −10 to 10, so nothing is hit and
            // the decal stays hidden.
            Assert.False(PlacedFrom(new Vector3(30, 1, 3)));
            ground.tag = "Untagged";
            // Ground is hit but no longer carries the "Ground" tag, so the decal stays hidden.
            Assert.False(PlacedFrom(new Vector3(2, 1, 3)));
            AssertNoExceptions();
        }

        [Fact]
        public void SyncBoneTransformTakesItsBonesRigidbodyAndFollowsTheBone()
        {
            // The bone manager and the rig's Animator are in place before the zone is enabled.
            new GameObject("BoneTransformManager").AddComponent<BoneTransformManager>();
            var rig = new GameObject("Rig");
            rig.AddComponent<Animator>();
            GameObject head = new GameObject("Head"), zone = new GameObject("HeadZone");
            head.transform.SetParent(rig.transform);
            zone.transform.SetParent(rig.transform);
            Rigidbody bone = head.AddComponent<Rigidbody>();
            bone.isKinematic = true;
            // The zone is inactive while SyncBoneTransform is added, so src is set before the
            // component's enable-time setup looks up its bone.
            zone.SetActive(false);
            zone.AddComponent<SyncBoneTransform>().src = HumanBodyBones.Head;
            zone.SetActive(true);
            // The zone is expected to have picked up the Head's own Rigidbody.
            Assert.Same(bone, zone.GetComponent<SyncBoneTransform>().srcRigidBody);

            // The rig sits at the origin, so the head's local pose is also its world pose, and the
            // zone is expected to match it after one Step.
            head.transform.localPosition = new Vector3(1, 2, 3);
            head.transform.localRotation = Quaternion.Euler(0, 90, 0);
            EngineHost.Step();
            Assert.True(zone.transform.position == new Vector3(1, 2, 3) && zone.transform.rotation == head.transform.rotation);
            AssertNoExceptions();
        }

        [Fact]
        public void HandleHidesNearZeroInfoDisplayReplaysAndWaitForThenDoCountsFrameEnds()
        {
            var slider = new GameObject("Slider").AddComponent<Slider>();
            var handle = new GameObject("Handle");
            Set(slider.gameObject.AddComponent<HideHandleIfZero>(), ("handle", handle));
            // 0.005 is expected to hide the handle and 0.02 to show it again, one Step after each
            // change.
            slider.value = 0.005f;
            EngineHost.Step();
            Assert.False(handle.activeSelf);
            slider.value = 0.02f;
            EngineHost.Step();
            Assert.True(handle.activeSelf);

            // InfoDisplay: nothing without one; else the text, the panel, and both tweens from their start on each call.
            InfoDisplay.Show("nobody");
            // InfoDisplay.Show above ran with no InfoDisplay in the scene, and the test expects it
            // to do nothing and throw nothing.
            GameObject info = new GameObject("Info"), panel = new GameObject("Panel");
            // The panel starts inactive; Show is expected to activate it.
            panel.SetActive(false);
            var text = panel.AddComponent<Text>();
            var bounce = panel.AddComponent<DOTweenAnimation>();
            (bounce.endValueV3, bounce.duration) = (Vector3.one * 2, 0.5f);
            var fade = panel.AddComponent<DOTweenAnimation>();
            (fade.animationType, fade.endValueFloat) = (DOTweenAnimationType.Fade, 0f);
            Set(info.AddComponent<InfoDisplay>(), ("bounceIn", bounce), ("fade", fade), ("panel", panel), ("textInfo", text));
            // The bounce tween takes 0.5 s to reach scale 2 and the fade ends at alpha 0, so after
            // 1.1 s both have finished.
            InfoDisplay.Show("Wave 2");
            EngineHost.Run(1.1f);
            Assert.Equal(("Wave 2", true, new Vector3(2, 2, 2), 0f), (text.text, panel.activeSelf, panel.transform.localScale, text.color.a));
            // A second Show restarts both tweens from their start values, so right after the call
            // the scale is 1 and alpha is 1.
            InfoDisplay.Show("Wave 3");
            Assert.Equal(("Wave 3", Vector3.one, 1f), (text.text, panel.transform.localScale, text.color.a));

            int at = -1, now = Time.frameCount;
            // A count of 0 runs the action at once, in the current frame.
            slider.WaitForThenDo(() => at = Time.frameCount, 0);
            Assert.Equal(now, at);
            // A count of 3 runs it three frames later, which the 0.2 s run covers.
            slider.WaitForThenDo(() => at = Time.frameCount, 3);
            EngineHost.Run(0.2f);
            Assert.Equal(now + 3, at);
            AssertNoExceptions();
        }

        [Fact]
        public void SpawnZombieHereSpawnsADebugZombieThatStaysPutOneSecondAfterStart()
        {
            // Boots the program and starts an arcade game. The run waits up to 5 s for a
            // ZombieController to exist, and the assertion expects one did.
            Program.Boot();
            Program.Begin("arcade", "1");
            Assert.True(EngineHost.Run(5f, () => Object.FindObjectOfType<ZombieController>() != null));
            var here = new GameObject("SpawnZombieHere");
            here.transform.position = new Vector3(7, 0, 9);
            here.AddComponent<SpawnZombieHere>().zombieType = "walker";
            // The debug zombie is told apart by disableAi. SingleOrDefault returns null if there
            // is none and throws if there are several.
            Enemy Spawned() => Object.FindObjectsOfType<Enemy>().SingleOrDefault(e => e.disableAi);
            // Nothing is spawned at 0.9 s. By 2.9 s a walker stands exactly at the spawner's
            // position.
            EngineHost.Run(0.9f);
            Assert.Null(Spawned());
            EngineHost.Run(2f);
            Assert.Equal(("walker", new Vector3(7, 0, 9)), (Spawned().enemydata.Key, Spawned().transform.position));
        }
    }
}
