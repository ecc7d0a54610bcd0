/*
 * Loops a gentle squash-and-stretch on Item: ScaleItemToBig and ScaleItemToSmall chain each other
 * through iTween onComplete callbacks until StopItemTween halts them and restores the scale and
 * position recorded in Awake.
 */
using UnityEngine;

public class TweenSelectedItem : MonoBehaviour
{
	/* Transform for the Background node will still be manipulated after the tween has ended by a DropDownHandler script */
	public Transform ItemBackground;
	
	/* Transform for item will have tweening and code manipulation (for preview) */
	public Transform Item;

	private Vector3 spawnItemScale;
	private Vector3 spawnItemPosition;

	private Vector3 itemBigScale = new Vector3(0.95f, 1.05f, 1f);
	private Vector3 itemSmallScale = new Vector3(1.05f, 0.95f, 1f);

	private float timeForTweening = 1.0f;
	
	private void Awake()
	{
		spawnItemScale = Item.localScale;
		spawnItemPosition = Item.transform.localPosition;
	}
	
	public void StartItemTween()
	{
		ScaleItemToBig();
	}
	
	private void PunshItem()
	{
		ScaleItemToBig();
	}
	
	public void StopItemTween()
	{
		iTween.Stop(Item.gameObject);
		Item.localScale = spawnItemScale;
		Item.transform.localPosition = spawnItemPosition;
	}
	
	public void ResetItemScale()
	{
		iTween.Stop(Item.gameObject);
		Item.localScale = spawnItemScale;
		Item.transform.localPosition = spawnItemPosition;
		// Restarts the loop from the recorded scale, so it begins again without accumulated drift.
		StartItemTween();
	}
	
	private void ScaleItemToBig()
	{
		iTween.ScaleBy(Item.gameObject, iTween.Hash("amount", itemBigScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening, "onComplete", "ScaleItemToSmall", "onCompleteTarget", gameObject));
	}
	
	private void ScaleItemToSmall()
	{
		// Snapping to spawn times itemBigScale limits drift: from scale 1 the small phase ends at
		// 0.9975 on x and y, the next big phase reaches about 0.9476 by 1.0474, and this line
		// resets it to 0.95 by 1.05.
		Item.transform.localScale = new Vector3(spawnItemScale.x * itemBigScale.x, spawnItemScale.y * itemBigScale.y, spawnItemScale.z * itemBigScale.z);
		iTween.ScaleBy(Item.gameObject, iTween.Hash("amount", itemSmallScale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", timeForTweening, "onComplete", "ScaleItemToBig", "onCompleteTarget", gameObject));
	}
}
