/// <summary>
/// The static config of a vacuum cleaner; amount, direction and priority are in its dynamic config.
/// </summary>
[System.Serializable]
public class VacuumCleanerConfig
{
    public ItemColorType targetColor;
}
