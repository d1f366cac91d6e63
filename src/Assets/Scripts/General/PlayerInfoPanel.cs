/*
 * Builds a popup showing an opponent's details from a ChallengeTarget: level, name, VIP level,
 * rank, score, fighting capacity, icon and defense cards. CreatePlayerInfoWin loads the prefab,
 * makes sure it carries this component, instantiates it under the UI parent and fills it in. Once
 * the copy starts, Start makes a click anywhere on the popup destroy it, and it hides the rank and
 * score rows that were just filled.
 */
using UnityEngine;
using protocol;
using KKNetworkProtocol;

public class PlayerInfoPanel : MonoBehaviour {
	// Use this for initialization
	void Start () {
        // Start runs after CreatePlayerInfoWin has returned, so the handler and the hiding apply
        // to the filled-in copy.
        UIEventListener.Get(this.gameObject).onClick = delegate(GameObject go)
        {
            Destroy(this.gameObject);
        };
        SetEnable();
	}
    //创建玩家详细信息面板
    static public void CreatePlayerInfoWin(ChallengeTarget playerInfo)
    {
        GameObject info = Resources.Load("Windows/KKArenaRoleDetailed") as GameObject;
        if (info != null)
        {
            // The component is added to the loaded prefab if missing, so each instantiated copy
            // carries it and gets Start.
            if (info.GetComponent<PlayerInfoPanel>() == null)
            {
                info.AddComponent<PlayerInfoPanel>();
            }

            GameObject newPlayerInfoPanel = KKSingleton<KKUISystem>.Instance.InstantiateObject(info, KKSingleton<KKUISystem>.Instance.parentTran);
            // If the prefab fails to load, the method does nothing and shows no error.
            newPlayerInfoPanel.transform.localPosition = new Vector3(-13, 0 + 8, 0);
            //设置敌方玩家信息
            newPlayerInfoPanel.transform.Find("Bg2/Lv/Label").GetComponent<UILabel>().text = playerInfo.level.ToString(); //设置等级
            newPlayerInfoPanel.transform.Find("Bg2/Name/Name").GetComponent<UILabel>().text = playerInfo.name;           //设置名字
            newPlayerInfoPanel.transform.Find("Bg2/Vip/Label").GetComponent<UILabel>().text = playerInfo.vipLevel.ToString(); //设置vip等级
            newPlayerInfoPanel.transform.Find("Bg2/Ranking").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_14");       //设置排名的label
            newPlayerInfoPanel.transform.Find("Bg2/Ranking/Num").GetComponent<UILabel>().text = playerInfo.ranking.ToString();         //设置排名
            newPlayerInfoPanel.transform.Find("Bg2/Integration").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_15");       //设置积分的label
            newPlayerInfoPanel.transform.Find("Bg2/Integration/Num").GetComponent<UILabel>().text = playerInfo.arenaScore.ToString();     //设置积分
            newPlayerInfoPanel.transform.Find("Bg2/Fighting").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_11");//设置战斗力
            newPlayerInfoPanel.transform.Find("Bg2/Fighting/Num").GetComponent<UILabel>().text = playerInfo.fightingCapacity.ToString();//设置战斗力
            newPlayerInfoPanel.transform.Find("Bg2/Fighting/Label").GetComponent<UILabel>().text = Localization.Get("ARENA_TITLE_48");
            // An icon value of "0" is shown with sprite "1". Any other value is used directly as
            // the sprite name.
            if(playerInfo.iconUrl == "0")
                newPlayerInfoPanel.transform.Find("Bg2/Icon").GetComponent<UISprite>().spriteName = "1";
            else
                newPlayerInfoPanel.transform.Find("Bg2/Icon").GetComponent<UISprite>().spriteName = playerInfo.iconUrl;
            newPlayerInfoPanel.transform.Find("Bg2/Icon").GetComponent<UISprite>().MakePixelPerfect();

            // Card i goes into Pos(i+1), so 3 cards fill Pos1 to Pos3. A card index with no
            // matching Pos node makes Find return null and the parent assignment throw.
            for (int i = 0; i < playerInfo.defCards.Count; i++)
            {
                GameObject newSlot = KKUICharacterReviewSlot.CreateByCardInfo(playerInfo.defCards[i], true);
                newSlot.transform.parent = newPlayerInfoPanel.transform.Find("Bg2/PetIcon/Pos" + (i + 1).ToString()).transform;
                newSlot.transform.localPosition = new Vector3(0, 0, 0);
                newSlot.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

                // The slot's collider is turned off, so clicks on a card do not reach the slot.
                newSlot.GetComponent<BoxCollider>().enabled = false;
                newSlot.GetComponent<KKUICharacterReviewSlot>().SetStatusSprite(null);
                // Slots with the level-0 quality background or frame are shown with the level-1
                // art instead.
                if (newSlot.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName == "quality_bg_0")
                {
                    newSlot.transform.Find("BgSprite1").GetComponent<UISprite>().spriteName = "quality_bg_1";
                }
                if (newSlot.transform.Find("BgSprite").GetComponent<UISprite>().spriteName == "quality_frame_0")
                {
                    newSlot.transform.Find("BgSprite").GetComponent<UISprite>().spriteName = "quality_frame_1";
                }
            }

            UIEventListener.Get(newPlayerInfoPanel).onClickPlaySound = null;

            // Plays a 0.2-second scale tween on Bg2.
            KKSingleton<KKUISystem>.Instance.AddTweenSprint("TweenScale", newPlayerInfoPanel.transform.Find("Bg2").gameObject, 0.2f);

        }
    }
    void SetEnable()
    {
        transform.FindChild("Bg2/Integration").gameObject.SetActive(false);
        transform.FindChild("Bg2/Ranking").gameObject.SetActive(false);
    }
}
