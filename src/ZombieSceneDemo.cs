/*
 * Keyboard and mouse test harness for a HumanoidController. F3 to F7 step through the attack,
 * walk, hurt, run and crawl styles, and the letter keys trigger the matching actions. A left click
 * sends the raycast hit point as the destination, and arriving there switches the controller to
 * idle.
 */
using UnityEngine;

public class ZombieSceneDemo : MonoBehaviour {

	public HumanoidController controller;

	void Start()
	{
		controller.OnReachDestination += StopAnimating;
	}
	
	void StopAnimating()
	{
		controller.Idle();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.F3))
		{
			controller.NextAttackStyle();
		}
		if (Input.GetKeyDown (KeyCode.F4)) {
			controller.NextWalkStyle();
		}
		if (Input.GetKeyDown (KeyCode.F5)) {
			controller.NextHurtStyle();
		}
		if (Input.GetKeyDown (KeyCode.F6)) {
			controller.NextRunStyle();
		}
		if (Input.GetKeyDown (KeyCode.F7)) {
			controller.NextCrawlStyle();
		}
		if (Input.GetKeyDown (KeyCode.W)) {
			controller.Walk();
		}
		if (Input.GetKeyDown (KeyCode.C)) {
			controller.Crawl();
		}
		if (Input.GetKeyDown (KeyCode.P)) {
			controller.Plank();
		}
		if (Input.GetKeyDown (KeyCode.R)) {
			controller.Run();
		}
		if (Input.GetKeyDown (KeyCode.A)) {
			// The A key toggles the attack: it stops an attack in progress or starts one.
			if(controller.IsAttacking())
			{
				controller.StopAttack();
			}else{
				controller.Attack();
			}
		}
		if (Input.GetKeyDown (KeyCode.D)) {
			controller.Die();
		}
		if (Input.GetKeyDown (KeyCode.I)) {
			controller.Idle();
		}
		if (Input.GetKeyDown (KeyCode.H)) {
			controller.Hurt();
		}
		if(Input.GetKeyDown(KeyCode.Semicolon))
		{
			controller.Reset();
		}
		if (Input.GetMouseButtonDown (0)) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Only clicks that hit a collider set a destination; Camera.main requires a camera
			// tagged MainCamera.
			if(Physics.Raycast(ray, out hit))
			{
				controller.SetDestination(hit.point);
			}
		}
	}
}
