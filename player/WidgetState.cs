// What the player's `show` command prints of a component: the state a person would see on screen.
using System.Globalization;
using UnityEngine;

namespace Player
{
    public static class WidgetState
    {
        /// <summary>
        /// Formats with at most two decimals, trailing zeros dropped and always a dot, whatever the
        /// locale: 0.5 gives "0.5", 1.237 gives "1.24", 2f gives "2".
        /// </summary>
        static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

        /// <summary>
        /// The first matching case wins, so the order of checks decides which state a component
        /// shows. Returns null when nothing about it is worth printing.
        /// </summary>
        public static string Describe(Component c)
        {
            var label = c as UILabel;
            // Newlines are escaped so that each component stays on one line of output.
            if (label != null) return "[label \"" + label.text.Replace("\n", "\\n") + "\"]";
            var sprite = c as UISprite;
            // A full sprite (fill 1) omits the fill part.
            if (sprite != null) return "[sprite " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + F(sprite.fillAmount) : "") + "]";
            var texture = c as UITexture;
            if (texture != null) return "[texture" + (texture.mainTexture != null ? " " + texture.mainTexture.name : "") + "]";
            var panel = c as UIPanel;
            if (panel != null) return "[panel alpha " + F(panel.alpha) + (panel.showHideState != UIPanel.PanelShowHideState.None ? " " + panel.showHideState : "") + "]";
            var toggle = c as UIToggle;
            if (toggle != null) return "[toggle " + (toggle.value ? "on" : "off") + "]";
            var bar = c as UIProgressBar;
            if (bar != null) return "[" + (c is UISlider ? "slider " : c is UIScrollBar ? "scrollbar " : "progress ") + F(bar.value) + "]";
            var input = c as UIInput;
            if (input != null) return "[input \"" + input.value + "\"]";
            var button = c as UIButton;
            if (button != null && !button.isEnabled) return "[button disabled]";
            var audio = c as AudioSource;
            if (audio != null && audio.isPlaying && audio.clip != null) return "[plays " + audio.clip.name + "]";
            // Reached when the source is silent, or playing with no clip.
            if (audio != null && audio.LastPlayed != null) return "[played " + audio.LastPlayed.name + ", " + audio.Played.Count + " sounds]";
            if (c is GoogleAnalyticsV3 && GoogleAnalyticsV3.Hits.Count > 0)
                return "[analytics " + GoogleAnalyticsV3.Hits.Count + " hits, last " + GoogleAnalyticsV3.Hits[GoogleAnalyticsV3.Hits.Count - 1] + "]";
            var mos = c as MovableObjectScript;
            if (mos != null) return "[" + (mos.Fixed ? "fixed" : "movable") + (mos.IsOverlapped ? " overlapped" : "") + " rot " + F(mos.transform.eulerAngles.z) + "]";
            var harpoon = c as Harpoon;
            if (harpoon != null) return "[harpoon direction " + harpoon.Direction + " force " + F(harpoon.cutter.harpoonForce) + "]";
            var cam = c as Camera;
            if (cam != null && !cam.orthographic) return "[camera fov " + F(cam.fieldOfView) + "]";
            var rope = c as RopeGenerator;
            if (rope != null) return "[rope " + string.Join(" - ", rope.startControlPoints.ConvertAll(p => p.name)) + (rope.Fixed ? " fixed" : "") + (rope.isBreaked() ? " cut" : "") + "]";
            var hammer = c as Hammer;
            if (hammer != null && hammer.activated) return "[hammer hit]";
            var anim = c as Animation;
            if (anim != null && anim.isPlaying)
            {
                // The one that plays most: in a cross-fade, the one fading in once it passes half.
                AnimationState top = null;
                // With `>=`, the later of equally weighted states wins.
                foreach (AnimationState s in anim) if (s.enabled && (top == null || s.weight >= top.weight)) top = s;
                return "[animation " + top.name + "]";
            }
            var renderer = c as Renderer;
            if (renderer != null && renderer.sharedMaterial != null) return "[material " + renderer.sharedMaterial.name + "]";
            var t = c as Transform;
            // A transform with no local rotation gives null.
            if (t != null && t.localRotation != Quaternion.identity)
                return "[rotation " + F(t.localEulerAngles.x) + ", " + F(t.localEulerAngles.y) + ", " + F(t.localEulerAngles.z) + "]";
            return null;
        }
    }
}
