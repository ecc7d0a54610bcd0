using UnityEngine;

/// <summary>
/// Класс, описывающий механику начала нового раунда
/// </summary>
public class MG1_OkayButton : MonoBehaviour 
{
    public GameObject Manager;

	void Start () 
	{
	}
	
	void Update () 
	{
	}

    /// <summary>
    /// Вызывает установку начальных параметров раунда после нажатия
    /// </summary>
    private void OnClick()
    {
        // After the result panel is shown, this starts a new game from round 1.
        Manager.GetComponent<MG1_Manager>().SetInitPanel();
    }
}
