/*
 * Clamps the sibling UIScrollList every frame to the range _MinPositoin to _MaxPosition. With the
 * defaults 0 and 0.25, a position of 0.4 is scrolled back to 0.25.
 */
using UnityEngine;

public class ScrollListLimiter : MonoBehaviour {
	// Use this for initialization
    float Position;	
    float Timer = 5;
    float Cur_Time;
    public float _MaxPosition = 0.25f;
    public float _MinPositoin = 0;
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        Position = this.GetComponent<UIScrollList>().ScrollPosition;
        if (Position < _MinPositoin)
        {
            this.GetComponent<UIScrollList>().ScrollListTo(_MinPositoin);
        }
        else if(Position > _MaxPosition)
        {
            this.GetComponent<UIScrollList>().ScrollListTo(_MaxPosition);
        }
	}
}
