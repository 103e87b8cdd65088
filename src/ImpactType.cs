/// <summary>
/// What hits a cell: a match on it or beside it, a blast, a rainbow, a freed statue, a mug leaving
/// or the hammer.
/// </summary>
public enum ImpactType
{
    Match,
    SideImpact,
    Explosive,
    ExplodeItself,
    Rainbow,
    DoubleRainbow,
    StatueFree,
    MugOut,
    Hammer
}
