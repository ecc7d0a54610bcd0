using System;

/// <summary>
/// Everything shown while visiting another frog: its name, level and stage, its look, its room,
/// its needs and its weather. FrogGenerator fills one; VisitController shows it.
/// </summary>
[Serializable]
public class VisitFrogData
{
	public string Name;
	public int Level;
	public Evolution Evolution;
	public VisitFrogCustomizations FrogCustomizations;
	public VistFrogEnvironment EnvCustomizations;
	public VisitFrogNeeds FrogNeeds;
	public Weather FrogWeather;
}
