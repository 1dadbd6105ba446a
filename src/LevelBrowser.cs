/*
 * Level selection screen that lists level seeds as a scrolling column of four thumbnails, with
 * three tabs for the three modes and a larger preview of the selected seed. InitMode picks the
 * seed list and rebuilds the thumbnails. Scroll moves the top index by a signed number of rows and
 * calls UpdateThumbnailsAndButtons, which keeps the thumbnails still in view and creates only the
 * new ones. Each thumbnail holds one of four render target indices, tracked in takenRenderTargets
 * and recycled as thumbnails leave. In Random mode the seed list grows on demand, so the list has
 * no bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class LevelBrowser : UIObject
    {
        public static LevelBrowser Instance;
        /// <summary>
        /// Thumbnail rows are THUMBNAIL_HEIGHT + 30 = 210 pixels apart, which also gives the scroll
        /// pane a height of 4 * 210 = 840.
        /// </summary>
        public const int THUMBNAIL_WIDTH = 240, THUMBNAIL_HEIGHT = 180;
        public const int NUM_THUMBNAILS = 4;
        public Random r = new Random();
        private List<UIObject> thumbnails = new List<UIObject>();
        /// <summary>
        /// Render target indices (0 to NUM_THUMBNAILS - 1) held by the current thumbnails; an index
        /// is freed when its thumbnail is removed.
        /// </summary>
        public List<int> takenRenderTargets = new List<int>();
        Button upButton;
        Button downButton;
        /// <summary>
        /// In Favorites and RecentlyPlayed modes this is the same list object held by SavedLevels,
        /// not a copy; in Random mode it is filled with seeds from r.
        /// </summary>
        public List<int> levelList;
        public LevelPreview levelPreview;
        public Mode mode;
        public int selectedSeed;
        /// <summary>
        /// Index into levelList of the seed shown in the top thumbnail.
        /// </summary>
        int browseIndex;
        UIObject scrollablePane;
        public enum Mode { Random, Favorites, RecentlyPlayed };
        /// <summary>
        /// Wheel movement not yet turned into whole rows; partial notches carry over between calls.
        /// </summary>
        int amountScrolled = 0;
        public LevelBrowser()
            : base(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, true, ContentType.Structural, "")
        {
            Instance = this;
            levelPreview = new LevelPreview();

            InnerElements.Add(new UIObject(Vector2.Zero, new Vector2(900, 80), HAlign.Left, VAlign.Top, false, ContentType.Image, "browsertitlebox",
                new List<UIObject>() { new Label(new Vector2(60, 0), HAlign.Left, VAlign.Bottom, "Select a Level", Label.Style.big) }));
            InnerElements.Add(new UIObject(
                new Vector2(0,80), new Vector2(0,50), HAlign.Fill, VAlign.Top, false, ContentType.Structural, "",
                new List<UIObject>() 
                {
                    new LevelBrowserTab(new Vector2(0, 0), new Vector2(200, 0), HAlign.Left, VAlign.Fill, "Random", Mode.Random),
                    new LevelBrowserTab(new Vector2(200, 0), new Vector2(200, 0), HAlign.Left, VAlign.Fill, "Saved", Mode.Favorites),
                    new LevelBrowserTab(new Vector2(400, 0), new Vector2(200, 0), HAlign.Left, VAlign.Fill, "Recent", Mode.RecentlyPlayed)
                }
                ));

            downButton = new Button(new Vector2(0, -5), new Vector2(50, 50), HAlign.Center, VAlign.Bottom, UIID.ID.CustomDownButton, "switcherdown", "switcherdownmouseover", "switcherdownpressed");
            upButton = new Button(new Vector2(0, 5), new Vector2(50, 50), HAlign.Center, VAlign.Top, UIID.ID.CustomUpButton, "switcherup", "switcherupmouseover", "switcheruppressed");

            scrollablePane = new UIObject(Vector2.Zero, new Vector2(0, NUM_THUMBNAILS*210), HAlign.Fill, VAlign.Center, false, ContentType.Structural, "", thumbnails);
            InnerElements.Add(new UIObject(new Vector2(0, 130), new Vector2(620, 0), HAlign.Left, VAlign.Fill, false, ContentType.Image, "browserbackground"));
            InnerElements.Add(new UIObject(
                Vector2.Zero, new Vector2(300, 950), HAlign.Left, VAlign.Bottom, false, ContentType.Structural, "hotbar",
                new List<UIObject>()
                {
                    scrollablePane,
                    upButton,
                    downButton
                }));
            InnerElements.Add(new UIObject(
                new Vector2(300, 0), new Vector2(0, 950), HAlign.Fill, VAlign.Bottom, false, ContentType.Structural, "",
                new List<UIObject>() 
                {
                    new Button(new Vector2(-450, -30), new Vector2(250,65), HAlign.Center, VAlign.Bottom, UIID.ID.CustomPlayButton, 
                        "button", "buttonmouseover", "buttonpressed",
                        new List<UIObject>() {new Label(Vector2.Zero, HAlign.Center, VAlign.Center, "Play")}),
                    new Button(new Vector2(-67, -30), new Vector2(250,65), HAlign.Center, VAlign.Bottom, UIID.ID.CustomSaveButton, 
                        "button", "buttonmouseover", "buttonpressed",
                        new List<UIObject>() {new Label(Vector2.Zero, HAlign.Center, VAlign.Center, "Save")}),
                    new Button(new Vector2(316, -30), new Vector2(250,65), HAlign.Center, VAlign.Bottom, UIID.ID.CustomBackButton, 
                        "button", "buttonmouseover", "buttonpressed",
                        new List<UIObject>() {new Label(Vector2.Zero, HAlign.Center, VAlign.Center, "Back")})
                }
                ));
        }

        public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
        {
            if (mouseState.X >= scrollablePane.topLeft.X && mouseState.X <= scrollablePane.topLeft.X + scrollablePane.scaledSize.X && 
                mouseState.Y >= scrollablePane.topLeft.Y && mouseState.Y <= scrollablePane.topLeft.Y + scrollablePane.scaledSize.Y)
            {
                // A drop in the wheel value gives a positive amount, which moves down the list;
                // one 120-unit notch gives amt = 1 and brings the remainder back to 0.
                amountScrolled += (lastMouseState.ScrollWheelValue - mouseState.ScrollWheelValue);
                int amt = amountScrolled / 120;
                if (amt != 0)
                {
                    // Whole rows are used up even when the move below is refused at either end of
                    // the list, so no backlog of wheel movement builds up.
                    amountScrolled -= amt * 120;
                    if (browseIndex + amt >= 0 && browseIndex + amt < levelList.Count)
                    {
                        Scroll(amt);
                    }
                }
            }
        }

        public override void Init()
        {
            InitMode(Mode.Random);
            // Random mode has already generated five seeds at this point, so index 0 exists.
            this.selectedSeed = levelList[0];
            levelPreview.SetSeed(selectedSeed);
            // Sets the skybox directly, unlike SetSelectedSeed, which goes through the renderer's
            // transition.
            Renderer.Instance.skyboxTex = Renderer.Instance.skyboxTextures[levelPreview.lsystem.skyboxNum];
            LSystemGame.instance.camera.Init(false);
        }

        public void InitMode(Mode mode)
        {
            this.mode = mode;
            browseIndex = 0;
            takenRenderTargets.Clear();
            if (mode == Mode.Random)
            {
                levelList = new List<int>();
            }
            else if (mode == Mode.Favorites)
            {
                levelList = SavedLevels.Instance.Saved;
            }
            else if (mode == Mode.RecentlyPlayed)
            {
                levelList = SavedLevels.Instance.RecentlyPlayed;
            }
            UpdateThumbnailsAndButtons(false, 0);
        }

        /// <summary>
        /// scrolls level browser thumbnail list by delta tiles and updates thumbnails frp,
        /// setting the thumbnails in the proper spots and disabling up/down buttons if
        /// it's at the top/bottom of the list
        /// </summary>
        /// <param name="delta"></param>
        public void Scroll(int delta)
        {
            // The index never drops below 0; only the non-random modes cap it at the last seed,
            // because Random mode adds seeds as needed.
            browseIndex = Math.Max(0, browseIndex + delta);
            if (mode != Mode.Random)
            {
                browseIndex = Math.Min(levelList.Count - 1, browseIndex);
            }
            UpdateThumbnailsAndButtons(true, delta);
        }

        ///<summary> scrolls level browser by delta tiles and updates thumbnails.
        ///if scroll is false here we should set delta to NUM_THUMBNAILS;
        ///otherwise we scroll as usual, deleting and adding thumbnails as necessary
        ///then loading all the new ones.
        /// </summary>
        public void UpdateThumbnailsAndButtons(bool scroll, int delta)
        {
            // delete old thumbnails
            if (!scroll || Math.Abs(delta) >= NUM_THUMBNAILS)
            {
                // A rebuild, or a jump of four or more rows, leaves no thumbnail to reuse, so all
                // of them are dropped along with every render target claim.
                thumbnails.Clear();
                takenRenderTargets.Clear();
            }
            else
            {
                if (delta > 0)
                {
                    // Scrolling down by delta drops the top delta thumbnails and frees their
                    // render targets.
                    for (int i = 0; i < delta; i++)
                    {
                        if (thumbnails.Count > 0)
                        {
                            takenRenderTargets.Remove(((LevelThumbnail)thumbnails[0]).renderTargetIndex);
                            thumbnails.RemoveAt(0);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < -delta; i++)
                    {
                        // Scrolling up drops thumbnails from the bottom: for delta = -2 it removes
                        // index 2 twice, taking out the old third and fourth thumbnails.
                        if (thumbnails.Count > NUM_THUMBNAILS + delta)
                        {
                            takenRenderTargets.Remove(((LevelThumbnail)thumbnails[NUM_THUMBNAILS + delta]).renderTargetIndex);
                            thumbnails.RemoveAt(NUM_THUMBNAILS + delta);
                        }
                    }
                }
            }

            // Keeps at least browseIndex + NUM_THUMBNAILS + 1 seeds; from an empty list at index 0
            // it adds five random seeds, indices 0 through 4.
            if (mode == Mode.Random && browseIndex + NUM_THUMBNAILS >= levelList.Count)
            {
                for (int i = levelList.Count; i <= browseIndex + NUM_THUMBNAILS; i++)
                {
                    this.levelList.Add(r.Next());
                }
            }
            
            // if not scrolled by const amount, scroll delta = number thumbnails
            // to actually reload them all
            if (!scroll || Math.Abs(delta) >= NUM_THUMBNAILS)
            {
                delta = NUM_THUMBNAILS;
            }

            if (delta > 0)
            {
                for (int i = 0; i < delta; i++)
                {
                    // New thumbnails fill the bottom delta slots: with browseIndex 3 and delta 1,
                    // the seed at index 3 + 4 - 1 = 6 is appended; on a full rebuild (delta 4),
                    // the seeds browseIndex to browseIndex + 3 are added, skipping any past the
                    // end of the list.
                    if (i + browseIndex + NUM_THUMBNAILS - delta < levelList.Count)
                    {
                        thumbnails.Add(new LevelThumbnail(Vector2.Zero, new Vector2(THUMBNAIL_WIDTH + 30, THUMBNAIL_HEIGHT + 30),
                            new Vector2(THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT), HAlign.Center, VAlign.Top, levelList[i + browseIndex + NUM_THUMBNAILS - delta], ClaimFreeRenderTargetIndex()));
                    }
                }
            }
            else
            {
                // Scrolling up inserts the newly shown seeds at the front in order: after moving
                // to browseIndex 2 with delta -1, levelList[2] goes to position 0.
                for (int i = 0; i < -delta; i++)
                {
                    thumbnails.Insert(i, new LevelThumbnail(Vector2.Zero, new Vector2(THUMBNAIL_WIDTH + 30, THUMBNAIL_HEIGHT + 30),
                        new Vector2(THUMBNAIL_WIDTH, THUMBNAIL_HEIGHT), HAlign.Center, VAlign.Top, levelList[i + browseIndex], ClaimFreeRenderTargetIndex()));
                }
            }

            // Places the thumbnails top to bottom, 210 pixels apart; only slots that have a seed
            // are touched, so a short list does not index past the thumbnails that exist.
            for (int i = 0; i < NUM_THUMBNAILS; i++)
            {
                if (i + browseIndex < levelList.Count)
                {
                    thumbnails[i].pos = new Vector2(0, i * (THUMBNAIL_HEIGHT + 30));
                    thumbnails[i].scaledSize = Vector2.Zero;
                }
            }

            if (browseIndex == 0)
            {
                upButton.disabled = true;
            }
            else
            {
                upButton.disabled = false;
            }
            // The down button is disabled only in the saved or recent modes, once no seed lies
            // below the four shown; in Random mode it stays enabled.
            if (mode != Mode.Random && levelList.Count <= browseIndex + NUM_THUMBNAILS)
            {
                downButton.disabled = true;
            }
            else
            {
                downButton.disabled = false;
            }
        }

        public void FreeResources()
        {
            // Drops the seed list and the preview's level; Init must run again before the browser
            // is used.
            levelList = null;
            levelPreview.lsystem = null;
        }

        /// <summary>
        /// Returns the lowest index from 0 to NUM_THUMBNAILS - 1 that no thumbnail holds and
        /// records it as taken; if all four are taken, it returns 0 without recording it.
        /// </summary>
        public int ClaimFreeRenderTargetIndex()
        {
            for (int i = 0; i < NUM_THUMBNAILS; i++)
            {
                if (!takenRenderTargets.Contains(i))
                {
                    takenRenderTargets.Add(i);
                    return i;
                }
            }
            return 0;
        }

        public void SetSelectedSeed(int seed)
        {
            this.selectedSeed = seed;
            levelPreview.SetSeed(seed);
            // Uses the renderer's skybox transition instead of setting skyboxTex directly as Init
            // does.
            Renderer.Instance.TransitionToSkybox(levelPreview.lsystem.skyboxNum);
        }

        public void ResolveThumbnails()
        {
            // Loads the texture of each thumbnail that has not loaded one yet; the cast holds
            // because only LevelThumbnail objects are ever added to this list.
            foreach (UIObject uio in thumbnails)
            {
                if (!((LevelThumbnail)uio).hasLoadedTexture)
                {
                    ((LevelThumbnail)uio).LoadTexture();
                }
            }
        }
    }
}
