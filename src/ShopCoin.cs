/*
 * Shows one coin pack's price and coin amount, and buys it through BridgeController when clicked.
 * The stored Id picks a product identifier. When the purchase listener is invoked, it passes
 * -CoinCong to MainMenuCTL.SetCoin and starts the coin animation. SetCoinShop must run first so Id
 * and CoinCong are set.
 */
using UnityEngine;
using LormeTix.Bridge;
using UnityEngine.Events;

public class ShopCoin : MonoBehaviour
{
    [SerializeField]
    private UILabel _TxtCost;
    [SerializeField]
    private UILabel _TxtCoinCanGet;
    [SerializeField]
    private Transform _SprtieSinhAnimtien;

    private int Id;
    private int CoinCong;

    public void SetCoinShop(int id,float cost,  int coincanget)
    {
        this.Id = id;
        _TxtCost.text = "$" + cost.ToString();
        _TxtCoinCanGet.text = "+" + coincanget.ToString();
        CoinCong = coincanget;
    }
    

    public void ClickNhanCoin()
    {
        var productid = "1";
        // Ids 0 to 4 map to product identifiers; any other Id keeps "1".
        switch (Id)
        {
            case 0:
                productid = "buy4000coins";
                break;
            case 1:
                productid = "buy25000coins";
                break;
            case 2:
                productid = "buy55000coins";
                break;
            case 3:
                productid = "buy120000coins";
                break;
            case 4:
                productid = "buy310000coins";
                break;
            default:
                break;
        }

        UnityStringEvent listener = new UnityStringEvent();
        // The result string isn't inspected; any invocation of the listener runs this body.
        listener.AddListener((result) =>
        {
            MainMenuCTL._instance.SetCoin(-CoinCong, 0.3f);
            MainMenuCTL._instance.StartAnimCoin(this.transform.position, true, new Vector2(0.15f, 0.15f));
        });
        BridgeController.instance.PurchaseProduct(productid, listener);
        // Runs right after PurchaseProduct returns, outside the listener, so it does not wait for
        // the purchase result.
        MainMenuCTL._instance.ClickButton();
    }
}
