/// <summary>
/// Holds game-wide tuning constants: scene indices, collision and sound thresholds, tag names,
/// water and ragdoll physics, timers and damage, level and energy tables, and store and leaderboard
/// identifiers. Components in this document read several of them directly, so a change here changes
/// their behavior.
/// </summary>
public class Config
{
	// levels	
	public const int MenuLevelIndex = 1;
	/// <summary>
	/// Shares its value with GameLevelIndexMap1, so the default game scene and the first map use
	/// the same scene index.
	/// </summary>
	public const int GameLevelIndex = 2;
    public const int GameLevelIndexMap1 = 2;
    public const int GameLevelIndexMap2 = 3;
    public const int GameLevelIndexMap3 = 4;
	
	// casual integration
	
	public const float MinCollisionPowerForSound = 0.001f;
	public const float MinCollisionPowerForScore = 0.0001f;
	/// <summary>
	/// ReplaceByRagdoll compares a non-player rigidbody's speed against this value before it swaps
	/// in a ragdoll.
	/// </summary>
	public const float MinCollisionPowerForNonPlayerObject = 5f;
	public const float MaxCollisionRadius = 40f;
	
	public const int MaxSoundsPerFrame = 1;
	/// <summary>
	/// This is a squared value, and 900 corresponds to a distance of 30 units.
	/// </summary>
	public const float MaxSoundDistanceSq = 900;
	
	/// <summary>
	/// Other components here compare tags against the literal "Player", so this constant must stay
	/// equal to it.
	/// </summary>
	public const string PlayerTag = "Player";
	public const string Untagged = "Untagged";
	public const string WaterTag = "WaterVolume";
	public const string ProjectileTag = "Projectile";
	public const string VehicleTag = "Vehicle";
	
	public const float WaterLevel = 2.1f;
	public const float WaterDrag = 1f;
	public const float WaterAngularDrag = 1.5f;
	
	public const float RagdollOffTheGroundPower = 50f;
	/// <summary>
	/// It is applied with ForceMode.VelocityChange, so it sets a speed change that ignores mass.
	/// RagdollInteraction uses it for its push and ReplaceByRagdoll for its spawn impulse.
	/// </summary>
	public const float RagdollPushPower = 150f;
	
	public const float CarPushPower = 10f;
	
	// props
	
	public const int GameplayTimer = 1;
	public const float TimerSpeed = 1;
	public const float TimerBonus = 0.5f;
	
	public const float PlayerDamagePower = 3f;
	public const float NaturalDamagePower = 1;
	
	public const float PlayerBitePower = 20f;
	public const float PlayerHitPower = 50f;
	public const float PlayerPushPower = 150f;
	
	public const float HealPercent = 0.1f;
	public const float ReloadPercent = 0.5f;
	
	public const float IdleTimeSound = 15;
	
	public static int[] LevelXP = new int[]{10, 15, 20, 30, 40, 50, 75, 100};
	public static float[] StarThreshold = new float[]{0.01f, 0.6f, 0.8f};
	
	public const float TotalEnergy = 5f;				// in seconds
	public const float EnergyRefillRate = 1f / 60f;		// as seccond per unit
	
	public const float BasePlayerHealth = 3f;					// hp of player on level 0
	public const float HPBurnRate = 0.025f;
	
	public const int MaxPlayerLevel = 50;

	// pro version
	
    public const string IAP_Rocket = "com.renvoro.goat.commando.rocket";
    public const string IAP_Homing = "com.renvoro.goat.commando.homing";
    public const string IAP_Unlim = "com.renvoro.goat.commando.unlimited";
    public const string IAP_Map2 = "com.renvoro.goat.commando.map2";

    public const string ProVersionUrl = "http://google.com";
    public const float ProVersionTimer = 180f;
	
	public const string LeaderboardIOSID = "com.renvoro.goat.frenzy.highscore";
}
