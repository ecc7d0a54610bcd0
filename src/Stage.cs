/*
 * Plain data for a stage: ID, title, direction and effect; directions are numbered South 0 to East
 * 3.
 */
using UnityEngine;

public class Stage {

	public int StageID;
	public string StageTitle;

	public StageDirection Direction { get; set;}
	
	public EffectType StageEffect { get; set;}

	public enum StageDirection {
		South = 0,
		West = 1,
		North = 2,
		East = 3
	}
	
}
