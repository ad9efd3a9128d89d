using System.Collections.Generic;
using UnityEngine;

// Runs a level of the Game scene: lays out the current level's bricks, keeps a ball in play,
// pauses on the back key, and ends the level when it is won or the lives run out.
[System.Serializable]
public class GameHandeler : MonoBehaviour {

	public Brick mBrickPrefab;
	public Ball mBallPrefab;
	public AudioSource[] mSounds; // 1 hit, 2 brick broken, 3 explosion
	public int mBricksPerRow = 5;

	private int[] mNormalPowerups = {1, 2};
	private int[] mRarePowerups = {3};
	private Preferences mPreferences;
	private Player mPlayer;
	private List<Brick> mBricks = new List<Brick>();
	private List<Ball> mBalls = new List<Ball>();
	private int mBallsActive;
	private bool mPaused;
	private float mPauseStart;
	private float mStartTime;
	private int mPausedTime;

	public virtual void Start()
	{
		mPreferences = (Preferences) GameObject.Find("Preferences").GetComponent(typeof(Preferences));
		mPlayer = (Player) GameObject.Find("Player").GetComponent(typeof(Player));

		// Bricks in rows from the prefab's position, with a 10% gap.
		int[] level = mPreferences.getLevel(mPreferences.getCurrentLevel());
		Vector3 start = mBrickPrefab.transform.position;
		Vector3 size = mBrickPrefab.GetComponent<Collider>().bounds.size;
		for (int i = 0; i < level.Length / 3; i++)
		{
			Vector3 position = new Vector3(start.x + (i % mBricksPerRow) * size.x * 1.1f, start.y, start.z - (i / mBricksPerRow) * size.z * 1.1f);
			Brick brick = Instantiate(mBrickPrefab, position, mBrickPrefab.transform.rotation);
			brick.name = "brick_" + (i + 1);
			BallCollisionTracker tracker = (BallCollisionTracker) brick.transform.Find("trigger").GetComponent(typeof(BallCollisionTracker));
			brick.initialize(level[3 * i], level[3 * i + 1], level[3 * i + 2], tracker);
			mBricks.Add(brick);
		}
		mStartTime = Time.time;
		newBall();
	}

	public virtual void Update()
	{
		// The back key pauses and resumes; the balls are given the whole seconds the pause lasted.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (!mPaused)
			{
				mPauseStart = Time.time;
				foreach (Ball ball in getBalls()) ball.pause();
			}
			else
			{
				int pause = (int) (Time.time - mPauseStart);
				mPausedTime += pause;
				foreach (Ball ball in getBalls()) ball.resume(pause);
			}
			mPaused = !mPaused;
		}
		else if (!mPaused && Input.touchCount > 0)
		{
			foreach (Ball ball in getBalls()) ball.touchClick();
		}
	}

	// A new ball waits on the paddle.
	public virtual void newBall()
	{
		Ball ball = Instantiate(mBallPrefab, mPlayer.transform.position, mBallPrefab.transform.rotation);
		ball.name = "Ball";
		mBalls.Add(ball);
		addBallsActive(1);
	}

	public virtual List<Ball> getBalls()
	{
		mBalls.RemoveAll(b => b == null);
		return mBalls;
	}

	// With no ball left a life is lost; with no life left the current game ends.
	public virtual void addBallsActive(int n)
	{
		mBallsActive += n;
		if (mBallsActive > 0) return;
		int difficulty = mPreferences.getCurrentDifficulty();
		mPreferences.setLife(difficulty, mPreferences.getLife(difficulty) - 1);
		if (mPreferences.getLife(difficulty) > 0) newBall();
		else
		{
			mPreferences.endGame(difficulty);
			Application.LoadLevel("Menu");
		}
	}

	// The level is won when no breakable brick is left active; its time leaves the pauses out.
	public virtual void checkRemainingBricks()
	{
		foreach (Brick brick in mBricks)
			if (brick != null && brick.isActive() && brick.getType() != 2) return;
		int seconds = (int) (Time.time - mStartTime) - mPausedTime;
		mPreferences.setLevelCompleted(mPreferences.getCurrentDifficulty(), mPreferences.getCurrentLevel(), seconds);
		Application.LoadLevel("Menu");
	}

	public virtual void playSound(int n)
	{
		if (mPreferences.isSFXActivated()) mSounds[n - 1].Play();
	}

	public virtual int[] getNormalPowerups() { return mNormalPowerups; }
	public virtual int[] getRarePowerups() { return mRarePowerups; }
}
