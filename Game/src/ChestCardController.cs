/*
 * Fills a chest reward card with a name, an icon chosen by reward type, and an amount label. When
 * its animation ends, it tells the chest screen to show the collect button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestCardController : MonoBehaviour
{
    public Text nameText;
    public Text amountText;
    public Image icon;

    public void SetReward(string text, string id, int amount, ChestReward.RewardType type)
    {
        nameText.text = text;
        // CLUB and SHARD load from the same ClubIcons folder by id. Any other type, including
        // default, leaves the current icon unchanged.
        switch (type)
        {
            case ChestReward.RewardType.GOLD:
                icon.sprite = Resources.Load<Sprite>("UI/Icons_GoldCoin");
                break;
            case ChestReward.RewardType.GEM:
                icon.sprite = Resources.Load<Sprite>("UI/Icons_Gems");
                break;
            case ChestReward.RewardType.CLUB:
                icon.sprite = Resources.Load<Sprite>("ClubIcons/"+id);
                break;
            case ChestReward.RewardType.SHARD:
                icon.sprite = Resources.Load<Sprite>("ClubIcons/" + id);
                break;
            case ChestReward.RewardType.WEAPON:
                icon.sprite = Resources.Load<Sprite>("WeaponIcons/" + id);
                break;
            case ChestReward.RewardType.SKIN:
                icon.sprite = Resources.Load<Sprite>("NinjaSkins/"+id+"/Avatar");
                break;
            case ChestReward.RewardType.Ball:
                icon.sprite = Resources.Load<Sprite>("BallIcons/" + id);
                break;
            default:
                break;

        }
        // The amount gets an "x" prefix, so an amount of 3 shows as "x3".
        amountText.text = "x" + amount;
    }

    public void SetRewardDebug()
    {
        nameText.text = "DEBUG";
        amountText.text = "x912";
    }

    public void EndAnimation()
    {
        // The chest screen is found by a scene search on every call rather than cached.
        FindObjectOfType<ChestScreenController>().ShowCollectButton();
    }
}
