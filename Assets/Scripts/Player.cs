using UnityEngine;

// The paddle: while the screen is touched it follows the touch along x.
[System.Serializable]
public class Player : MonoBehaviour {

	public virtual void Update()
	{
		if (Input.touchCount > 0)
		{
			Vector3 p = transform.position;
			p.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			transform.position = p;
		}
	}
}
