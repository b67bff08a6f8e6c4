/*
 * Shows a panel for buying ad removal and removes its own object once the NoAds preference is 1.
 * BuyNoAds passes the purchase to Purchaser and then checks again; the button stays if the
 * preference is not 1 yet.
 */
using UnityEngine;

public class GetNoAds : MonoBehaviour
{

    public GameObject BuyPanel;
    // Use this for initialization
    void Start()
    {
        Debug.Log("NOADS, IF 1 IT IS BOUGHT, IF 0 SHOULD SHOW ADS : : : : : " + PlayerPrefs.GetInt("NoAds"));
        UpdateButton();
    }

    public void BuyNoAds()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            Debug.Log("ALready Bought");
            return;
        }

        Purchaser.Instance.BuyNoAds();
        BuyPanel.SetActive(false);
        UpdateButton();
    }

    public void UpdateButton()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            Destroy(gameObject);
        }
    }


    public void OpenClosePanel()
    {
        BuyPanel.SetActive(!BuyPanel.activeSelf);
    }
}
