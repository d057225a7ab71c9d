/*
 * Keyboard and mouse test harness for a DogController. Keys set the walk and run speeds, trigger
 * walk, run, die, idle, hurt and reset, and toggle the attack. A left click raycasts into the
 * scene and sends the hit point as the destination, and reaching it switches the dog to idle.
 */
using UnityEngine;

public class DogSceneDemo : MonoBehaviour {

	public DogController controller;
	
	private void Start()
	{
		controller.OnReachDestination += StopAnimating;
	}

	void StopAnimating()
	{
		controller.Idle();
	}

	void Update()
	{
        // Equals sets both walk and run speed to 2; Minus sets both back to 1.
        if (Input.GetKeyDown(KeyCode.Equals))
        {
            this.controller.SetWalkSpeed(2f);
            this.controller.SetRunSpeed(2f);
        }
        if (Input.GetKeyDown(KeyCode.Minus))
        {
            this.controller.SetWalkSpeed(1f);
            this.controller.SetRunSpeed(1f);
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            this.controller.Walk();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            this.controller.Run();
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            // The A key toggles the attack: it stops an attack in progress or starts one.
            if (this.controller.IsAttacking())
            {
                this.controller.StopAttack();
            }
            else
            {
                this.controller.Attack();
            }
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            this.controller.Die();
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            this.controller.Idle();
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            this.controller.Hurt();
        }
        if (Input.GetKeyDown(KeyCode.Semicolon))
        {
            this.controller.Reset();
        }
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Only clicks that hit a collider set a destination; Camera.main requires a camera
            // tagged MainCamera.
            if (Physics.Raycast(ray, out hit))
            {
                this.controller.SetDestination(hit.point);
            }
        }
    }
}
