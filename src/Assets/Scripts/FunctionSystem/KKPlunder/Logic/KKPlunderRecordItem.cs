/*
 * UI row for one plunder battle record. Its fields are filled in before Start, and Start copies
 * them into the labels and portrait, puts a plus sign before each gain and shows the win or loss
 * background.
 */
using UnityEngine;

public class KKPlunderRecordItem : MonoBehaviour {

    public int m_heroLv;
    public string m_heroPortrait;
    public string m_heroName;
    public int m_heroFrame;

    public int m_winOrDefeat;
    public int m_addGoldNum;        //收益的金币数
    public int m_addOreNum;         //矿石收益数量
    public int m_addKeyNum;          //获得钥匙数量
    public GameObject m_winBg;
    public GameObject m_loseBg;

    public UILabel m_levelLabel;
    public UILabel m_nameLabel;
    public UISprite m_portraitIcon;
    public UILabel m_goldLabel;
    public UILabel m_oreLabel;
    public UILabel m_keyLabel;
    public GameObject m_shareBtn;
    public int m_isWin;         //0为赢 1为输
     
	/// <summary>
	/// Values set after Start runs are not shown, since the labels are written only here.
	/// </summary>
	void Start () {
        UIEventListener.Get(m_shareBtn).onClick = ShareListen;

        m_levelLabel.text = m_heroLv.ToString();
        m_nameLabel.text = m_heroName;
        m_goldLabel.text = "+" + m_addGoldNum.ToString();
        m_oreLabel.text = "+" + m_addOreNum.ToString();
        m_keyLabel.text = "+" + m_addKeyNum.ToString();
        m_portraitIcon.spriteName = m_heroPortrait;
        m_portraitIcon.MakePixelPerfect();

        // Only 0 (win) and 1 (loss) switch the backgrounds; any other value leaves both as set in
        // the prefab.
        if (m_isWin == 0) {
            m_winBg.SetActive(true);
            m_loseBg.SetActive(false);
        }
        else if (m_isWin == 1)
        {
            m_winBg.SetActive(false);
            m_loseBg.SetActive(true);
        }

	}
	
	// Update is called once per frame
	void Update () {
	
	}


    private void ShareListen(GameObject go) {
    
    }
}
