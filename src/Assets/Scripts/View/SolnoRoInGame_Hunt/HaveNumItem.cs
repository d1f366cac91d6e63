/*
 * One reusable widget that shows either a title with a number or an icon with a number. Each
 * setter first hides all three parts through Reset and then shows only the parts it needs, and
 * every part is optional because each is checked for null.
 */
using UnityEngine;

public class HaveNumItem : MonoBehaviour {
    public UISprite Icon;
    public UILabel Title;
    public UILabel Num;

    public void InitByTile(string title, string num) {
        Reset();
        if (Title != null) {
            Title.gameObject.SetActive(true);
            Title.text = title;
        }

        if (Num != null) {
            Num.gameObject.SetActive(true);
            Num.text = num;
        }

        if (Icon != null) {
            Icon.gameObject.SetActive(false);
        }
    }

    public void InitBtyIcon(string sprName, string num) {
        Reset();
        if (Title != null) {
            Title.gameObject.SetActive(false);
        }

        if (Num != null) {
            Num.gameObject.SetActive(true);
            Num.text = num;
        }

        if (Icon != null) {
            Icon.gameObject.SetActive(true);
            // The sprite name is looked up in whatever atlas Icon already uses.
            Icon.spriteName = sprName;
        }
    }

    public void Reset() {
        if (Title != null) {
            Title.gameObject.SetActive(false);
        }

        if (Num != null) {
            Num.gameObject.SetActive(false);
        }

        if (Icon != null) {
            Icon.gameObject.SetActive(false);
        }
    }
}
