using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WaveSpawner : ZombieSpawner {
	public float waveTimeout;
	public float waveDelayTimeout;
	private float lastWaveTime;

	private bool waveSpawned;
	private int waveSize;

	public int waveIndex {
		get;
		private set;
	}

	public int waveStartSize = 5;
	public int waveIncreaseAmount = 3;

	public AudioClip newWaveSound;

	#region Unity
	void OnEnable() {
		// Only used for progress before the first wave. SpawnWave sets it again.
		waveSize = waveStartSize;
	}
	#endregion

	protected override void Process() {
		// do not spawn while in cutscene
		if (GameRoot.instance != null && GameRoot.Game.controlsLocked) {
			return;
		}

		// if this is a new wave
		if (!waveSpawned) {
			Debug.Log("WaveSpawner > spawn wave");
			SpawnWave();
			
			waveSpawned = true;
			lastWaveTime = Time.time;
		}

		// check if wave timeout is here
		if (waveSpawned) {
			// still alive? check for timeout
			if (spawnTotal > 0) {
				// Timed-out waves are despawned and count as finished.
				if (Time.time - lastWaveTime >= waveTimeout) {
					Debug.Log("WaveSpawner > despawn " + spawnTotal + " enemies by timeout");
					KillWave();
				}
			} else {
				// delay after wave kill
				if (Time.time - lastWaveTime < waveTimeout) {
					// wave was killed
					// turn lastWaveTime to right value, to start delay countdown
					lastWaveTime = Time.time - waveTimeout;
				} else if (Time.time - lastWaveTime >= waveDelayTimeout + waveTimeout) {
					waveSpawned = false;

					// play sound of a new wave
					audio.PlayOneShot(newWaveSound);
				}
			}
		}
	}

	public void SpawnWave() {
		// update wave size based on wave index
		int newWaveSize = Mathf.Min(waveStartSize + waveIncreaseAmount * waveIndex, maxZombieAmount);
		waveSize = newWaveSize;

		// Spawn can miss its raycast, so fewer zombies may appear than newWaveSize.
		for (int i = 0; i < newWaveSize; i++) {
			Spawn();
		}
	
		waveIndex ++;
	}

	public void KillWave() {
		// foreach zomby spawned, kill them!
		while (zombies.Count > 0) {
			// DespawnSingle removes the entry from the list, so index 0 always moves on.
			DespawnSingle(zombies[0]);
		}
	}

	public float waveProgress {
		get {
			if (isDelayMode) {
				// Goes from 0 when the delay starts to 1 when the next wave is due.
				return 1f - (waveDelayTimeout + waveTimeout - (Time.time - lastWaveTime)) / waveDelayTimeout;
			} else {
				// Share of the wave already gone. For example, 3 of 8 left gives 0.625.
				return 1f - (float)spawnTotal / waveSize;
			}
		}
	}

	public float timeLeft {
		get {
			if (isDelayMode) {
				return Mathf.Max(0f, (waveDelayTimeout + waveTimeout - (Time.time - lastWaveTime)));
			} else {
				return Mathf.Max(0f, waveTimeout - (Time.time - lastWaveTime));
			}
		}
	}

	public bool isDelayMode {
		get {
			// A spawned wave with no zombies left means the delay between waves is running.
			return waveSpawned && spawnTotal == 0;
		}
	}
}
