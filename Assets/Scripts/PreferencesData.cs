using UnityEngine;

// Preferences, its data: the levels, the saved games, the records and the settings,
// kept in PlayerPrefs so that they last from one menu load to the next.
public partial class Preferences {

	private int DIFFICULTIES = 3;

	// The game's levels: each brick a triple of type (0 normal, 2 unbreakable, 3 exploding,
	// 4 invisible), colour and health; the Game scene lays them out in rows.
	private static readonly int[][] LEVELS = {
		new int[] {0,0,1, 0,1,1, 0,2,1, 0,1,1, 0,0,1},
		new int[] {0,0,4, 0,1,2, 0,2,2, 0,1,2, 0,0,4, 2,0,1, 0,2,1, 0,2,1, 0,2,1, 2,0,1},
		new int[] {0,1,1, 0,1,1, 0,1,1, 0,1,1, 0,1,1, 0,2,1, 0,2,1, 3,-1,1, 0,2,1, 0,2,1, 0,0,2, 0,0,2, 0,0,2, 0,0,2, 0,0,2},
		new int[] {4,0,2, 0,1,2, 4,2,2, 0,1,2, 4,0,2, 0,2,2, 4,1,1, 0,0,2, 4,1,1, 0,2,2},
		new int[] {2,1,1, 3,-1,1, 0,0,3, 3,-1,1, 2,1,1, 0,2,2, 0,1,2, 0,0,2, 0,1,2, 0,2,2},
		new int[] {0,0,3, 0,1,3, 0,2,3, 0,1,3, 0,0,3, 4,2,2, 3,-1,1, 4,1,2, 3,-1,1, 4,2,2},
		new int[] {2,0,1, 0,1,4, 0,2,4, 0,1,4, 2,0,1, 3,-1,1, 4,0,2, 3,-1,1, 4,0,2, 3,-1,1, 0,2,3, 0,1,3, 0,0,3, 0,1,3, 0,2,3},
		new int[] {0,2,4, 4,1,3, 3,-1,1, 4,1,3, 0,2,4, 2,0,1, 0,0,4, 0,1,4, 0,0,4, 2,0,1, 3,-1,1, 4,2,3, 0,2,4, 4,2,3, 3,-1,1},
	};

	public virtual void generateLevels() {
		foreach (int[] level in LEVELS) mLevels.Add(level);
	}

	public virtual int getLevelAmount() { return mLevels.length; }

	// The bricks of a level, numbered from 1.
	public virtual int[] getLevel(int level) { return (int[]) mLevels[level - 1]; }

	public virtual void generateSavedData() {
		mSavedData = new int[DIFFICULTIES, getLevelAmount(), 2];
		mHighscores = new int[DIFFICULTIES, 2];
		mLife = new int[DIFFICULTIES];
		for (int d = 0; d < DIFFICULTIES; d++) {
			for (int l = 0; l < getLevelAmount(); l++) {
				mSavedData[d, l, 0] = PlayerPrefs.GetInt("completed_" + d + "_" + l);
				mSavedData[d, l, 1] = PlayerPrefs.GetInt("time_" + d + "_" + l);
			}
			mHighscores[d, 0] = PlayerPrefs.GetInt("recordLevel_" + d);
			mHighscores[d, 1] = PlayerPrefs.GetInt("recordTime_" + d);
			mLife[d] = PlayerPrefs.GetInt("life_" + d, DEFAULT_LIFE);
		}
		mMenuTimesShowed = PlayerPrefs.GetInt("menuTimesShowed");
		mHasRated = PlayerPrefs.GetInt("hasRated") == 1;
		mMusicActivated = PlayerPrefs.GetInt("music", 1) == 1;
		mSFXActivated = PlayerPrefs.GetInt("sfx", 1) == 1;
	}

	// [difficulty, level, 0] is 1 once the level is completed in the current game, [.., 1] its seconds.
	public virtual int[,,] getSavedData() { return mSavedData; }

