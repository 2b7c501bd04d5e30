/*
 * Whichever instance wakes last becomes Instance. AddLine replaces the child label's text rather
 * than appending to it.
 */
using UnityEngine;

public class HUDLog : MonoBehaviour
{
    public UILabel label;

    public static HUDLog Instance { get; set; }

    private void Awake()
    {
        Instance = this;
        label = GetComponentInChildren<UILabel>();
    }
    
    public void AddLine(string line)
    {
        label.text = line;
    }
	
}
