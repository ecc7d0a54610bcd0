/*
 * Click handler for the wheel-of-fortune minigame's buttons and field colliders, dispatched on the
 * GameObject's name. GUIController's LockButton and UnlockButton events disable and re-enable this
 * object's collider, switching its clicks off and on.
 */
using UnityEngine;

public class MiniGameWheelOfFortuneButtons : MonoBehaviour{
		
		private void Awake(){
			ConnectDelegates();
		}
		
		private void LockButton() {
			collider.enabled = false;
		}
		
		private void UnlockButton() {
			
			collider.enabled = true;
		}
		
		private void ConnectDelegates() {
			GUIController.LockButton += LockButton;
			GUIController.UnlockButton += UnlockButton;
		}

		private void DisconnectDelegates() {
			GUIController.LockButton -= LockButton;
			GUIController.UnlockButton -= UnlockButton;
			
		}

		private void OnEnable() {
			ConnectDelegates();
		}

		/// <summary>
		/// OnDisable and OnDestroy both unsubscribe; removing a handler that is not subscribed does
		/// nothing for plain delegates.
		/// </summary>
		private void OnDisable() {
			DisconnectDelegates();
		}

		private void OnDestroy() {
			DisconnectDelegates();
		}
		
		/// <summary>
		/// Every click first resets fill amounts and winning ranges, even for names without a case.
		/// Retry also resets the wheel and locks buttons for 0.5 s; each field name passes its
		/// matching field. A renamed GameObject falls silently to the default case.
		/// </summary>
		void OnClick() {	
		
			GUIController.Instance.PanelMiniGameWheelOfFortune.GetComponent<MiniGameWheelOfFortune>().ResetFillAmountsAndWinningRanges();
		
			switch (this.name) {
				
				case "Button_RetryWheelOfFortune":
					GUIController.Instance.PanelMiniGameWheelOfFortune.GetComponent<MiniGameWheelOfFortune>().ResetWheelOfFortune();					
					GUIController.Instance.LockButtons(0.5f);
				break;
				
				case "FieldColliderCoin25":
					GUIController.Instance.PanelMiniGameWheelOfFortune.GetComponent<MiniGameWheelOfFortune>().AdjustFillSpritesAfterClickOnIt (MiniGameWheelOfFortune.WheelOfFortuneField.Coin25);
				break;

				case "FieldColliderColor1":
					GUIController.Instance.PanelMiniGameWheelOfFortune.GetComponent<MiniGameWheelOfFortune>().AdjustFillSpritesAfterClickOnIt (MiniGameWheelOfFortune.WheelOfFortuneField.Color1);
				break;
				
				case "FieldColliderColor2":
					GUIController.Instance.PanelMiniGameWheelOfFortune.GetComponent<MiniGameWheelOfFortune>().AdjustFillSpritesAfterClickOnIt (MiniGameWheelOfFortune.WheelOfFortuneField.Color2);
				break;
				
				case "FieldColliderCoin50":
					GUIController.Instance.PanelMiniGameWheelOfFortune.GetComponent<MiniGameWheelOfFortune>().AdjustFillSpritesAfterClickOnIt (MiniGameWheelOfFortune.WheelOfFortuneField.Coin50);
				break;
				
				default:
				break;
			}		
			
		}	
	
}
