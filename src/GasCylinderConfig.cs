/// <summary>
/// The static config of a gas cylinder; its countdown comes from the board config.
/// </summary>
[System.Serializable]
public class GasCylinderConfig
{
    public ItemColorType color;
}
