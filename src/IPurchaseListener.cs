/// <summary>
/// Declares a parameterless bool purchase action and a purchase result callback that carries the
/// id, success and quantity.
/// </summary>
public delegate bool PurchaseAction();

public delegate void PurchaseEventDelegate( string purchaseId, bool success, int quantity );
