using UnityEngine;

// A dropped power-up: it falls toward the paddle, gives its effect to every ball in play when the
// paddle catches it, and is gone once past the paddle.
[System.Serializable]
public class Powerup : MonoBehaviour {

	public int mType; // 1 faster, 2 slower, 3 fireball
	public float mFallSpeed = 4f;
	public float mSpeedStep = 2f;
	private GameHandeler mGameHandeler;
	private Transform mPlayer;

	public virtual void Start()
	{
		mGameHandeler = (GameHandeler) GameObject.Find("GameHandeler").GetComponent(typeof(GameHandeler));
		mPlayer = GameObject.Find("Player").transform;
	}

	public virtual void Update()
	{
		Vector3 p = transform.position;
		p.z -= mFallSpeed * Time.deltaTime;
		transform.position = p;
		if (p.z < mPlayer.position.z - 1f) Destroy(gameObject);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (other.name != "Player") return;
		foreach (Ball ball in mGameHandeler.getBalls())
		{
			if (mType == 1) ball.addSpeed(mSpeedStep);
			else if (mType == 2) ball.addSpeed(-mSpeedStep);
			else ball.setFireball(true);
		}
		Destroy(gameObject);
	}
}
