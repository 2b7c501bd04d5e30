/*
 * Declares no members, so it behaves exactly as PopupDialog.
 */
using UnityEngine;

public class SalesPopupDialog : PopupDialog 
{
}
