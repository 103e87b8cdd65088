using UnityEngine.UI;

/// <summary>
/// A graphic that draws nothing: it only makes its object a raycast target, so a cell can take
/// pointer input without an image of its own. All it needs is Graphic's raycastTarget.
/// </summary>
public class NonDrawingGraphic : Graphic
{
}