	// The last level completed in the current game of that difficulty, 0 when none.
	public virtual int getLastLevel(int difficulty) {
		int last = 0;
		for (int l = 0; l < getLevelAmount(); l++) if (mSavedData[difficulty, l, 0] == 1) last = l + 1;
		return last;
	}

	// The seconds of the current game so far.
	public virtual int getTotalTime(int difficulty) {
		int time = 0;
		for (int l = 0; l < getLevelAmount(); l++) if (mSavedData[difficulty, l, 0] == 1) time += mSavedData[difficulty, l, 1];
		return time;
	}

	public virtual string getFormatedTime(int seconds) { return seconds / 60 + ":" + (seconds % 60).ToString("00"); }

	// The best game of that difficulty; a level of 0 means none yet.
	public virtual int getLevelRecord(int difficulty) { return mHighscores[difficulty, 0]; }
	public virtual int getTimeRecord(int difficulty) { return mHighscores[difficulty, 1]; }

	// A level completed in the current game: the next one unlocks, and a better game becomes the record.
	public virtual void setLevelCompleted(int difficulty, int level, int seconds) {
		saveLevel(difficulty, level - 1, 1, seconds);
		int last = getLastLevel(difficulty);
		int time = getTotalTime(difficulty);
		if (last > mHighscores[difficulty, 0] || (last == mHighscores[difficulty, 0] && time < mHighscores[difficulty, 1])) {
			mHighscores[difficulty, 0] = last;
			mHighscores[difficulty, 1] = time;
			PlayerPrefs.SetInt("recordLevel_" + difficulty, last);
			PlayerPrefs.SetInt("recordTime_" + difficulty, time);
		}
	}

	// The current game of that difficulty is over: its levels lock again and the lives are restored.
	public virtual void endGame(int difficulty) {
		for (int l = 0; l < getLevelAmount(); l++) saveLevel(difficulty, l, 0, 0);
		setLife(difficulty, DEFAULT_LIFE);
	}

	private void saveLevel(int difficulty, int l, int completed, int seconds) {
		mSavedData[difficulty, l, 0] = completed;
		mSavedData[difficulty, l, 1] = seconds;
		PlayerPrefs.SetInt("completed_" + difficulty + "_" + l, completed);
		PlayerPrefs.SetInt("time_" + difficulty + "_" + l, seconds);
	}

	public virtual int getLife(int difficulty) { return mLife[difficulty]; }

	public virtual void setLife(int difficulty, int life) {
		mLife[difficulty] = life;
		PlayerPrefs.SetInt("life_" + difficulty, life);
	}

	public virtual bool isSFXActivated() { return mSFXActivated; }

	public virtual void setSFXActivated(bool b) {
		mSFXActivated = b;
		PlayerPrefs.SetInt("sfx", b ? 1 : 0);
	}

	public virtual bool isMusicActivated() { return mMusicActivated; }

	public virtual void setMusicActivated(bool b) {
		mMusicActivated = b;
		PlayerPrefs.SetInt("music", b ? 1 : 0);
	}

	public virtual int getMenuTimesShowed() { return mMenuTimesShowed; }

	public virtual void setMenuTimesShowed(int n) {
		mMenuTimesShowed = n;
		PlayerPrefs.SetInt("menuTimesShowed", n);
	}

	public virtual bool getHasRated() { return mHasRated; }

	public virtual void setHasRated(bool b) {
		mHasRated = b;
		PlayerPrefs.SetInt("hasRated", b ? 1 : 0);
	}

	public virtual bool isFullVersion() { return mFullVersion; }

	public virtual int getCurrentLevel() { return mCurrentLevel; }
	public virtual void setCurrentLevel(int level) { mCurrentLevel = level; }
	public virtual int getCurrentDifficulty() { return mCurrentDifficulty; }
	public virtual void setCurrentDifficulty(int difficulty) { mCurrentDifficulty = difficulty; }
}
