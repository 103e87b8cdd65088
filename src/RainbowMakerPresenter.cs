/*
 * Tracks a fractional rainbow meter that fills as energy carriers fly from explosions to this
 * presenter, and pays out whole rainbows on demand. AddValue spawns an EnergyCarrier at the
 * explosion's canvas-local point, and only its arrival callback adds the value and redraws both
 * fill images. ClrearAndGetRainbowCount takes the whole part of the meter as the count and keeps
 * the fraction. CreateRainbow sends a GoalCarrier with the rainbow symbol from this presenter
 * toward a board position. Setup resets the meter to empty.
 */
using Dt.PlateGame.Levels.Themed.RainbowParade;
using UnityEngine;
using UnityEngine.UI;

public class RainbowMakerPresenter : Base
{
    [SerializeField]
    private Transform carriersParentTransform;

    [SerializeField]
    private RectTransform canvasRectTransform;

    [SerializeField]
    private GameObject rainbowSymbolPrefab;

    [SerializeField]
    private GoalCarrier goalCarrier;

    [SerializeField]
    private EnergyCarrier energyCarrier;

    [SerializeField]
    private Image fillImage;

    [SerializeField]
    private Image fillImage2;

    /// <summary>
    /// Whole part counts finished rainbows and fractional part is the visible progress.
    /// </summary>
    private float fillValue;

    public void Setup()
    {
        fillValue = 0f;
        UpdateGui();
    }
    
    /// <summary>
    /// The meter does not change until the carrier reaches this presenter, so a count read in
    /// between misses values still in flight.
    /// </summary>
    public void AddValue(float value, Vector3 explosivePosition)
    {
        Vector3 spawnPosition = GetLocalPosition(explosivePosition);
        spawnPosition.z = 200;
        var energyCarrierObject = Instantiate(
            energyCarrier,
            spawnPosition,
            Quaternion.identity,
            carriersParentTransform);
        energyCarrierObject.Setup(transform.position, () =>
        {
            fillValue += value;
            UpdateGui();
        });
    }

    /// <summary>
    /// For example, 2.3 returns 2 and leaves 0.3 in the meter.
    /// </summary>
    public int ClrearAndGetRainbowCount()
    {
        var count = (int)fillValue;
        fillValue %= 1;
        UpdateGui();
        return count;
    }
    
    private void UpdateGui()
    {
        // Image.fillAmount is clamped to 0..1, so a meter above 1 shows as full until it is
        // cleared.
        fillImage.fillAmount = fillImage2.fillAmount = fillValue;
    }

    public void CreateRainbow(Vector3 pos, System.Action onMoveFinish)
    {
        var goalCarrierObject = Instantiate(
            goalCarrier,
            transform.position,
            Quaternion.identity,
            carriersParentTransform);
        goalCarrierObject.Setup(rainbowSymbolPrefab, GetLocalPosition(pos), 600, 0, 1, onMoveFinish);
    }

    /// <summary>
    /// Both conversions pass a null camera, which maps world coordinates straight to screen pixels
    /// before turning them into a point local to the canvas rectangle.
    /// </summary>
    private Vector2 GetLocalPosition(Vector3 worldPosition)
    {
        var screenPoint = RectTransformUtility.WorldToScreenPoint(null, worldPosition);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, screenPoint, null, out var localPoint);
        return localPoint;
    }
}
