using UnityEngine;

/// <summary>
/// Баллы за уничтожение объектов
/// </summary>
public class ScoringObject : MonoBehaviour {
	public delegate void SimpleEventDelegate(ScoringObject self);

	public ScoringObjectType objectType;
	public GameObject activateEffect;
	public Vector3 effectOffset = Vector3.zero;
	public float hitEffectCooldown = 1f;

	public bool useTagFilter = true;
	public string[] tagFilter = new string[] {"Player", "Projectile", "Vehicle"};

	/// <summary>
	/// Time of the last spawned effect. Effects are spaced at least hitEffectCooldown seconds
	/// apart.
	/// </summary>
	private float effectCooldownTimer;

	public bool destroyOnActivate;
	public bool disableOnActivate;

	public bool oneTimeActivation = true;
	[HideInInspector]
	public bool activated;

	public bool activateByPlayerAction;
	/// <summary>
	/// Never set back to true in this class. Once cleared, touch activation stays off for the life
	/// of the component.
	/// </summary>
	private bool activateOnTouch = true;

	public event SimpleEventDelegate onObjectActivated;

	#region Unity
	/// <summary>
	/// Clears activated so an object enabled again can score again.
	/// </summary>
	void OnEnable() {
		activated = false;

		// take action on object destroy
		DestroyableObject obj = GetComponent<DestroyableObject>();

		if (obj != null) {
			// disable activation by touching, since destroyable objects could be activated only by destroying them
			activateOnTouch = false;

			// listen for destroy
			obj.onObjectDestroyed += HandleonObjectDestroyed;
		}

		if (activateByPlayerAction) {
			// disable activation by touching, since this obect should be activated by player using keypress
			activateOnTouch = false;
		}
	}

	void Awake() {
		// Keeps the body still until something pushes it.
		if (rigidbody != null) {
			rigidbody.Sleep();
		}
	}

	/// <summary>
	/// Matches the subscription in OnEnable, so enabling again does not double the destroy handler.
	/// </summary>
	void OnDisable() {
		DestroyableObject obj = GetComponent<DestroyableObject>();
		
		if (obj != null) {
			// disable activation by touching, since destroyable objects could be activated only by destroying them
			activateOnTouch = false;
			
			// stop listening for destroy
			obj.onObjectDestroyed -= HandleonObjectDestroyed;
		}
	}

	/// <summary>
	/// Scores against the destroyer's collider, so the tag filter checks whoever caused the
	/// destruction.
	/// </summary>
	void HandleonObjectDestroyed (DestroyableObject obj, GameObject source)
	{
		ActivateScoringObject(source.collider, transform.position);
	}

	void OnTriggerEnter(Collider other) {
		if (!activateOnTouch || activateByPlayerAction) {
			return;
		}

		ActivateScoringObject(other, transform.position);
	}

	void OnCollisionEnter(Collision collision) {
		if (!activateOnTouch || activateByPlayerAction) {
			return;
		}

		// Uses the first contact point when there is one, and the object's own position otherwise.
		ActivateScoringObject(collision.collider, (collision.contacts.Length == 0) ? transform.position : collision.contacts[0].point);
	}
	#endregion

	/// <summary>
	/// Centre of the collider bounds, which can differ from transform.position when the pivot is
	/// offset.
	/// </summary>
	public Vector3 position {
		get {
			return collider.bounds.center;
		}
	}

