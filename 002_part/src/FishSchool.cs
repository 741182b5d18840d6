/*
 * Spawns randomly chosen fish prefabs inside this object's box and drifts them along world x at
 * individual speeds. Once SpawnFishes has run, Update moves every fish each frame. When all fish
 * have passed the boundary on the side they swim toward, every fish is put back at its spawn
 * offset from the parent. Positions are measured against the parent transform, so the script needs
 * one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///		Give the affect of a fish school from a prefab.
/// </summary>
public class FishSchool : MonoBehaviour
{
	private struct FishData
	{
		public GameObject Fish;
		public Vector3 OriginalPosition;
		public float Speed;
	}
	
	public int NumFishes;
	public GameObject[] FishPrefabs;
	
	public float MoveSpeed;
	public float MoveSpeedOffset;
	
	public float BoundaryLimit;
	
	List<FishData> _fishes;
	
	bool _spawnedFishes;
	
	void Awake()
	{
		// On bad settings Awake logs and returns before creating the list, so the fish list stays
		// null.
		if (NumFishes < 0)
		{
			Debug.LogError("Fish script needs a positive number.");
			return;
		}
		
		if (FishPrefabs == null || FishPrefabs.Length <= 0)
		{
			Debug.LogError("Need at least one fish prefab for script.");
			return;
		}
		
		_fishes = new List<FishData>();
		_spawnedFishes = false;
	}
	
	void SpawnFishes()
	{
		for (int i = 0; i < NumFishes; ++i)
		{
			int fishIndex = Random.Range(0, FishPrefabs.Length);
			Vector3 spawnPoint = GetSpawnPoint();
			float speed = GetFishSpeed();
			
			FishData nFish = new FishData();
			nFish.Fish = (GameObject) Object.Instantiate(FishPrefabs[fishIndex]);
			nFish.Fish.transform.position = spawnPoint;
			nFish.OriginalPosition = spawnPoint - this.transform.parent.position;
			nFish.Speed = speed;
			
			nFish.Fish.transform.parent = this.transform;
			_fishes.Add(nFish);
		}
		
		_spawnedFishes = true;
	}
	
	float GetFishSpeed()
	{
		// Speed varies uniformly around MoveSpeed; MoveSpeed 2 with offset 0.5 gives speeds from
		// 1.5 to 2.5, and a negative result makes the fish swim left.
		return MoveSpeed + Random.Range(-MoveSpeedOffset, MoveSpeedOffset);
	}
	
	Vector3 GetSpawnPoint()
	{
		// A random point inside the local cube from -0.5 to 0.5 on each axis, so spawns fill this
		// object's scaled and rotated box in world space.
		return this.transform.TransformPoint(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
	}
	
	void Update()
	{
		if (!_spawnedFishes) return;

		MoveFishes();
		if (CheckBoundary())
		{
			ResetFishes();
		}
	}
	
	void MoveFishes()
	{
		for (int i = 0; i < _fishes.Count; ++i)
		{
			_fishes[i].Fish.transform.position += new Vector3(_fishes[i].Speed * Time.deltaTime, 0.0f, 0.0f);
		}
	}
	
	bool CheckBoundary()
	{
		// Starts true and turns false at the first fish still short of its edge, so the school
		// resets only after every fish is past. An empty list counts as past.
		bool reset = true;
		for (int i = 0; i < _fishes.Count; ++i)
		{
			if (_fishes[i].Speed < 0.0f) 
			{
				if (_fishes[i].Fish.transform.position.x 
					> (this.transform.parent.position.x + Mathf.Abs(this.BoundaryLimit) * -1))
				{
					reset = false;
					break;
				}
			}
			else
			{
				if (_fishes[i].Fish.transform.position.x 
					< (this.transform.parent.position.x + Mathf.Abs(this.BoundaryLimit)))
				{
					reset = false;
					break;
				}
			}
		}
		return reset;
	}
	
	void ResetFishes()
	{
		for (int i = 0; i < _fishes.Count; ++i)
		{
			// OriginalPosition is kept relative to the parent, so the reset point moves along with it.
			_fishes[i].Fish.transform.position = _fishes[i].OriginalPosition + this.transform.parent.position;
			
		}
	}
}
