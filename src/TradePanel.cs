using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal trade screen for one trade partner (a team in a sector). The partner's goods are listed
/// with their stock; the player picks one and a quantity, then buys or sells. Trades are paid in the
/// team's preferred resource, at the partner's prices, against the player ship's cargo and the
/// partner's stock.
/// </summary>
public class TradePanel : MonoBehaviour
{
    public TextMeshProUGUI title;
    public Image portrait;
    [Tooltip("The team's trade greeting")]
    public TextMeshProUGUI greeting;
    [Tooltip("What the trades are paid in and how much of it the player has")]
    public TextMeshProUGUI currency;
    [Tooltip("Stock, cargo and prices of the selected commodity")]
    public TextMeshProUGUI details;
    [Tooltip("Outcome of the last trade, or why it was refused")]
    public TextMeshProUGUI message;
    public RectTransform commodityList;
    [Tooltip("Inactive row copied once per commodity")]
    public UIButton commodityButtonPrototype;
    public TMP_InputField quantityInput;
    public UIButton buyButton;
    public UIButton sellButton;
    public UIButton closeButton;

    private TradePartner _trader;
    private Commodity _selected = Commodity.NOTHING;
    private Dictionary<Commodity, UIButton> _rows = new Dictionary<Commodity, UIButton>();
    private ModalDialogue _modal;
    private GameManager.GameContext _previousContext;

    /// <summary>
    /// The partner to trade with; set before Show.
    /// </summary>
    public TradePartner Trader
    {
        get { return _trader; }
        set
        {
            _trader = value;
            _selected = Commodity.NOTHING;
        }
    }

    private ModalDialogue Modal
    {
        get
        {
            if (_modal == null)
            {
                _modal = GetComponent<ModalDialogue>();
            }
            return _modal;
        }
    }

    /// <summary>
    /// The team's preferred resource, in which every price is given.
    /// </summary>
    private Commodity Currency => Trader.Team.preferedResource;

    /// <summary>
    /// The quantity typed in; anything unreadable or below 1 counts as 1.
    /// </summary>
    private int Quantity
    {
        get
        {
            int quantity;
            if (!int.TryParse(quantityInput.text, out quantity) || quantity < 1)
            {
                quantity = 1;
            }
            return quantity;
        }
    }

    void Awake()
    {
        buyButton.Button.onClick.AddListener(Buy);
        sellButton.Button.onClick.AddListener(Sell);
        closeButton.Button.onClick.AddListener(Close);
        quantityInput.onValueChanged.AddListener(QuantityChanged);
    }

    /// <summary>
    /// Opens the panel for the current Trader. The partner's stock first catches up with the game
    /// time that passed since the last visit.
    /// </summary>
    public void Show()
    {
        if (MetaUIManager.IsOpen(Modal) || Modal.IsOpen)
        {
            return;
        }

        Trader.UpdateCurrentQuantities();

        title.text = Trader.Team.DisplayName;
        portrait.sprite = Trader.Team.tradePortrait;
        greeting.text = string.IsNullOrEmpty(Trader.Team.tradeText) ? string.Empty : LocalizationManager.Parse(Trader.Team.tradeText);
        message.text = string.Empty;
        if (string.IsNullOrEmpty(quantityInput.text))
        {
            quantityInput.text = "1";
        }

        // The context is restored in CloseComplete, after the hide animation.
        _previousContext = GameManager.Context;
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
        MetaUIManager.OpenModal(Modal);
        SoundManager.PlayUI(UISound.OPEN_SURVEY, 1f);

        BuildList();
        Refresh();
    }

    public void Close()
    {
        MetaUIManager.CloseModal(Modal);
        SoundManager.PlayUI(UISound.CLOSE_SURVEY, 1f);
    }

    /// <summary>
    /// Meant to be called when the hide animation ends.
    /// </summary>
    public void CloseComplete()
    {
        GameManager.Context = _previousContext;
        gameObject.SetActive(false);
    }

    public void Select(Commodity commodity)
    {
        _selected = commodity;
        message.text = string.Empty;
        Refresh();
    }

    /// <summary>
    /// Buys the quantity of the selected commodity, if the partner has that much in stock and the
    /// player can pay for it.
    /// </summary>
    public void Buy()
    {
        if (_selected == Commodity.NOTHING)
        {
            return;
        }

        int quantity = Quantity;
        int available = Trader.GetAvailable(_selected);
        if (quantity > available)
        {
            Refuse(string.Format("{0} have only {1} {2} to sell.", Trader.Team.DisplayName, available, CommodityUtil.CommodityName(_selected)));
            return;
        }

        int price = Trader.GetQtyBuyPrice(_selected, quantity);
        if (Player.GetResourceQty(Currency) < price)
        {
            Refuse(string.Format("Not enough {0}: {1} needed, {2} in the hold.", CommodityUtil.CommodityName(Currency), price, Player.GetResourceQty(Currency)));
            return;
        }

        // Through the interaction so that a trade during a conversation shows in its log.
        InteractionManager interaction = Manager<InteractionManager>.Instance;
        interaction.Take(Currency.ToString(), price);
        interaction.Give(_selected.ToString(), quantity);
        Trader.ChangeCurrent(_selected, -quantity);
        Trader.ChangeCurrent(Currency, price);

        SoundManager.PlayUI(UISound.COIN);
        message.text = string.Format("Bought {0} {1} for {2} {3}.", quantity, CommodityUtil.CommodityName(_selected), price, CommodityUtil.CommodityName(Currency));
        Refresh();
    }

