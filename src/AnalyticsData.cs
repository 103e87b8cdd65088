/// <summary>
/// The in-game analytics events the board sends through AnalyticsManager.SendEvent, with their
/// values.
/// </summary>
public class AnalyticsData_Ingame_Blocked
{
}

/// <summary>
/// Sent when an explosive piece is made; isUserMove tells a piece made by the player's own move
/// from one made otherwise.
/// </summary>
public class AnalyticsData_Ingame_Create_Booster
{
    public ExplosiveItemType explosiveType;
    public bool isUserMove;

    public AnalyticsData_Ingame_Create_Booster(ExplosiveItemType explosiveType, bool isUserMove)
    {
        this.explosiveType = explosiveType;
        this.isUserMove = isUserMove;
    }
}

/// <summary>
/// Classes without fields carry nothing but their event kind.
/// </summary>
public class AnalyticsData_Ingame_Create_Rainbow
{
}

public class AnalyticsData_Ingame_Explosion_Bomb
{
}

public class AnalyticsData_Ingame_Explosion_Dynamite
{
}

public class AnalyticsData_Ingame_Explosion_Rocket
{
}

public class AnalyticsData_Ingame_Explosion_Tnt
{
}

public class AnalyticsData_Ingame_Mission_Done
{
    public GoalType goalType;

    public AnalyticsData_Ingame_Mission_Done(GoalType goalType)
    {
        this.goalType = goalType;
    }
}

/// <summary>
/// collected is the progress so far out of total for that goal type.
/// </summary>
public class AnalyticsData_Ingame_Mission_Step
{
    public GoalType goalType;
    public int collected;
    public int total;

    public AnalyticsData_Ingame_Mission_Step(GoalType goalType, int collected, int total)
    {
        this.goalType = goalType;
        this.collected = collected;
        this.total = total;
    }
}

public class AnalyticsData_Ingame_Move_Failed
{
}

public class AnalyticsData_Ingame_Normal_Success
{
}

public class AnalyticsData_Ingame_Special_Move
{
}

public class AnalyticsData_Ingame_Use_Double_Rainbow
{
}

public class AnalyticsData_Ingame_Use_Rainbow
{
    public string target;

    public AnalyticsData_Ingame_Use_Rainbow(string target)
    {
        this.target = target;
    }
}

public class AnalyticsData_Ingame_UseHint
{
}
