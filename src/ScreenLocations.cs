/*
 * Location browser. LocationChange shows the displayed location's name and price, shows Prev/Next
 * only inside the locations array, shows Fight or the unavailable panel by ownership and switches
 * the scene to that location. PrevLocation and NextLocation only shift displayedLocation and start
 * blinker; they do not call LocationChange. The money label is rewritten every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenLocations : MonoBehaviour
{
    public Text money;
    public Text locationName;
    public GameObject btnPrev;
    public GameObject btnNext;
    public GameObject btnFight;
    public GameObject locationUnavailable;
    public Text locationPrice;
    public GameObject blinker;
    public GameObject noMoneyPanel;
    public Text noMoneyText;

    /// <summary>
    /// Builds the view before the first frame from whichever location is displayed at that moment.
    /// </summary>
    void Awake()
    {
        LocationChange();
    }

    void Start()
    {
        money.text = MainManager.Instance.money.ToString();
    }

    void Update()
    {
        money.text = MainManager.Instance.money.ToString();
    }

    public void LocationChange()
    {
        locationName.text = LocationsManager.Instance.locations[LocationsManager.Instance.displayedLocation].name;
        locationPrice.text = LocationsManager.Instance.locations[LocationsManager.Instance.displayedLocation].price.ToString();

        // Arrows hide at the ends, so browsing can't leave the array: with 3 locations at index 2,
        // only Prev shows.
        btnPrev.SetActive(LocationsManager.Instance.displayedLocation > 0);
        btnNext.SetActive(LocationsManager.Instance.displayedLocation + 1 < LocationsManager.Instance.locations.Length);

        bool isOwned = LocationsManager.Instance.ownedLocations[LocationsManager.Instance.displayedLocation];

        locationUnavailable.SetActive(!isOwned);
        btnFight.SetActive(isOwned);

        LocationsManager.Instance.SwitchToDisplayed();

        // Only an owned location becomes selectedLocation, so moving onto a locked one keeps the
        // previous selection.
        if (LocationsManager.Instance.ownedLocations[LocationsManager.Instance.displayedLocation])
        {
            LocationsManager.Instance.selectedLocation = LocationsManager.Instance.displayedLocation;
        }
    }

    public void PrevLocation()
    {
        if (blinker.activeSelf)
        {
            return;
        }
        // No refresh happens here; the new location is shown once LocationChange runs.
        LocationsManager.Instance.displayedLocation--;
        blinker.SetActive(true);
    }

    public void NextLocation()
    {
        if (blinker.activeSelf)
        {
            return;
        }
        LocationsManager.Instance.displayedLocation++;
        blinker.SetActive(true);
    }

    public void BuyLocation()
    {
        // If money falls short, the no-money panel opens and nothing is bought or changed.
        if (MainManager.Instance.money < LocationsManager.Instance.locations[LocationsManager.Instance.displayedLocation].price)
        {
            OpenNoMoneyPanel(true, "You don't have enough money to buy this location");
            return;
        }

        LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Location N", LocationsManager.Instance.displayedLocation.ToString());
        GBNHZshow.Instance.Show("buyloc");
        MainManager.Instance.money -= LocationsManager.Instance.locations[LocationsManager.Instance.displayedLocation].price;
        // Rerunning LocationChange shows Fight and makes the newly owned location the selected
        // one.
        LocationsManager.Instance.OwnDisplayed();
        LocationChange();
    }

    public void BackToFighters()
    {
        // Leaving is ignored while blinker is active.
        if (blinker.activeSelf)
        {
            return;
        }
        MainManager.Instance.GoToScreen(MainManager.Instance.screenFighters);
    }

    public void ToDifficulty()
    {
        if (blinker.activeSelf)
        {
            return;
        }
        MainManager.Instance.GoToScreen(MainManager.Instance.screenDifficulty);
    }

    public void OpenNoMoneyPanel(bool open, string message = "")
    {
        noMoneyPanel.SetActive(open);
        if (open)
        {
            noMoneyText.text = message;
        }
    }

    public void GetReward(int type)
    {
        MainManager.Instance.OnShowReward(type);
    }
}
