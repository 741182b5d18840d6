/*
 * On each press it casts a ray from TapCamera through the pointer against this object's collider
 * only. On a hit it sends "OnTap" to the target by SendMessage, which is the message DoryAnimator
 * handles.
 */
using UnityEngine;

public class DoryTap : MonoBehaviour
{
    public MonoBehaviour SendMessageTo;
    public Camera TapCamera;

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0) && GetComponent<Collider>().Raycast(TapCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
        {
            SendMessageTo.SendMessage("OnTap");
        }
    }
}
