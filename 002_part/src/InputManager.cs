/*
 * Every frame, casts a ray for each active touch against the "Touchable" layer and sends the
 * touch's phase to the first Touchable component on the object it hits. Static helpers wrap
 * Unity's Input for the first touch or a touch at a given index. A dictionary keyed by fingerId
 * records whether a touch was used by a tap interaction. The tap-flag helpers go through the
 * static instance, so they need a live InputManager whose Start has run.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	/// <summary>
	/// Set in Start and cleared in OnDestroy.
	/// </summary>
	private static InputManager instance;
	
	private Camera mainCamera;
	
	public float Distance = 140;

    /// <summary>
    /// Maps fingerId to the tap-used flag. An entry is reset to false whenever that finger begins a
    /// new touch.
    /// </summary>
    System.Collections.Generic.Dictionary<int, bool> touchUsedByTapInteraction = new System.Collections.Generic.Dictionary<int, bool>();
	
	void Start ()
	{
		mainCamera = Camera.main;
		instance = this;
	}
	
	void OnDestroy ()
	{
		instance = null;
	}
	
	void Update () 
	{
        CheckForTouchCollision();
	}
	
	public static bool IsTouching()
	{
		return Input.touchCount > 0 || Input.GetMouseButton(0);
	}

    public static bool IsDoubleTouch()
    {
        // With a mouse, both the left and right buttons must be held.
        return Input.touchCount > 1 || (Input.GetMouseButton(0) && Input.GetMouseButton(1));
    }
	
	/// <summary>
	/// Reads only the first touch. The mouse is not checked, and Vector3.zero is returned when
	/// there is no touch.
	/// </summary>
	public static Vector3 GetInput()
	{
		if(Input.touchCount > 0)
		{
			return Input.GetTouch(0).position;
		}
        return Vector3.zero;
	}

    public static TouchPhase GetInputPhase()
    {
        if (Input.touchCount == 0)
        {
            // With no touches, Stationary is returned.
            return TouchPhase.Stationary;
        }
        return Input.GetTouch(0).phase;
    }
	
	/// <summary>
	/// Reading an unknown id also adds it, with the value false.
	/// </summary>
	public static bool GetTouchUsedByTapInteraction(int inputId)
    {
        if (!instance.touchUsedByTapInteraction.ContainsKey(inputId))
        {
            instance.touchUsedByTapInteraction.Add(inputId, false);
        }
        return instance.touchUsedByTapInteraction[inputId];
    }

    /// <summary>
    /// Call this to make it so that swiping does not page flip.
    /// </summary>
    public static void SetTouchUsedByTapInteraction(int inputId, bool theValue)
    {
        if (instance.touchUsedByTapInteraction.ContainsKey(inputId))
        {
            instance.touchUsedByTapInteraction[inputId] = theValue;
        }
        else
        {
            instance.touchUsedByTapInteraction.Add(inputId, theValue);
        }

    }
	
	/// <summary>
	/// inputId is an index into the current touches, not a fingerId. Index 2 with two touches
	/// returns Vector3.zero.
	/// </summary>
	public static Vector3 GetInput(int inputId)
	{
		if(Input.touchCount > inputId)
		{
			return Input.GetTouch(inputId).position;
		}
        return Vector3.zero;
	}
	
	public static bool HasInput(int inputId)
	{
		return Input.touchCount > inputId;
	}

    private void CheckForTouchCollision()
    {
        foreach (Touch touch in Input.touches)
        {
            // The reset on Began stops a flag from an earlier touch carrying over when Unity
            // reuses the same fingerId.
            if (touch.phase == TouchPhase.Began) {
                SetTouchUsedByTapInteraction(touch.fingerId, false);
            }

            // Turns the layer index into a bit mask: if "Touchable" is layer 8, the mask is 1 << 8
            // = 256.
            int mask = 1 << LayerMask.NameToLayer("Touchable");
            Ray ray = mainCamera.ScreenPointToRay(touch.position);
            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast(ray, out hit, Distance, mask))
            {
                Touchable t = hit.collider.GetInterfaceComponent<Touchable>();
                if (t != null)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        t.OnTouchBegin(touch.fingerId);
                    }
                    else if (touch.phase == TouchPhase.Ended)
                    {
                        t.OnTouchEnd(touch.fingerId);
                    }
                    else
                    {
                        // Moved, Stationary and Canceled phases all go to OnTouch.
                        t.OnTouch(touch.fingerId);
                    }
                }
            }
        }
    }

}
/// <summary>
/// Finds a component by interface: scans the MonoBehaviours in GetComponents order and returns the
/// first one that is a T, or null if none is.
/// </summary>
public static class InterfaceComponentExtension
{
	public static T GetInterfaceComponent<T>(this GameObject go) where T : class {
        foreach (MonoBehaviour v in go.GetComponents<MonoBehaviour>())
        {
            if (v is T)
            {
                return v as T;
            }
        }
        return null;
	}
	
	public static T GetInterfaceComponent<T>(this Collider c) where T : class {
		return GetInterfaceComponent<T>(c.gameObject);
	}
	
	public static T GetInterfaceComponent<T>(this MonoBehaviour m) where T : class {
		return GetInterfaceComponent<T>(m.gameObject);
	}
	
	public static T GetInterfaceComponent<T>(this Transform t) where T : class {
		return GetInterfaceComponent<T>(t.gameObject);
	}
}
