using UnityEngine;

public class IcebergAnimationHandler : MonoBehaviour {

    //game objects
    public GameObject Iceberg; //the iceberg


    //public variables
    public Vector3 IcebergStartPosition; //start position of iceberg

    public Vector3 IcebergMovement; //vector between endPosition and startPosition

    public float MovingTimer; //global time for moving between all icebergs



    //private variable
    private Vector3 icebergLeftEndPosition; //vector to move left
    private Vector3 icebergRightEndPosition; //vector to move right




    // Use this for initialization
    void Start() {
        //set the iceberg to the start position
        Iceberg.transform.localPosition = IcebergStartPosition;

        //get move position
        icebergLeftEndPosition = IcebergStartPosition + (IcebergMovement);
        // The end points mirror each other around the start, e.g. start 0 and movement 2 give ends
        // 2 and -2.
        icebergRightEndPosition = IcebergStartPosition - (IcebergMovement);


        //start the whole animation for the iceberg
        StartIcebergAnimation();
    }




    // Update is called once per frame
    void Update() {

    }




    /////////////////////METHODS/////////////////////

    private void StartIcebergAnimation() {
        // The first move goes from the centre to one end, which is half the distance, so it takes
        // half the time and keeps the speed the same.
        iTween.MoveTo(Iceberg,iTween.Hash("position", icebergLeftEndPosition, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", MovingTimer / 2f, "onComplete", "MoveToRightEndPosition", "onCompleteTarget", gameObject));
    }




    private void MoveToLeftEndPosition() {
        // These later calls use the "islocal" key, while the first call uses "isLocal"; the
        // movement path depends on which key iTween reads.
        iTween.MoveTo(Iceberg,iTween.Hash("position", icebergLeftEndPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", MovingTimer, "onComplete", "MoveToRightEndPosition", "onCompleteTarget", gameObject));
    }




    private void MoveToRightEndPosition() {
        // The two methods call each other through onComplete, so the drift never stops while the
        // object exists.
        iTween.MoveTo(Iceberg,iTween.Hash("position", icebergRightEndPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", MovingTimer, "onComplete", "MoveToLeftEndPosition", "onCompleteTarget", gameObject));
    }
}
