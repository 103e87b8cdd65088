using System;

/// <summary>
/// How entrances spawn pieces: a weight for each colour, and up to two extra kinds, each kept at a
/// minimum count on the board until its total has been created.
/// </summary>
[Serializable]
public class ItemCreationConfig
{
    public float RedMatchItemChance;
    public float GreenMatchItemChance;
    public float BlueMatchItemChance;
    public float PinkMatchItemChance;
    public float PurpleMatchItemChance;
    public float YellowMatchItemChance;
    public BaseItemConfig etcItem1;
    public int inSceneMinimum1;
    public int total1;
    public BaseItemConfig etcItem2;
    public int inSceneMinimum2;
    public int total2;
}
