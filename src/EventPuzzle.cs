/*
 * Runs the color puzzle: six EventColor sources are dragged onto EventColorTargetFields, which are
 * grouped by a letter from A to F derived from each field's color type. A drop fills the hovered
 * fields and every field that shares their letter. Each finished fill animation calls back here,
 * and once all fields are colorized the finish button appears. FinishPuzzle saves one RGB value
 * per letter to PlayerPrefs, shrinks the puzzle away and starts the event end sequence through
 * EventController. Each enable rebuilds the sources and resets every field to blank.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventPuzzle : MonoBehaviour {

    public static EventPuzzle Instance;

    public EventColor[] EventColors;
    public EventColorTargetField[] EventColorTargetFields;
    public GameObject SpritePuzzleBackground; 
    public GameObject ButtonFinished;
    public GameObject HelpButton;
    public GameObject CloseButton;

    private bool puzzleIsFinished;

    void Awake(){
        Instance = this;
    }

    void OnEnable(){
        InitPuzzle();
    }

    private void InitPuzzle(){
        // An enable after a finish takes the else branch once and clears the flag, so the enable
        // after that shows the normal state. That branch skips ShowPuzzle, so the pieces keep the
        // shrunk scale left by HidePuzzle.
        if (!puzzleIsFinished){
            ShowPuzzle();
            HelpButton.SetActive(true);
            CloseButton.SetActive(true);
            ButtonFinished.SetActive(false);
        }
        else{
            ButtonFinished.SetActive(false);
            HelpButton.SetActive(false);
            CloseButton.SetActive(false);
            UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonFinished, 0.5f, true);
            puzzleIsFinished = false;
        }

        //EventColor Objects
        //---------------
        InitEventColors(CollectableEventItemType.Pink, 0);
        InitEventColors(CollectableEventItemType.Blue, 1);
        InitEventColors(CollectableEventItemType.Green, 2);
        InitEventColors(CollectableEventItemType.Yellow, 3);
        InitEventColors(CollectableEventItemType.Orange, 4);
        InitEventColors(CollectableEventItemType.Violet, 5);

        //Event Target Fields
        //--------------------
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            // The letter comes from the field's own type, Pink A through Violet F. Fields of one
            // type therefore form a group that is highlighted and filled together, whatever color
            // is dropped on it.
            if (EventColorTargetFields[i].CollectableEventItemType == CollectableEventItemType.Blue){
                EventColorTargetFields[i].InitField(this, GetLetter(1));
            }
            else if (EventColorTargetFields[i].CollectableEventItemType == CollectableEventItemType.Green){
                EventColorTargetFields[i].InitField(this, GetLetter(2));
            }
            else if (EventColorTargetFields[i].CollectableEventItemType == CollectableEventItemType.Orange){
                EventColorTargetFields[i].InitField(this, GetLetter(4));
            }
            else if (EventColorTargetFields[i].CollectableEventItemType == CollectableEventItemType.Violet){
                EventColorTargetFields[i].InitField(this, GetLetter(5));
            }
            else if (EventColorTargetFields[i].CollectableEventItemType == CollectableEventItemType.Pink){
                EventColorTargetFields[i].InitField(this, GetLetter(0));
            }
            else if (EventColorTargetFields[i].CollectableEventItemType == CollectableEventItemType.Yellow){
                EventColorTargetFields[i].InitField(this, GetLetter(3));
            }
        }
    }

    /// <summary>
    /// Maps 0 to 5 onto A to F and returns string.Empty for any other index. GetId is its inverse.
    /// </summary>
    private string GetLetter(int index){
        switch (index){
            case 0:
                return "A";
            case 1:
                return "B";
            case 2:
                return "C";
            case 3: 
                return "D";
            case 4:
                return "E";
            case 5: 
                return "F";
            default:
                return string.Empty;
        }
    }

    private int GetId(string letter){
        switch (letter){
            case "A":
                return 0;
            case "B":
                return 1;
            case "C":
                return 2;
            case "D":
                return 3;
            case "E":
                return 4;
            case "F": 
                return 5;
            // Unknown letters map to 0, the same as A.
            default:
                return 0;
        }
    }

    private void InitEventColors(CollectableEventItemType collectableEventItemType, int index){
        string spriteName = string.Empty;
        // The default Color is transparent black. A type outside the six keeps that color along
        // with an empty sprite name.
        Color color = new Color();

        switch (collectableEventItemType){
            case CollectableEventItemType.Blue:
                spriteName = "Icon_Color_Bag_Blue";
                color = Color.blue;
                break;
            case CollectableEventItemType.Green:
                spriteName = "Icon_Color_Bag_Green";
                color = Color.green;
                break;
            case CollectableEventItemType.Orange:
                spriteName = "Icon_Color_Bag_Orange";
                color = new Color(1, 0.5f, 0);
                break;
            case CollectableEventItemType.Violet:
                spriteName = "Icon_Color_Bag_Violet";
                color = new Color(0.486f, 0.16f, 0.616f);
                break;
            case CollectableEventItemType.Pink:
                spriteName = "Icon_Color_Bag_Pink";
                color = new Color(0.725f, 0, 0.392f);
                break;
            case CollectableEventItemType.Yellow:
                spriteName = "Icon_Color_Bag_Yellow";
                color = Color.yellow;
                break;
        }

        EventColors[index].InitEventColor(collectableEventItemType, spriteName, color, this);
    }

    /// <summary>
    /// Every field hovered at drop time is filled, and then all fields with its letter are
    /// force-filled, itself included. With fields 2 and 5 both lettered C and only field 2 hovered,
    /// both get the color. Fields that are not hovered return false and lose their hover flag.
    /// </summary>
    public void CheckFieldsAfterOnDrop(Color collectableColor){
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            if (EventColorTargetFields[i].FillTargetField(collectableColor)){
                for (int j = 0; j < EventColorTargetFields.Length; j++){
                    if (EventColorTargetFields[i].Letter == EventColorTargetFields[j].Letter){
                        EventColorTargetFields[j].FillTargetField(collectableColor, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true when any field's TargetColor equals the given color exactly.
    /// </summary>
    public bool IsColorInUsage(Color collectableColor){
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            if (EventColorTargetFields[i].TargetColor == collectableColor){
                return true;
            }
        }
        return false;
    }

    public void CheckFieldsAfterColorized(){
        // The flag set by FinishPuzzle stops fill callbacks that end after finishing from showing
        // the button again.
        if (puzzleIsFinished){
            return;
        }

        bool allFieldsColorized = true;

        // Recoloring an already filled field keeps it counted, so one drop on each group is
        // enough.
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            if (!EventColorTargetFields[i].Colorized){
                allFieldsColorized = false;
                break;
            }
        }

        if (!allFieldsColorized){
            return;
        }

        ButtonFinished.SetActive(true);
        UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonFinished, 1, true);
    }

    public void FinishPuzzle(){
        HelpButton.SetActive(false);
        CloseButton.SetActive(false);
        // The finish button is dimmed to 0.5 while the colors are stored and the fields and
        // background shrink away.
        UIHelper.Instance.SetTransparencyAndColliderForWidget(ButtonFinished, 0.5f, true);
        puzzleIsFinished = true;
        StoreColors();
        HidePuzzle();
        EventController.Instance.StartEventEndSequence();
    }
    private void HidePuzzle(){
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            // The fields and the background scale down to 0.001 over one second.
            iTween.ScaleTo(EventColorTargetFields[i].gameObject, iTween.Hash(
                "scale", new Vector3(0.001f, 0.001f, 0.001f),
                "easeType", iTween.EaseType.easeOutBack,
                "time", 1f));
        }
        iTween.ScaleTo(SpritePuzzleBackground, iTween.Hash(
            "scale", new Vector3(0.001f, 0.001f, 0.001f),
            "easeType", iTween.EaseType.easeOutBack,
            "time", 1f));
    }

    private void ShowPuzzle(){
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            // Restores full scale after an earlier HidePuzzle. The field sprites themselves are
            // reset by InitField.
            EventColorTargetFields[i].gameObject.transform.localScale = Vector3.one;
        }
        SpritePuzzleBackground.transform.localScale = Vector3.one;
    }

    public void HighlightFields(string letter){
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            if (EventColorTargetFields[i].Letter == letter){
                EventColorTargetFields[i].HighlightField();
            }
        }
    }

    public void DeHighlightFields(string letter){
        for (int i = 0; i < EventColorTargetFields.Length; i++){
            if (EventColorTargetFields[i].Letter == letter){
                EventColorTargetFields[i].DeHighlightField();
            }
        }
    }

    private void StoreColors(){
        var jsonObject = new JSONObject(JSONObject.Type.OBJECT);
        // The dictionary only tracks which color keys have been written, so the first field of
        // each letter decides the stored color. Two fields lettered C give a single entry, color2.
        Dictionary<string, Color> dictionary = new Dictionary<string, Color>();
        for (int i = 0; i< EventColorTargetFields.Length; i++){
            if (!dictionary.ContainsKey("color" + GetId(EventColorTargetFields[i].Letter))){
                var jsonArray = new JSONObject(JSONObject.Type.ARRAY);
                // Only r, g and b are written: Color.blue is saved as [0, 0, 1], and a field that
                // was never filled as [0, 0, 0].
                jsonArray.Add(EventColorTargetFields[i].TargetColor.r);
                jsonArray.Add(EventColorTargetFields[i].TargetColor.g);
                jsonArray.Add(EventColorTargetFields[i].TargetColor.b);
                jsonObject.AddField("color"+GetId(EventColorTargetFields[i].Letter), jsonArray);
                dictionary.Add("color" + GetId(EventColorTargetFields[i].Letter), new Color(EventColorTargetFields[i].TargetColor.r, EventColorTargetFields[i].TargetColor.g, EventColorTargetFields[i].TargetColor.b));
            }
        }
        // The JSON object is stored under the HoliBirdColors key, replacing any earlier value.
        PlayerPrefs.SetString("HoliBirdColors", jsonObject.ToString());
    }
}
