using System;

/// <summary>
/// A statue under grass: its top-left cell index (row-major), its size, and whether it lies
/// horizontally.
/// </summary>
[Serializable]
public class StatueConfig
{
    public int index;
    public int size;
    public bool horizontal;
}
