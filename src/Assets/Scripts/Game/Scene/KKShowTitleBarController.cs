/*
 * Shows a bar over a followed target that drains from full to empty as a countdown runs. Show
 * resets the bar and starts the coroutine; Hide stops it. Instance is the last controller to
 * awaken.
 */
using UnityEngine;
using System.Collections;

public class KKShowTitleBarController : KKShowControllerBase
{
    public static KKShowTitleBarController Instance { get; private set; }

    public UISlider barSlider;
    private int m_Target;
    private int m_CountDown;
    private float targetValue;
    private float sliderValue = 1f;

    protected override void OnAwake()
    {
        Instance = this;
    }

    protected override void OnUpdate()
    {
    }

    public void Show(Transform target, int countDown)
    {
        barSlider.gameObject.SetActive(true);
        m_FollowTarget = target;
        m_Target = countDown;
        m_CountDown = countDown;
        sliderValue = 1f;
        barSlider.value = 1f;
        StartCoroutine("CountDown");
    }

    public void Hide()
    {
        m_Target = 0;
        m_CountDown = 0;
        barSlider.gameObject.SetActive(false);
        StopCoroutine("CountDown");
    }

    IEnumerator CountDown()
    {
        // Each whole count takes about ten 0.1-second ticks. E.g. with countDown 3, the first pass
        // sets sliderValue 2/3 and targetValue 1/3, so each tick subtracts about 0.033. The loop
        // ends after the count passes below zero.
        while (m_CountDown >= 0)
        {
            if (barSlider.value <= sliderValue)
            {
                m_CountDown--;
                sliderValue = (float)m_CountDown / (float)m_Target;
                targetValue = barSlider.value - sliderValue;
            }
           
            barSlider.value -= (targetValue / 10);

            yield return new WaitForSeconds(0.1f);
        }
    }
}
