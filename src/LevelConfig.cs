using System;
using System.Collections.Generic;

/// <summary>
/// One level: its moves, its goals, how much each explosive (Rocket, Bomb, Dynamite, TNT) fills the
/// rainbow meter, and its board.
/// </summary>
[Serializable]
public class LevelConfig
{
    public int moves;
    public List<GoalConfig> goals = new List<GoalConfig>();
    public float[] rainbowAddValues = new float[4];
    public BoardConfig boardConfig;
}

/// <summary>
/// One goal of a level: how many of a kind must be collected.
/// </summary>
[Serializable]
public class GoalConfig
{
    public GoalType goalType;
    public int count;
}
