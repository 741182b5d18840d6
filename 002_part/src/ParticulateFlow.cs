/*
 * Keeps the particles of a legacy ParticleEmitter drifting steadily and wraps them across a
 * rectangle so the flow looks endless. OnEnable flattens the existing particles onto the emitter's
 * z, makes their velocities unit length and stores them as base velocities. Update then steps the
 * simulation manually and sets each velocity to its base plus a tilt term. Every frameDelay + 1
 * frames it moves particles that left the rectangle to its opposite side. The stored bases are
 * matched to particles by index.
 */
using UnityEngine;

/// <summary>
///		Evenly spaces out particles to create the affect of flowing particles.
/// </summary>
public class ParticulateFlow : MonoBehaviour
{	
	public int frameDelay = 10;
	public float BaseAccelThreshold = 0.0f;
	/// <summary>
	/// Half-size of the wrap rectangle on x and y, tested against the raw particle position.
	/// </summary>
	public Vector2 particleClamp = new Vector2(16, 14);
	/// <summary>
	/// Distance inside the opposite edge where a wrapped particle reappears.
	/// </summary>
	public Vector2 spawnBuffer = new Vector2(1, 1);
	public Vector3 BaseAcceleration = Vector3.zero;
	public Vector2 AccelerometerInfluence = new Vector2(0.3f, 0.3f);
	public bool AccelerometerDebugInfo = false;
	
	private int frameDelayCount;
	private bool rightWasPressed = false;
	private bool leftWasPressed = false;
	private float accelModifier;
	
	private Vector3[] DefaultVelocities;
	
	void Awake()
	{
		this.frameDelayCount = this.frameDelay;
		this.rightWasPressed = this.leftWasPressed = false;
	}
	
	void OnEnable()
	{
		// One manual step first so the emitter has particles to read; the flattening below only
		// touches particles present at this moment.
		this.GetComponent<ParticleEmitter>().Simulate(Time.deltaTime);
		
		Particle[] particles = this.GetComponent<ParticleEmitter>().particles;
		this.DefaultVelocities = new Vector3[particles.Length];
		
		for (int i = 0; i < particles.Length; ++i)
		{
			particles[i].position = new Vector3(particles[i].position.x, particles[i].position.y, this.transform.position.z);
			particles[i].velocity = new Vector3(particles[i].velocity.x, particles[i].velocity.y, 0);
			// Velocity becomes a unit vector in the x-y plane, so every particle moves at the same
			// base speed.
			particles[i].velocity = particles[i].velocity.normalized;
			
			this.DefaultVelocities[i] = particles[i].velocity;
		}
			
		// The edited array must be assigned back for the changes to reach the emitter.
		this.GetComponent<ParticleEmitter>().particles = particles;
	}
	
	void Update()
	{
		this.GetComponent<ParticleEmitter>().Simulate(Time.deltaTime);
		
		this.HandleAccelerometerInput();
		
		// With frameDelay 10 the counter runs from 10 down to -1, so the wrap runs once every 11
		// frames.
		frameDelayCount--;
		if (frameDelayCount < 0)
		{
			frameDelayCount = frameDelay;
			
			Particle[] particles = this.GetComponent<ParticleEmitter>().particles;
			
			for (int i = 0; i < particles.Length; ++i)
			{
				// do we tell them to reappear
				if (particles[i].position.x > this.particleClamp.x) 
				{
					// Example with particleClamp.x 16, spawnBuffer.x 1 and the emitter at x 0: a
					// particle at 16.5 reappears at -15, and one at -16.5 reappears at 15. The
					// edge tests use plus or minus particleClamp directly, while the reappear
					// point is offset by the emitter position.
					particles[i].position = new Vector3(transform.position.x - particleClamp.x + this.spawnBuffer.x, particles[i].position.y, particles[i].position.z);
				}
				else if (particles[i].position.x < -this.particleClamp.x) 
				{
					particles[i].position = new Vector3(transform.position.x + particleClamp.x - this.spawnBuffer.x, particles[i].position.y, particles[i].position.z);
				}
				
				if (particles[i].position.y > this.particleClamp.y) 
				{
					particles[i].position = new Vector3(particles[i].position.x, transform.position.y - particleClamp.y + this.spawnBuffer.y, particles[i].position.z);
				}
				else if (particles[i].position.y < -particleClamp.y) 
				{
					particles[i].position = new Vector3(particles[i].position.x, transform.position.y + particleClamp.y - this.spawnBuffer.y, particles[i].position.z);
				}
			}
			
			this.GetComponent<ParticleEmitter>().particles = particles;
		}
	}
	
