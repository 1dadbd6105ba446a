/*
 * Names the interactive UI elements with explicit hexadecimal values from 0x00 to 0x40. The 65
 * values are consecutive and none repeats. Widgets such as the options sliders, switchers and key
 * boxes take one of these values when they are constructed.
 */
namespace LSystemSpace
{
    public static class UIID
    {
        /// <summary>
        /// Every member has an explicit value, so adding or reordering entries does not shift
        /// existing numbers. A new entry would take the next free value, 0x41.
        /// </summary>
        public enum ID
        {
            /// <summary>
            /// Zero is default(ID), so an ID field that was never assigned reads as None.
            /// </summary>
            None = 0x00,
            SwitcherLeft = 0x01,
            SwitcherRight = 0x02,
            Tutorial = 0x03,
            Campaign = 0x04,
            Skirmish = 0x05,
            Options = 0x06,
            Credits = 0x07,
            Exit = 0x08,
            ResolutionSwitcher = 0x09,
            GammaSlider = 0x0A,
            FovSlider = 0x0B,
            RefractionSwitcher = 0x0C,
            SoftParticleSwitcher = 0x0D,
            PostProcessSwitcher = 0x0E,
            MulticoreSwitcher = 0x0F,
            MouseSensitivitySlider = 0x10,
            MusicSlider = 0x11,
            SoundSlider = 0x12,
            VSyncSwitcher = 0x13,
            OptionsAcceptButton = 0x14,
            OptionsCancelButton = 0x15,
            BackButton = 0x16,
            FullScreenSwitcher = 0x17,
            Resume = 0x18,
            ExitToMain = 0x19,
            Restart = 0x1A,
            NewLevel = 0x1B,
            SkirmishPlayButton = 0x1C,
            DifficultySwitcher = 0x1D,
            NotificationOkButton = 0x1E,
            SurrenderButton = 0x1F,
            CampaignLevelSwitcher = 0x20,
            CustomPlayButton = 0x21,
            CustomBackButton = 0x22,
            CustomSaveButton = 0x23,
            CustomUpButton = 0x24,
            CustomDownButton = 0x25,
            Multiplayer = 0x26,
            SearchTypeSwitcher = 0x27,
            MultiplayerLevelSwitcher = 0x28,
            MultiplayerHostButton = 0x29,
            MultiplayerSearchButton = 0x2A,
            MultiplayerCancelButton = 0x2B,
            MultiplayerBackButton = 0x2C,
            SaveButton = 0x2D,
            FindNewGameButton = 0x2E,
            HostNewGameButton = 0x2F,
            NicknameTextbox = 0x30,
            ChatTextbox = 0x31,
            ColourBlindSwitcher = 0x32,
            DemoExitButton = 0x33,
            DemoBuyButton = 0x34,
            ForwardKeyBox = 0x35,
            BackwardKeyBox = 0x36,
            LeftKeyBox = 0x37,
            RightKeyBox = 0x38,
            RollLeftKeyBox = 0x39,
            RollRightKeyBox = 0x3A,
            BoostKeyBox = 0x3B,
            ChatKeyBox = 0x3C,
            PauseKeyBox = 0x3D,
            CampaignPlayButton = 0x3E,
            NextLevel = 0x3F,
            /// <summary>
            /// The highest value, 0x40 (64).
            /// </summary>
            IPTextBox = 0x40
        }
    }
}
