/*
 * Declares a payment backend: Init takes the Product list, and the other members purchase, consume
 * and restore items, fill a balance, and report a waiting text key and the current sale.
 */
using System.Collections.Generic;

public interface IPaymentManager {
    void Init(List<Product> products);
    void Purchase(string productId);
    bool IsConsumedItemsEnabled();
    void Consume(string productId);
    void RestorePurchases();
    void FillBalance(int fillAmount);
    string GetWaitingTextKey();
    SaleData GetCurrentSale();
}
