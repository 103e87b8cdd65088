/*
 * Serializable pair of a border sprite index and a quarter-turn direction index.
 */
using UnityEngine;

[System.Serializable]
public class BorderConfig {
	public int spriteIndex;
	public int dirIndex;

	public BorderConfig(int spriteIndex, int dirIndex) {
		this.spriteIndex = spriteIndex;
		this.dirIndex = dirIndex;
	}
}
