/// <summary>
/// The collectible groups, as CollectyCoin.myGroup and the typeNames index use them.
/// </summary>
public static class CollectibleType
{
	public const int normalColl = 0;
	public const int goldColl = 1;
	public const int redColl = 2;
	public const int greenColl = 3;
	public const int brownColl = 4;
}
