/*
 * Draws a field of drifting quads straight through Graphics.DrawMesh, with no GameObject per
 * particle. Start checks the material and mass, builds one shared quad mesh and spawns
 * NumParticulates particles at random points in SpawnRegion, each with a fixed drift from a random
 * force. Every Update turns device tilt into a shared offset, moves each particle by its drift
 * plus that offset and draws it. Every few frames, particles that have left BoundaryLimit are
 * wrapped to the opposite edge.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds one particle's state; Acceleration is fixed at creation as force divided by mass, so force
/// (2, 0) with mass 4 gives (0.5, 0, 0).
/// </summary>
public struct Particulate
{
    public Vector3 Acceleration;
    public Vector3 Velocity;
    public Vector3 Position;
    public Vector3 Scale;

    public Particulate(Vector3 position, Vector3 scale, Vector2 force, float mass, ParticulateSystem parent)
    {
        Position = position;
        Scale = scale;
        Acceleration = new Vector3(force.x / mass, force.y / mass, 0);
        Velocity = Vector3.zero;
    }
}

public class ParticulateSystem : MonoBehaviour 
{	
	public Material ParticulateMat;
	public Vector2 AccelerometerInfluence = new Vector2(0.3f, 0.3f);
    public Vector2 AccelerometerThreshold = Vector2.zero;
	public Rect BoundaryLimit;
	public Rect SpawnRegion;

    public int NumParticulates;
    public int BoundaryFrameDelay;
    public float MinForce;
    public float MaxForce;
    public float Mass;
    public float Scale;

	void Start () 
    {
		// Zeroing the count makes Update return at once, so the list and mesh are never needed.
		if(ParticulateMat == null)
        {
            Debug.LogError("Particulate material is null");
            NumParticulates = 0;
            return;
        }

        if(Mass <= 0)
        {
            Debug.LogError("Particulates must have mass greater than 0. Defaulting to 1");
            Mass = 1;
        }

        _particulates = new List<Particulate>();

        _currentFrameDelay = 0;
        _accelOffset = Vector3.zero;
        _accelModifier = 0;

        if(NumParticulates > 0)
        {
            CreatePrefab();
            SetupParticulates();
        }
	}

    void CreatePrefab()
    {
        _particleMesh = new Mesh();
        // Corners at ±1 make each particle 2 × Scale units wide once the TRS scale is applied.
        _particleMesh.vertices = new[]
        {
            new Vector3(-1, -1, 0),
            new Vector3(-1, 1, 0),
            new Vector3(1, -1, 0),
            new Vector3(1, 1, 0)
        };

        _particleMesh.uv = new[]
        {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(1, 0),
            new Vector2(1, 1)
        };

        _particleMesh.normals = new[]
        {
            Vector3.back,
            Vector3.back,
            Vector3.back,
            Vector3.back
        };

        // Two triangles cover the quad; seen from -z they wind clockwise, so the face shows toward
        // -z like the normals.
        _particleMesh.triangles = new[]
        {
            0, 1, 3,
	        0, 3, 2
        };

        _particleMesh.Optimize();
    }

    void SetupParticulates()
    {
        for(int i = 0; i < NumParticulates; i++)
        {
            Particulate particulate = CreateParticulate();
            _particulates.Add(particulate);
        }
    }

    Particulate CreateParticulate()
    {
        // Every particle spawns at this object's z, and since neither drift nor tilt has a z part
        // it stays there.
        Vector3 position = new Vector3(Random.Range(SpawnRegion.xMin, SpawnRegion.xMax), Random.Range(SpawnRegion.yMin, SpawnRegion.yMax), transform.position.z);
        Vector2 force = GetForce();
        Particulate particulate = new Particulate(position, Vector3.one * Scale, force, Mass, this);

        return particulate;
    }

    Vector2 GetForce()
    {
        // A random direction from the square [-1, 1]², normalized, is scaled by a magnitude drawn
        // from [MinForce, MaxForce].
        Vector2 force = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        force.Normalize();

        return force * Random.Range(MinForce, MaxForce);
    }
	
	void Update () 
    {
        if (NumParticulates <= 0)
            return;

        HandleAccelerometerInput();
		
		UpdateParticles();
	}

    /// <summary>
    /// Arrow keys set ±1 per axis before scaling by AccelerometerInfluence; Right wins over Left,
    /// and Down overrides Up when both are held.
    /// </summary>
    void HandleKeyboardInput()
    {
        _accelOffset = Vector3.zero;

        if(Input.GetKey(KeyCode.RightArrow))
        {
            _accelOffset.x = 1;
        }
        else if( Input.GetKey(KeyCode.LeftArrow) )
        {
            _accelOffset.x = -1;
        }

        if(Input.GetKey(KeyCode.UpArrow))
        {
            _accelOffset.y = 1;
        }

        if(Input.GetKey(KeyCode.DownArrow))
        {
            _accelOffset.y = -1;
        }

        _accelOffset.x *= AccelerometerInfluence.x;
        _accelOffset.y *= AccelerometerInfluence.y;
    }

    /// <summary>
    /// Accelerometer axis is based on default orientation of Landscape-Right. Make needed axis adjustements here for orientation changes.
    /// </summary>
    private void HandleAccelerometerInput()
    {
        // LandscapeRight gives +1 and LandscapeLeft -1; any other orientation keeps the last
        // value, which stays 0 from Start until a landscape orientation is seen, and a modifier of
        // 0 cancels all tilt.
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        _accelModifier = 1;
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            _accelModifier = -1;

        Vector3 accelModifierVector = Vector3.zero;
        // Device y drives screen x, and device x negated drives screen y; in LandscapeRight,
        // acceleration (0.2, -0.5) gives (-0.5, -0.2), or (-0.15, -0.06) with the default
        // influence.
        accelModifierVector.x = _accelModifier * Input.acceleration.y;
        accelModifierVector.y = -_accelModifier * Input.acceleration.x;

        accelModifierVector.x = Mathf.Clamp(accelModifierVector.x, -1, 1);
        accelModifierVector.y = Mathf.Clamp(accelModifierVector.y, -1, 1);

        // An axis under the threshold is set to zero rather than left at its last value.
        if (Mathf.Abs(accelModifierVector.x) > AccelerometerThreshold.x)
        {
            _accelOffset.x = accelModifierVector.x * AccelerometerInfluence.x;
        }
        else
            _accelOffset.x = 0; 

        if (Mathf.Abs(accelModifierVector.y) > AccelerometerThreshold.y)
        {
            _accelOffset.y = accelModifierVector.y * AccelerometerInfluence.y;
        }
        else
            _accelOffset.y = 0; 
    }

    void UpdateParticles()
    {
        // Because of the post-increment, wrapping runs once every BoundaryFrameDelay + 2 frames;
        // with a delay of 0 it runs every second frame.
        if(_currentFrameDelay++ > BoundaryFrameDelay)
        {
            _currentFrameDelay = 0;
	        CheckBoundary();
        }

        int numParticulates = _particulates.Count;
        float dt = Time.deltaTime;
        for(int i = 0; i < numParticulates; i++)
        {
            // The list indexer returns a copy of the struct, so changes are made on _particleCopy
            // and then written back.
            _particleCopy = _particulates[i];
            // Velocity is recomputed each frame rather than accumulated, so speed stays constant
            // for a steady tilt and position moves by (accel + tilt) * dt.
            _particleCopy.Velocity = _particleCopy.Acceleration + _accelOffset;
            _particleCopy.Position = _particleCopy.Position + _particleCopy.Velocity * dt;

            _particulates[i] = _particleCopy;

            _transMatrix = Matrix4x4.TRS(_particleCopy.Position, Quaternion.identity, _particleCopy.Scale);
            // DrawMesh renders only for the current frame, so each particle is drawn again every
            // Update, on layer 0 and only by Camera.main.
            Graphics.DrawMesh(_particleMesh, _transMatrix, ParticulateMat, 0, Camera.main);
        }
    }

    /// <summary>
    /// Sends a particle that is past one edge of BoundaryLimit to the opposite edge, one side per
    /// axis; between checks a particle can stay past the limit for several frames.
    /// </summary>
    void CheckBoundary()
    {
        int numParticulates = _particulates.Count;
        for(int i = 0; i < numParticulates; i++)
        {
            _particleCopy = _particulates[i];

            if(_particleCopy.Position.x > BoundaryLimit.xMax)
                _particleCopy.Position.x = BoundaryLimit.xMin;
            else if(_particleCopy.Position.x < BoundaryLimit.xMin)
                _particleCopy.Position.x = BoundaryLimit.xMax;

            if(_particleCopy.Position.y > BoundaryLimit.yMax)
                _particleCopy.Position.y = BoundaryLimit.yMin;
            else if(_particleCopy.Position.y < BoundaryLimit.yMin)
                _particleCopy.Position.y = BoundaryLimit.yMax;

            _particulates[i] = _particleCopy;
        }
    }

    private int _currentFrameDelay;
    private float _accelModifier;
    private Vector3 _accelOffset;

    private Particulate _particleCopy;
    private Matrix4x4 _transMatrix;
    private Mesh _particleMesh;
    private List<Particulate> _particulates;
}
