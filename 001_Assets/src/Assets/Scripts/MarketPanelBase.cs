/*
 * Shared base for market search panels, holding the sort order and the level and price ranges sent
 * with every search. Each filter button opens a number or sort picker whose callback stores the
 * value; number callbacks then call Clamp to keep the ranges valid. Subclasses call Refresh to
 * redraw the labels and the submit button, and implement OnSubmit to send the search. A successful
 * submit hides the button for a short cooldown.
 */
using UnityEngine;
using TMPro;
using Brarator.Unity;
using ThePit.Logic;


public abstract class MarketPanelBase : DirePanelBase
{
    public GameObject SubmitButton;
    public TextMeshProUGUI SortButtonText;

    public TextMeshProUGUI MinLevelText;
    public TextMeshProUGUI MaxLevelText;
    public TextMeshProUGUI MinPriceText;
    public TextMeshProUGUI MaxPriceText;

    private SearchSortOrder _sort;
    private int _minLevel;
    private int _maxLevel;
    private int _minPrice;
    private int _maxPrice;
    /// <summary>
    /// Time.time until which the submit button stays hidden; it is 0 after Reset, so the button
    /// shows at once.
    /// </summary>
    private float _hideSubmitButtonTime;

    protected MarketPanelBase()
    {
    }

    /// <summary>
    /// Label handed to the sort options panel, supplied by each subclass.
    /// </summary>
    protected abstract string TypeDescription { get; }

    private const int PRICE_MAX = 999999999;
    private const int LEVEL_MAX = 20;

    /// <summary>
    /// Sets the widest ranges, levels 1 to 20 and prices 1 to 999,999,999. It does not redraw, so
    /// Refresh must run afterwards.
    /// </summary>
    protected virtual void Reset()
    {
        this._hideSubmitButtonTime = 0.0F;
        this._sort = SearchSortOrder.AlphaA;
        this._minLevel = 1;
        this._maxLevel = MarketPanelBase.LEVEL_MAX;
        this._minPrice = 1;
        this._maxPrice = MarketPanelBase.PRICE_MAX;
    }

    protected virtual void Refresh()
    {
        this.MinLevelText.text = "Min Level\n" + this._minLevel;
        this.MaxLevelText.text = "Max Level\n" + this._maxLevel;
        // The "#,0" format adds group separators, so 1234567 shows as 1,234,567.
        this.MinPriceText.text = "Min Price\n" + this._minPrice.ToString("#,0");
        this.MaxPriceText.text = "Max Price\n" + this._maxPrice.ToString("#,0");

        this.SortButtonText.text = this._sort.GetLongName();

        SbBehaviour.SetEnabled(this.SubmitButton, Time.time >= this._hideSubmitButtonTime);
    }

    public void OnClick_MinLevel()
    {
        SelectNumberPanel numberPanel = PanelManager.ShowPanel<SelectNumberPanel>();
        numberPanel.Set("Minimum Level", this.OnSubmit_MinLevel, null);
    }

    private void OnSubmit_MinLevel(int value, object state)
    {
        this._minLevel = value;
        this.Clamp();
    }

    public void OnClick_MaxLevel()
    {
        SelectNumberPanel numberPanel = PanelManager.ShowPanel<SelectNumberPanel>();
        numberPanel.Set("Maximum Level", this.OnSubmit_MaxLevel, null);
    }

    private void OnSubmit_MaxLevel(int value, object state)
    {
        this._maxLevel = value;
        this.Clamp();
    }

    public void OnClick_MinPrice()
    {
        var numberEntryPanel = PanelManager.ShowPanel<NumberEntryPanel>();
        // The entry panel is given PRICE_MAX, the same bound Clamp enforces afterwards.
        numberEntryPanel.Set("Minimum Price", this.OnSubmit_MinPrice, MarketPanelBase.PRICE_MAX);
    }

    private void OnSubmit_MinPrice(int value)
    {
        this._minPrice = value;
        this.Clamp();
    }

    public void OnClick_MaxPrice()
    {
        var numberEntryPanel = PanelManager.ShowPanel<NumberEntryPanel>();
        numberEntryPanel.Set("Maximum Price", this.OnSubmit_MaxPrice, MarketPanelBase.PRICE_MAX);
    }

    private void OnSubmit_MaxPrice(int value)
    {
        this._maxPrice = value;
        this.Clamp();
    }

    public void OnClick_SortOrder()
    {
        var panel = PanelManager.ShowPanel<SortOptionsPanel>();
        // The sort choice is stored directly, since it needs no clamping.
        panel.Set(this.TypeDescription, i => this._sort = i);
    }

    /// <summary>
    /// Caps each value at its maximum, raises it to at least 1, then lifts the max up to the min if
    /// they crossed. The min is never lowered. A minimum level of 15 with a max of 10 gives 15 to
    /// 15, and a minimum of 25 becomes 20 to 20.
    /// </summary>
    private void Clamp()
    {
        if (this._maxPrice > MarketPanelBase.PRICE_MAX)
            this._maxPrice = MarketPanelBase.PRICE_MAX;

        if (this._minPrice > MarketPanelBase.PRICE_MAX)
            this._minPrice = MarketPanelBase.PRICE_MAX;

        if (this._minPrice < 1)
            this._minPrice = 1;

        if (this._maxPrice < 1)
            this._maxPrice = 1;

        if (this._maxPrice < this._minPrice)
            this._maxPrice = this._minPrice;

        if (this._maxLevel > LEVEL_MAX)
            this._maxLevel = LEVEL_MAX;

        if (this._minLevel > LEVEL_MAX)
            this._minLevel = LEVEL_MAX;

        if (this._minLevel < 1)
            this._minLevel = 1;

        if (this._maxLevel < 1)
            this._maxLevel = 1;

        if (this._maxLevel < this._minLevel)
            this._maxLevel = this._minLevel;
    }

    public void OnClick_Submit()
    {
        // A false result, such as a rejected item search, leaves the button shown and starts no
        // cooldown.
        if (!this.OnSubmit(this._sort, this._minLevel, this._maxLevel, this._minPrice, this._maxPrice))
            return;

        SbBehaviour.Disable(this.SubmitButton);
        // Refresh keeps the button hidden until Time.time reaches this, 3 seconds after a sent
        // search.
        this._hideSubmitButtonTime = Time.time + 3.0F;
    }

    protected abstract bool OnSubmit(SearchSortOrder sort, int minLevel, int maxLevel, int minPrice, int maxPrice);
}
