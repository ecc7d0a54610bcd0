/*
 * Fills the event reward panel from EventController's reward list each time the panel is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventCompleteRewardPanel : MonoBehaviour {

    public UILabel KarmaLabel;
    public UILabel CoinLabel;
    public UISprite KarmaSprite;
    public UISprite CoinsSprite;
    public UISprite ItemSprite;

    private List<Reward> rewards;
    private Item item;

    void OnEnable(){
        InitEventCompleteRewardPanel();
    }

    public void InitEventCompleteRewardPanel(){
        rewards = EventController.Instance.GetEventRewards();
        // Coin and karma widgets start fully transparent, so only reward types present in the list
        // become visible. With a single coin reward of 50, the karma widgets stay hidden and the
        // coin label reads 50.
        CoinsSprite.alpha = 0;
        CoinLabel.alpha = 0;
        KarmaSprite.alpha = 0;
        KarmaLabel.alpha = 0;
        foreach (Reward reward in rewards){
            switch (reward.GetRewardType())
            {
                case RewardType.Coins:
                    CoinsSprite.alpha = 1;
                    CoinLabel.alpha = 1;
                    CoinLabel.text = "" + reward.GetRewardValue();
                    break;
                case RewardType.Item:
                    // An item reward's value is used as the item ID. If no item is found, the
                    // sprite keeps its previous name.
                    item = ItemController.Instance.GetItemByID(reward.GetRewardValue());
                    if (item != null){
                        ItemSprite.spriteName = item.IconName;
                    }
                    break;
                case RewardType.Karma:
                    KarmaSprite.alpha = 1;
                    KarmaLabel.alpha = 1;
                    KarmaLabel.text = "" + reward.GetRewardValue();
                    break;
            }
        }
    }
}
