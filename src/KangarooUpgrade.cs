using UnityEngine;

/// <summary>
/// This component scales the kangaroo adequately depending on the player state.
/// MinSize = MaxSize for constant size.
/// </summary>
[RequireComponent(typeof(KangarooController))]
public class KangarooUpgrade : MonoBehaviour 
{
	/// <summary>
	/// A prefab spawned when the player level changes
	/// </summary>
	public GameObject upgradeEffectPrefab;
	/// <summary>
	/// Scale and speed grow linearly with level over 0 to 50, e.g. level 25 gives scale 1.25 and
	/// speed 6.0.
	/// </summary>
	public float minSize = 0.5f;
	public float maxSize = 2.0f;
	public float minSpeed = 5.0f;
	public float maxSpeed = 7.0f;

	private void OnEnable()
	{
		// Check if the game loop is enabled
		if (GameRoot.instance != null)
		{
			GameRoot.Game.onPlayerLevelChanged += HandleonPlayerLevelChanged;
			// The initial sizing runs without the effect, so enabling does not spawn an upgrade
			// effect.
			ProcessPlayerLevel(GameRoot.Game.level, false);
		}
	}

	void HandleonPlayerLevelChanged ()
	{
		ProcessPlayerLevel(GameRoot.Game.level);
	}

	private void ProcessPlayerLevel(int level, bool withEffect = true)
	{
		// Levels above 50 push size and speed past the max values, since nothing clamps the
		// fraction.
		KangarooController controller = GetComponent<KangarooController>();
		// Update the speed
		controller.moveSpeed = minSpeed + (maxSpeed - minSpeed) * (level/(float)Config.MaxPlayerLevel);

		// Spin with effect
		float scale = minSize + (maxSize - minSize) * (level/(float)Config.MaxPlayerLevel);
		transform.localScale = new Vector3(scale, scale, scale); 
		if (upgradeEffectPrefab != null && withEffect)
		{	
			GameRoot.Game.defaultSpawnPool.Spawn(upgradeEffectPrefab.transform,
			                                     transform.position, transform.rotation);
		}

		Debug.Log("KangarooController > level: " + level + ", speed: " + controller.moveSpeed.ToString("F2")
			+ ", scale: " + scale.ToString("F2"));
	}

	private void OnDisable()
	{
		if (GameRoot.instance != null)
		{
			GameRoot.Game.onPlayerLevelChanged -= HandleonPlayerLevelChanged;
		}
	}
}