    /// <summary>
    /// Sells the quantity of the selected commodity, if the player has that much and the partner
    /// can pay for it. A sale that would pay nothing is refused.
    /// </summary>
    public void Sell()
    {
        if (_selected == Commodity.NOTHING)
        {
            return;
        }

        int quantity = Quantity;
        int held = Player.GetResourceQty(_selected);
        if (quantity > held)
        {
            Refuse(string.Format("Only {0} {1} in the hold.", held, CommodityUtil.CommodityName(_selected)));
            return;
        }

        int price = Trader.GetQtySellPrice(_selected, quantity);
        if (price < 1)
        {
            Refuse(string.Format("{0} {1} would fetch nothing; offer more.", quantity, CommodityUtil.CommodityName(_selected)));
            return;
        }
        if (Trader.GetAvailable(Currency) < price)
        {
            Refuse(string.Format("{0} cannot pay {1} {2}.", Trader.Team.DisplayName, price, CommodityUtil.CommodityName(Currency)));
            return;
        }

        InteractionManager interaction = Manager<InteractionManager>.Instance;
        interaction.Take(_selected.ToString(), quantity);
        interaction.Give(Currency.ToString(), price);
        Trader.ChangeCurrent(_selected, quantity);
        Trader.ChangeCurrent(Currency, -price);

        SoundManager.PlayUI(UISound.COIN);
        message.text = string.Format("Sold {0} {1} for {2} {3}.", quantity, CommodityUtil.CommodityName(_selected), price, CommodityUtil.CommodityName(Currency));
        Refresh();
    }

    private void QuantityChanged(string text)
    {
        if (Trader != null)
        {
            Refresh();
        }
    }

    private void Refuse(string reason)
    {
        message.text = reason;
        SoundManager.PlayUI(UISound.ERROR);
    }

    /// <summary>
    /// One row per commodity the team has a price for, in the team's order; the currency itself is
    /// not traded. The first row is selected when nothing is.
    /// </summary>
    private void BuildList()
    {
        foreach (UIButton row in _rows.Values)
        {
            row.gameObject.SetActive(false);
            Destroy(row.gameObject);
        }
        _rows.Clear();

        foreach (CommodityPrice price in Trader.Team.startingPrices)
        {
            Commodity commodity = price.commodity;
            if (commodity == Commodity.NOTHING || commodity == Currency || _rows.ContainsKey(commodity))
            {
                continue;
            }

            UIButton row = Instantiate(commodityButtonPrototype, commodityList, false);
            row.gameObject.SetActive(true);
            row.Button.onClick.AddListener(() => Select(commodity));
            _rows[commodity] = row;
        }

        if (!_rows.ContainsKey(_selected))
        {
            _selected = Commodity.NOTHING;
            foreach (Commodity commodity in _rows.Keys)
            {
                _selected = commodity;
                break;
            }
        }
    }

    private void Refresh()
    {
        currency.text = string.Format("Prices in {0}. In the hold: {1}", CommodityUtil.CommodityName(Currency), Player.GetResourceQty(Currency));

        foreach (KeyValuePair<Commodity, UIButton> pair in _rows)
        {
            pair.Value.buttonLabel.text = string.Format("{0}: {1} in stock, {2} in the hold",
                CommodityUtil.CommodityName(pair.Key), Trader.GetAvailable(pair.Key), Player.GetResourceQty(pair.Key));
            // The selected row is the one that cannot be clicked.
            pair.Value.Button.interactable = pair.Key != _selected;
        }

        bool selected = _selected != Commodity.NOTHING;
        buyButton.Button.interactable = selected;
        sellButton.Button.interactable = selected;
        if (!selected)
        {
            details.text = "Nothing to trade.";
            return;
        }

        int quantity = Quantity;
        details.text = string.Format("{0}\nBuy {1} for {2} {4}\nSell {1} for {3} {4}",
            CommodityUtil.CommodityName(_selected), quantity,
            Trader.GetQtyBuyPrice(_selected, quantity), Trader.GetQtySellPrice(_selected, quantity),
            CommodityUtil.CommodityName(Currency));
    }
}
