// Stand-in for the Unity engine (UnityEngine): the legacy ParticleEmitter and the ParticleSystem, written from the game's callers.
// Particles are not drawn: the emitter keeps its switch and its particle array, and Simulate moves each particle by its velocity.
namespace UnityEngine
{
	public struct Particle
	{
		Vector3 pos, vel;
		public Vector3 position { get { return pos; } set { pos = value; } }
		public Vector3 velocity { get { return vel; } set { vel = value; } }
	}

	public class ParticleEmitter : Component
	{
		Particle[] particleArray = new Particle[0];
		public bool emit = true;

		public Particle[] particles
		{
			get { return (Particle[])particleArray.Clone(); }
			set { particleArray = value == null ? new Particle[0] : (Particle[])value.Clone(); }
		}
		public void Simulate(float deltaTime)
		{
			for (int i = 0; i < particleArray.Length; i++) particleArray[i].position += particleArray[i].velocity * deltaTime;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
