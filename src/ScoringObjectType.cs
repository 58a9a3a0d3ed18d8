/// <summary>
/// ENUM : ScoringObjectType
/// PURPOSE : What a ScoringObject is; scores, tasks and sounds are looked up by it. Nothing is first, so an unset field means nothing.
/// </summary>

public enum ScoringObjectType
{
	Nothing,
	XP,
	GenericSmall,
	GenericMedium,
	GenericLarge,
	Food,
	HeartContainer,
	Buggy,
	Helicopter,
	MetalContainer,
	TruckVan,
	Fence,
	Barrel,
	Box,
	CementBlock,
	Zombie,
}
