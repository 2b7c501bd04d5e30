/*
 * Applies one of a set of preset looks to the UILabel on the same object. ChangeStyle picks the
 * normal or the disabled preset, first sets the outline colour and width for that preset, then
 * sets the fill as a plain colour or a gradient. Awake applies the normal preset, and other code
 * can call ChangeStyle(true) to switch to the disabled one.
 */
using UnityEngine;

public class GUIStyleM : MonoBehaviour
{
    public GUILabelStyle labelStyle;
    public GUILabelStyle disabledStyle;
    
    private void Awake()
    {
        // Applies the normal look as soon as the object exists.
        ChangeStyle(false);
    }

    public void ChangeStyle(bool disabled = false)
    {
        // Choosing the None preset for either state leaves the label exactly as it is when
        // switched to that state.
        GUILabelStyle style = disabled ? disabledStyle : labelStyle;
        if (style != GUILabelStyle.None)
        {
            // With no UILabel on this object the call changes nothing.
            UILabel label = GetComponent<UILabel>() as UILabel;
            if (label)
            {
                // Outline step: the branches are independent and test distinct values, so at most
                // one sets the effect. Orange uses a thin 0.5 outline, HallFloor a 4.0 outline,
                // and the others 2.0.
                if (style == GUILabelStyle.Orange)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(0.5f, 0.5f);
                    label.effectColor = new Color(1.0f, 0.5f, 0.125f);              // orange outline
                }
                
                // FillYellow shares the Default brown outline and differs only in its fill below.
                if (style == GUILabelStyle.Default || style == GUILabelStyle.FillYellow)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.5f, 0.275f, 0.125f, 0.5f);      // brown outline
                }
                
                if (style == GUILabelStyle.Green)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.125f, 0.275f, 0.000f, 0.5f);    // green outline
                }

                if (style == GUILabelStyle.Disabled)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.25f, 0.25f, 0.25f, 0.5f);    // grey outline
                }

                if (style == GUILabelStyle.Blue)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.15f, 0.35f, 0.50f, 0.5f);       // blue outline
                }

                if (style == GUILabelStyle.Pink)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.625f, 0.275f, 0.000f, 0.5f);    // pink outline
                }

                if (style == GUILabelStyle.Purple)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.5f, 0.25f, 0.5f, 0.5f);         // purple outline
                }

                if (style == GUILabelStyle.RedDiscount)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(1.0f, 0.0f, 0.0f, 0.5f);          // red outline
                }

                if (style == GUILabelStyle.RedShop)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.6f, 0.3f, 0.2f, 0.5f);         // pastel outline
                }

                if (style == GUILabelStyle.HallFloor)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(4.0f, 4.0f);
                    label.effectColor = new Color(0.25f, 0.125f, 0.0f, 0.5f);       // brown outline
                }

                // Screenshot uses the same brown as Default but fully opaque.
                if (style == GUILabelStyle.Screenshot)
                {
                    label.effectStyle = UILabel.Effect.Outline;
                    label.effectDistance = new Vector2(2.0f, 2.0f);
                    label.effectColor = new Color(0.5f, 0.275f, 0.125f, 1.0f);      // brown outline
                }


                // Fill step. FUIText matches none of the outline branches above, so its outline
                // stays as set on the prefab. This branch only sets a flat grey fill.
                if (style == GUILabelStyle.FUIText)
                {
                    label.color = new Color(0.25f, 0.25f, 0.25f);                   // grey-black fill
                }
                else if(style == GUILabelStyle.FillYellow)
                {
                    label.applyGradient = true;
                    label.gradientTop = new Color(1.0f, 1.0f, 1.0f);                // top white
                    label.gradientBottom = new Color(1.0f, 0.625f, 0.125f);         // bottom bright orange fill
                }
                else if(style == GUILabelStyle.HallFloor)
                {
                    label.color = new Color(0.51f, 0.28f, 0.0f);                    // brown fill
                }
                else if (style == GUILabelStyle.Screenshot)
                {
                    label.applyGradient = true;
                    label.gradientTop = new Color(1.0f, 1.0f, 1.0f);                // top white
                    label.gradientBottom = new Color(0.78f, 0.78f, 0.78f);          // bottom gray fill
                }
                else
                {
                    label.applyGradient = true;
                    label.gradientTop = new Color(1.0f, 1.0f, 1.0f);                // top white
                    label.gradientBottom = new Color(0.75f, 0.75f, 0.75f);          // bottom gray fill
                }
            }
        }
    }
}
