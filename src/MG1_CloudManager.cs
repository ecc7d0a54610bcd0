using UnityEngine;

public class MG1_CloudManager : MonoBehaviour 
{
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	
	public void SetSprite(string spriteName)
	{
		// Both branches give the same assignment.
		if(spriteName != string.Empty)
		{
			GetComponent<UISprite>().spriteName = spriteName;
		}
		else
		{
			GetComponent<UISprite>().spriteName = string.Empty;
		}
	}
}
