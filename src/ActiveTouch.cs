/// <summary>
/// Holds a finger id, the IkBodyPart assigned to it and a touch origin object, all settable after
/// construction.
/// </summary>
public class ActiveTouch
{
	public ActiveTouch(int newFingerId, IkBodyPart assignedIkBodypart, UnityEngine.GameObject touchOrigin)
	{
		this.FingerId = newFingerId;
		this.AssignedIkBodyPart = assignedIkBodypart;
		this.TouchOrigin = touchOrigin;
	}

	public int FingerId { get; set; }

	public IkBodyPart AssignedIkBodyPart { get; set; }

	public UnityEngine.GameObject TouchOrigin { get; set; }
}
