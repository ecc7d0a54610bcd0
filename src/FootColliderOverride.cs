using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The root object of a FootCollider override xml file.
/// </summary>
[System.Serializable]
public class FootColliderOverride  
{
	///<summary>The human-readable description of this FootColliderOverride.</summary> 
	public string Description;
	///<summary>The character typ that this FootColliderOverride applies to.</summary>
	public Enums.CharacterTyp CharacterTyp;
	///<summary>The Evolutions container` of a legacy FootColliderOverride.xml.</summary>
	public List<ColliderEvolutionOverrride> Evolutions;

	/// <summary>
	/// One instance of an Evolution override specific to a FootColliderOverron.
	/// </summary>
	[System.Serializable]
	public class ColliderEvolutionOverrride
	{
		///<summary>The human-readable description of this evolution override.</summary>
		public string Description;
		///<summary>The Evolution, for which these override properties are specified.</summary>
		public Evolution Evolution;
		///<summary>The new collider values, that ovrride the default collider values.</summary>
		public FootColliderSettings ColliderValues;

		/// <summary>
		/// Nested in ColliderEvolutionOverrride so each evolution entry carries its own Center and
		/// Size. Being serializable lets both vectors load from the override xml together with the
		/// entry's Description and Evolution.
		/// </summary>
		[System.Serializable]
		public class FootColliderSettings
		{
			///<summary>The collider's offset.</summary>
			public Vector3 Center;
			///<summary>The collider's size.</summary>
			public Vector3 Size;
		}
	}
}