	/// <summary>
	/// Активировать объект для подсчета очков
	/// </summary>
	/// <param name="other">Другой collider</param>
	public void ActivateScoringObject(Collider other, Vector3 position) {
		// Without GameRoot nothing can be scored, and a one-time object ignores every activation
		// after the first. With the tag filter off, any collider activates the object.
		if (GameRoot.instance == null || (oneTimeActivation && activated)) {
			return;
		}

		// check if we reach tag filter match
		if (!useTagFilter || (useTagFilter && ProcessTagFilter(other.tag))) {
			// if this object is something hard, generate sound around
			GameRoot.Sound.GenerateSoundForCollider(collider, position, false);

			// call activate event, if any
			if (onObjectActivated != null) {
				// Fires before activated is set. Subscribers still see activated as false, but
				// destroyOnActivate is already fixed.
				onObjectActivated(this);
			}

			// Only these three tags notify the game. With the filter off, other colliders still
			// trigger the sound, event and effects, but score nothing.
			if (other.tag == "Player" || other.tag == "Vehicle" || other.tag == "Projectile") {
				// notify root object, of target contact
				GameRoot.Game.HitScoringObject(this);
			}

			// ставим флаг, что мы активировали объект
			activated = true;
			
			// create activate burst
			if (activateEffect != null) {
				// At the default of 1 second, hits 0.4 s apart spawn one effect, not two.
				if (Time.time - effectCooldownTimer >= hitEffectCooldown) {

					// get spawnPool
					PathologicalGames.SpawnPool pool = GameRoot.Game.defaultSpawnPool;

					Transform effect = pool.Spawn(activateEffect.transform);
					effect.position = position + effectOffset;

					effectCooldownTimer = Time.time;
				}
			}
			
			// Disabling runs OnDisable, and listeners are removed before any destroy below.
			if (disableOnActivate) {
				gameObject.SetActive(false);
			}
			
			// if we need to destroy
			if (destroyOnActivate) {
				Debug.Log("ScoringObject > Destroy scroing object on activate: " + objectType);

				// get spawnPool
				PathologicalGames.SpawnPool pool = GameRoot.Game.defaultSpawnPool;
				
				// Pooled objects go back to the pool. Anything not spawned by it is destroyed.
				if (pool.IsSpawned(transform)) {
					pool.Despawn(transform);
				} else {
					Destroy(gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Process tag filter
	/// </summary>
	/// <returns><c>true</c> if tag filter succeeded</returns>
	/// <param name="targetTag">Target tag.</param>
	bool ProcessTagFilter(string targetTag) {
		// Match is exact and case-sensitive. An empty filter rejects every tag.
		int len = tagFilter.Length;

		for (int i = 0; i < len; i++) {
			// compare if tags match
			if (tagFilter[i] == targetTag) {
				return true;
			}
		}

		return false;
	}



	/// <summary>
	/// Получить имя объекта по типу
	/// </summary>
	/// <returns>The object name by type.</returns>
	/// <param name="objectType">Тип объекта</param>
	public static string GetObjectNameByType(ScoringObjectType objectType) {
		// Every type gets the same name.
		switch (objectType) {
		default:
			return "Something";
		}
	}

	/// <summary>
	/// Получить количество очков в зависимости от типа объекта
	/// </summary>
	/// <returns>The score for object.</returns>
	/// <param name="objectType">Тип объекта</param>
	public static int GetScoreForObject(ScoringObjectType objectType) {
		// Buggy, Helicopter and Nothing score 0. Any type not listed scores 1.
		switch (objectType) {
		case ScoringObjectType.XP:
			return 1;
		case ScoringObjectType.GenericSmall:
			return 2;
		case ScoringObjectType.GenericMedium:
			return 3;
		case ScoringObjectType.GenericLarge:
			return 4;

		case ScoringObjectType.Food:
			return 5;

		case ScoringObjectType.HeartContainer:
			return 10;
		case ScoringObjectType.Buggy:
			return 0;
		case ScoringObjectType.Helicopter:
			return 0;
		case ScoringObjectType.Nothing:
			return 0;
	
		case ScoringObjectType.MetalContainer:
			return 1;
		case ScoringObjectType.TruckVan:
			return 2;
		case ScoringObjectType.Fence:
			return 2;
		case ScoringObjectType.Barrel:
			return 2;
		case ScoringObjectType.Box:
			return 1;
		case ScoringObjectType.CementBlock:
			return 1;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Получить количество XP за попадание
	/// </summary>
	/// <returns>The XP for object.</returns>
	/// <param name="objectType">tObject type.</param>
	public static int GetXPForObject(ScoringObjectType objectType) {
		// Every type gives 1 XP.
		switch (objectType) {
		default:
			return 1;
		}
	}
}