	/// <summary>
	/// Edge-triggered: adds 0.3 to every x velocity when an arrow is first pressed and takes it
	/// back on release, tracked by the two pressed flags.
	/// </summary>
	private void HandleKeyboardInput()
	{
		if (Input.GetKey(KeyCode.RightArrow))
		{
			if (!this.rightWasPressed)
			{
				rightWasPressed = true;
				Particle[] particles = this.GetComponent<ParticleEmitter>().particles;
				
				for (int i = 0; i < particles.Length; ++i) 
				{
					Vector3 temp = new Vector3(0.3f, 0, 0);
					Vector3 nVel = particles[i].velocity + temp;
					particles[i].velocity = nVel;
				}
				
				this.GetComponent<ParticleEmitter>().particles = particles;
			}
		}
		else if (this.rightWasPressed)
		{
			this.rightWasPressed = false;
			Particle[] particles = this.GetComponent<ParticleEmitter>().particles;
				
			for (int i = 0; i < particles.Length; ++i) 
			{
				Vector3 temp = new Vector3(-0.3f, 0, 0);
				Vector3 nVel = particles[i].velocity + temp;
				particles[i].velocity = nVel;
			}
			
			this.GetComponent<ParticleEmitter>().particles = particles;
		}
		
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			if (!this.leftWasPressed)
			{
				this.leftWasPressed = true;
				Particle[] particles = this.GetComponent<ParticleEmitter>().particles;
				
				for (int i = 0; i < particles.Length; ++i) 
				{
					Vector3 temp = new Vector3(-0.3f, 0, 0);
					Vector3 nVel = particles[i].velocity + temp;
					particles[i].velocity = nVel;
				}
				
				this.GetComponent<ParticleEmitter>().particles = particles;
			}
		}
		else if (this.leftWasPressed)
		{
			this.leftWasPressed = false;
			Particle[] particles = this.GetComponent<ParticleEmitter>().particles;
				
			for (int i = 0; i < particles.Length; ++i) 
			{
				Vector3 temp = new Vector3(0.3f, 0, 0);
				Vector3 nVel = particles[i].velocity + temp;
				particles[i].velocity = nVel;
			}
			
			this.GetComponent<ParticleEmitter>().particles = particles;
		}
	}
	
	private void HandleAccelerometerInput()
	{
		if (Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			accelModifier = 1.0f;
		}
		else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
		{
			accelModifier = -1.0f;
		}

		//Handle iPhone/iPad input
		Vector3 acceleration = Vector3.zero;
		// Same landscape mapping as the tilt offset elsewhere: device y drives x and device x
		// drives y, signed by orientation and measured relative to BaseAcceleration.
		acceleration.x = (accelModifier * Input.acceleration.y) - this.BaseAcceleration.x;
		acceleration.y = ((-accelModifier * Input.acceleration.x) - this.BaseAcceleration.y);
		
		acceleration.x = Mathf.Clamp(acceleration.x, -1.0f, 1.0f);
		// Vertical tilt is clamped to 0..1, so only tilt in one direction adds vertical speed.
		acceleration.y = Mathf.Clamp(acceleration.y, 0.0f, 1.0f);
		
		Vector3 accelInfluence = Vector3.zero;
		
		// Tilt at or under BaseAccelThreshold leaves that axis with no influence.
		if (Mathf.Abs(acceleration.x) > this.BaseAccelThreshold)
		{
			accelInfluence.x = acceleration.x * this.AccelerometerInfluence.x;
		}
		
		if (Mathf.Abs(acceleration.y) > this.BaseAccelThreshold)
		{
			accelInfluence.y = acceleration.y * this.AccelerometerInfluence.y;
		}
		
		Particle[] particles = this.GetComponent<ParticleEmitter>().particles;
				
		for (int i = 0; i < particles.Length; ++i) 
		{
			// Velocity is rebuilt from the base each frame instead of accumulated. With influence
			// 0.3, a tilt of 0.5 adds exactly 0.15, and the push ends when the device levels.
			Vector3 temp = this.DefaultVelocities[i] + accelInfluence;
			particles[i].velocity = temp;
		}
		
		this.GetComponent<ParticleEmitter>().particles = particles;
	}
	
	void OnGUI()
	{
		// Debug overlay in the top-left corner showing raw acceleration and device orientation.
		if (this.AccelerometerDebugInfo)
		{
			GUI.Box(new Rect(0f, 0f, 100f, 50f), string.Empty);
			GUI.Label(new Rect(0f, 0f, 100f, 25f), Input.acceleration.ToString());
			GUI.Label(new Rect(0f, 25f, 100f, 25f), Input.deviceOrientation.ToString());
		}
	}
}
