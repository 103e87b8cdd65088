/// <summary>
/// None means no explosive is due for a match.
/// </summary>
public enum ExplosiveItemType
{
    None,
    Rocket,
    Bomb,
    Dynamite,
    TNT,
    Rainbow,
    RocketBucket,
    RocketPack
}
