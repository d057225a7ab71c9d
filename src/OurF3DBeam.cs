using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class OurF3DBeam : MonoBehaviour {

	public LayerMask layerMask;
	public bool OneShot;
	//list of Texture2Ds that constitute the frames of the texture strip. lots of memory increases if each frame is a separate maps rather than using uv offsetting - this is a trade off based on complexity.
	public Texture[] BeamFrames;
	//How often the animated texture should update - this should be much faster than the particle ribbon.
	public float FrameStep;
	//Beam scale - base width in metres by the unit length of the beam.
	public float beamScale;
	//maximum beam length.
	public float MaxBeamLength;
	//Animated or Static UVs
	public bool AnimateUV;
	public float UVTime;
	//ray cast will attach to this.
	public Transform rayImpact;
	//beam effect will attach to this, but only scales the beam width.
	public Transform rayMuzzle;
	
	//beam line renderer cache
	private LineRenderer lineRenderer;
	private RaycastHit hitPoint;
	//This is the current frame of the animated texture.
	private int frameNo;
	//Frame timer internal for animated beams.
	private int FrameTimerID;
	//current beam length, set by PositionBeamEnd.
	private float beamLength = 10;
	
	private float initialBeamOffset;

	// Use this for initialization
	void Awake () {
		//caches the line renderer.
		lineRenderer = GetComponent<LineRenderer>();
		//uses the first frame as the beam texture when the UVs are not animated.
		if(!AnimateUV && BeamFrames.Length > 0) lineRenderer.material.mainTexture = BeamFrames[0];

			// A random start offset per beam, so beams created together don't scroll their UVs in
			// step.
			initialBeamOffset = Random.Range(0.0f, 5.0f);
	}
	void OnEnable(){
		//animates if any.
		if(BeamFrames.Length >1) Animate();
	}
	
	void OnDisable(){
		//gets rid of the frame timer if disabled, to save CPU cycles.
		frameNo = 0;
		
		// Reset to -1 after removing, so a second disable doesn't remove the timer again.
		if(FrameTimerID != -1){
			F3DTime.time.RemoveTimer(FrameTimerID);
			FrameTimerID = -1;
		}
	}
	
	//positions beam, called by any weapon.
	public void PositionBeamEnd(Vector3 hitPoint, bool hitSomething){
		//if it hit something, set the length to how far we got.
		if(hitSomething){
			// The length is the distance from this transform to the hit, so a hit 7 m away gives a
			// 7 m beam.
			beamLength = Vector3.Distance(transform.position, hitPoint);
		}else{
			//if it didn't, use the default beam length.
			beamLength = 10f;
		}
			
		//update the line itself.
			if(lineRenderer != null){
				// Index 1 is the far end of the line; only its z changes.
				lineRenderer.SetPosition(1, new Vector3(0f, 0f, beamLength));
		}
	}
	
	/// <summary>
	/// This wraps back to frame 0 after the last frame; with 4 frames it shows 1, 2, 3 and then
	/// returns to 0.
	/// </summary>
	void OnFrameStep(){
		//on frame step, update the beam texture in use and count upwards to cycle through all the frames.
		lineRenderer.material.mainTexture = BeamFrames[frameNo];
		frameNo++;
		
		if(frameNo == BeamFrames.Length) frameNo = 0;
		
	}
	
	private void Animate(){
		//if there is more than one frame, animate.
		if(BeamFrames.Length > 1){
			
			//update the line texture to be the first frame.
			frameNo = 0;
			lineRenderer.material.mainTexture = BeamFrames[frameNo];
			
			//this sets up the animation by registering with the F3D timer-->
			FrameTimerID = F3DTime.time.AddTimer(FrameStep, BeamFrames.Length -1, OnFrameStep); 
			
			frameNo = 1;
			
		}
		
	}
	
	private void ApplyForce(float force){
		if(hitPoint.rigidbody != null){
			hitPoint.rigidbody.AddForceAtPosition(transform.forward * force, hitPoint.point, ForceMode.VelocityChange);
		}
	}
	
	void Update(){
		
		if(AnimateUV){
			// The offset grows linearly with time at UVTime per second; at t = 3 with UVTime 2 and
			// a start offset of 1.5, it is 7.5.
			lineRenderer.material.SetTextureOffset("_MainTex", new Vector2(Time.time * UVTime + initialBeamOffset, 0));
		}
		
	}
		
} //class end
