/*
 * Click handler that steps the game speed through 1x, 2x and 3x, setting Time.timeScale and the
 * button label together.
 */
using UnityEngine;

public class KKSpeedUpBtn : MonoBehaviour {

    public UILabel m_btnLabel;
    /// <summary>
    /// Starts at 1, but neither timeScale nor the label is set until the first click, which moves
    /// to 2x.
    /// </summary>
    private int m_speed = 1;

    void OnClick()
    {
        m_speed++;
        // Wraps 4 back to 1, so clicks cycle through 2, 3, 1.
        if (m_speed == 4) { m_speed = 1; }

        switch (m_speed)
        {
            case 1:
                Time.timeScale = 1f;
                m_btnLabel.text = "Sp X1";
                break;
            case 2:
                Time.timeScale = 2f;
                m_btnLabel.text = "Sp X2";
                break;
            case 3:
                Time.timeScale = 3f;
                m_btnLabel.text = "Sp X3";
                break;
            default:
                break;
        }
    }
}
