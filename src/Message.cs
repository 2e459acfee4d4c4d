/*
 * Shows a text on a translucent panel for displayTime seconds. Text and panel fade together over
 * the last fadeOutTime seconds, and the panel is deactivated once the message is over. An overload
 * picks the text for a collected upgrade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour {

    public Text text;
    public GameObject panel;
    public Image panelImage;
    public List<string> upgradeMessages;

    public float displayTime = 5f;
    public float fadeOutTime = 1f;
    public float panelAlpha = 0.5f;
    private float displayTimeLeft;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		// displayTimeLeft starts at 0, so nothing happens until SetMessage starts a countdown.
		if(displayTimeLeft > 0)
        {
            displayTimeLeft -= Time.deltaTime;
            if(displayTimeLeft <= 0)
            {
                SetAlpha(0f);
            }
            else if(displayTimeLeft < fadeOutTime){
                // Example: with fadeOutTime 1 and 0.25 s left, the text alpha is 0.25 and the
                // panel alpha is 0.25 × panelAlpha 0.5 = 0.125.
                SetAlpha(displayTimeLeft / fadeOutTime);
            }
        }
	}

    public void SetMessage(UpgradeBehaviour.UpgradeType gotUpgrade)
    {
        // The list is indexed by the enum's numeric value, so upgradeMessages must follow
        // UpgradeType's declaration order, with AirJump at 0.
        SetMessage(upgradeMessages[(int) gotUpgrade]);
    }

    public void SetMessage(string newString)
    {
        text.text = newString;
        displayTimeLeft = displayTime;
        SetAlpha(1);
    }

    private void SetAlpha(float alpha)
    {
        // The panel is switched off entirely at alpha 0 and switched on again by SetMessage.
        panel.SetActive(alpha > 0);

        Color color = text.color;
        color.a = alpha;
        text.color = color;

        color = panelImage.color;
        color.a = alpha * panelAlpha;
        panelImage.color = color;
    }
}
