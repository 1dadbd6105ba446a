/*
 * A horizontal slider built from a bar image and a handle image, with a value centred at 0.5. Init
 * reads the matching setting into value and places the handle. While the slider is dragged,
 * OnMouseOver turns the mouse X into a value clamped to [0, 1], moves the handle and calls
 * DoAction. DoAction maps value back into the setting and refreshes whatever uses it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace LSystemSpace
{
    public class Slider : UIObject
    {
        private const string SLIDE_TEXTURE = "sliderbar";
        private const string HANDLE_TEXTURE = "sliderhandle";
        private const string SLIDE_TEXTURE_MOUSEOVER = "sliderbarmouseover";
        private const string HANDLE_TEXTURE_MOUSEOVER = "sliderhandlemouseover";
        private const float HANDLE_WIDTH = 10;
        private const float HANDLE_HEIGHT = 50;
        /// <summary>
        /// A press that starts over the slider sets it, and any release clears it, so a drag
        /// continues after the mouse leaves the bar.
        /// </summary>
        public bool clicked;

        public float value = 0.5f;
        public UIID.ID ID;

        public Slider(Vector2 pos, Vector2 size, HAlign hAlign, VAlign vAlign, UIID.ID ID) : base(pos, size, hAlign, vAlign, true, ContentType.Structural, "")
        {
            this.ID = ID;
            // The bar is narrowed by the handle width so the handle's centre can reach both bar
            // ends. InnerElements[0] is the bar and [1] the handle, and the other methods index
            // them in that order.
            this.InnerElements.Add(new UIObject(Vector2.Zero, size - new Vector2(HANDLE_WIDTH,0), HAlign.Center, VAlign.Center, false, ContentType.Image, SLIDE_TEXTURE));
            this.InnerElements.Add(new UIObject(Vector2.Zero, new Vector2(HANDLE_WIDTH, HANDLE_HEIGHT), HAlign.Center, VAlign.Center, false, ContentType.Image, HANDLE_TEXTURE));
            this.Init();
        }

        public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
        {
            if (isMouseOver)
            {
                // Only the press edge, pressed now and released last frame, starts a drag.
                if (mouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released)
                {
                    clicked = true;
                }
                InnerElements[0].param = SLIDE_TEXTURE_MOUSEOVER;
                InnerElements[1].param = HANDLE_TEXTURE_MOUSEOVER;
            }
            else if (!clicked)
            {                
                // This branch is skipped while clicked, so the hover textures stay during a drag
                // off the slider.
                InnerElements[0].param = SLIDE_TEXTURE;
                InnerElements[1].param = HANDLE_TEXTURE;
            }
            // The release is caught even with the mouse outside, which ends a drag anywhere.
            if (mouseState.LeftButton == ButtonState.Released && lastMouseState.LeftButton == ButtonState.Pressed)
            {
                clicked = false;
            }

            if (clicked)
            {
                // Mouse X relative to the bar's left edge, divided by its scaled width and
                // clamped: the left edge gives 0 and the right edge gives 1.
                value = Math.Min(1f, Math.Max(0f, (mouseState.X - InnerElements[0].topLeft.X) / InnerElements[0].scaledSize.X));
                // Offset from the centred handle position: value 0 puts the handle half a bar
                // width left, value 1 half a bar width right.
                InnerElements[1].pos.X = (value - 0.5f) * InnerElements[0].size.X;
                param = SLIDE_TEXTURE_MOUSEOVER;
                InnerElements[1].param = HANDLE_TEXTURE_MOUSEOVER;
                DoAction();
            }
        }

        public override void Init()
        {
            switch (ID)
            {
                case UIID.ID.GammaSlider:
                    // Gamma 0.5 to 1.5 maps inversely to values 1 to 0, so gamma 1 sits at the
                    // centre.
                    value = 1f - (Settings.Instance.GAMMA_CORRECTION - 0.5f);
                    break;
                case UIID.ID.FovSlider:
                    // FOV 70 to 90 maps to 0 to 1; for example, 80 gives 0.5.
                    value = (Settings.Instance.FOV - 70f) / 20f;
                    break;
                case UIID.ID.MouseSensitivitySlider:
                    // Logarithmic: sensitivities 0.5, 1 and 2 map to 0, 0.5 and 1.
                    value = (float)Math.Log(Settings.Instance.MOUSE_SENSITIVITY, 2.0) / 2f + 0.5f;
                    break;
                case UIID.ID.SoundSlider:
                    value = Settings.Instance.SOUND_VOLUME;
                    break;
                case UIID.ID.MusicSlider:
                    value = Settings.Instance.MUSIC_VOLUME;
                    break;
            }
            InnerElements[1].pos.X = (value - 0.5f) * InnerElements[0].size.X;
            base.Init();
        }
        /// <summary>
        /// Inverse of the mappings in Init, run on every drag frame. Each branch also pushes the
        /// new setting to the component that uses it.
        /// </summary>
        public void DoAction()
        {
            switch (ID)
            {
                case UIID.ID.RefractionSwitcher:
                case UIID.ID.SoftParticleSwitcher:
                case UIID.ID.PostProcessSwitcher:
                case UIID.ID.MulticoreSwitcher:
                    break;
                case UIID.ID.GammaSlider:
                    Settings.Instance.GAMMA_CORRECTION = 1f - value + 0.5f;
                    Renderer.Instance.SetGammaRamp(Settings.Instance.GAMMA_CORRECTION);
                    break;
                case UIID.ID.FovSlider:
                    Settings.Instance.FOV = value * 20f + 70f;
                    LSystemGame.instance.camera.InitializeDisplay();
                    break;
                case UIID.ID.MouseSensitivitySlider:
                    // 2^(2v-1): value 0.5 gives 1 and value 1 gives 2.
                    Settings.Instance.MOUSE_SENSITIVITY = (float)Math.Pow(2.0, value * 2f - 1f);
                    break;
                case UIID.ID.SoundSlider:
                    Settings.Instance.SOUND_VOLUME = value;
                    SoundManager.Instance.UpdateVolumes();
                    break;
                case UIID.ID.MusicSlider:
                    Settings.Instance.MUSIC_VOLUME = value;
                    SoundManager.Instance.UpdateVolumes();
                    break;
            }
        }
    }
}
