/*
 * Plays timed cutscenes built from images, captions and plain timing items, letterboxed to a fixed
 * wide aspect ratio. InitCinematics builds the three shared cinematics. Start resets one of them,
 * makes it the only element of the cinematic screen and starts its song. Update then runs each
 * frame, starting items once the clock passes their start times. When every item has finished, or
 * Escape is held, Update hands control to either a campaign level or the main menu; Preload can be
 * called ahead of Start to load each image's texture.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class Cinematic : UIObject
    {
        /// <summary>
        /// Each black bar is this thick and is also offset outward from the edge it aligns to by
        /// the same amount. The value is also passed as a constructor argument to one outro image.
        /// </summary>
        private const float BLACK_BAR_THICKNESS = 2000;
        /// <summary>
        /// Update compares the back buffer's width-to-height ratio against this value to choose
        /// between the top and bottom bars and the side bars.
        /// </summary>
        public const float ASPECT_RATIO = 2.35f;
        
        /// <summary>
        /// Stored as given, not copied. Update drives timing through this list, while the same item
        /// objects also sit in InnerElements for layout.
        /// </summary>
        private List<CinematicItem> cinematicItems;
        /// <summary>
        /// Seconds since Start, advanced by Update's deltaT.
        /// </summary>
        private float timeSinceStart;
        /// <summary>
        /// Passed to SoundManager by Start. An empty string skips playback.
        /// </summary>
        private string song;
        private bool goToMainMenuAfter;
        /// <summary>
        /// Index into Level.CampaignLevels, used only when goToMainMenuAfter is false.
        /// </summary>
        private int levelIndex;

        /// <summary>
        /// Only one pair is visible at a time; Update toggles them every frame from the screen's
        /// aspect ratio.
        /// </summary>
        private UIObject topBar, bottomBar, leftBar, rightBar;

        /// <summary>
        /// Null until InitCinematics runs.
        /// </summary>
        public static Cinematic titleCinematic, introCinematic, outroCinematic;

        /// <summary>
        /// Must run before any of the three static cinematics is used. Each list ends with a plain
        /// CinematicItem that adds no image or caption, but it must still finish before Update ends
        /// the cinematic, since completion waits on every item.
        /// </summary>
        public static void InitCinematics()
        {
            List<CinematicItem> titleItems = new List<CinematicItem>();
            titleItems.Add(new PannableCinematicImage(0.5f, 3, 1, 1, "sparselogo", 1, 1, Vector2.Zero, Vector2.Zero));
            titleItems.Add(new CinematicItem(3.5f, 0.5f, 0, 0));
            // The title and the outro both pass an empty song and true, so Start plays no song for
            // them, they end at the main menu, and their levelIndex of 0 is never read.
            titleCinematic = new Cinematic(titleItems, "", true, 0);

            List<CinematicItem> introItems = new List<CinematicItem>();
            introItems.Add(new CinematicCaption       (2,    6, 2, 2, "Wake, my child"));
            introItems.Add(new PannableCinematicImage (1.5f,  7, 2, 2, "cin1", 1, 1.2f, new Vector2(0, 0), new Vector2(-20, 0)));
            introItems.Add(new CinematicCaption       (9.5f,  7, 2, 2, "I am dying..."));
            introItems.Add(new PannableCinematicImage (9,    8, 2, 2, "cin2", 1, 1.25f, new Vector2(0, 0), Vector2.Zero));
            introItems.Add(new CinematicCaption       (18,  6.5f, 2, 2, "My flames burn low"));
            introItems.Add(new PannableCinematicImage (17.5f, 7.5f, 2, 2, "cin3", 1.014f, 1.1f, new Vector2(-25, -25), new Vector2(25, 25)));
            introItems.Add(new CinematicCaption       (25.5f,  6.5f, 2, 2, "They will soon be extinguished."));
            introItems.Add(new PannableCinematicImage (25,    7.5f, 2, 2, "cin4", 1.25f, 1, new Vector2(0, 0), new Vector2(0, 0)));
            introItems.Add(new CinematicCaption       (34,  6.5f, 2, 2, "Ruins surround me"));
            introItems.Add(new PannableCinematicImage (33.5f,  7.5f, 2, 2, "cin5", 1.014f, 1.014f, new Vector2(-15, 0), new Vector2(15, 0)));
            introItems.Add(new CinematicCaption       (42.5f,  6.5f, 2, 2, "Remnants of another age"));
            introItems.Add(new PannableCinematicImage (42, 7.5f, 2, 2, "cin6", 1, 1.2f, new Vector2(0, 0), new Vector2(0, 0)));
            introItems.Add(new CinematicCaption       (51,  6.5f, 2, 2, "Capturing my light"));
            introItems.Add(new PannableCinematicImage (50.5f,  7.5f, 2, 2, "cin7", 1, 1.1f, new Vector2(0, 0), new Vector2(-32, 20)));
            introItems.Add(new CinematicCaption       (59.5f,  7.5f, 2, 2, "For the coming harvest..."));
            introItems.Add(new PannableCinematicImage (59,  8.5f, 2, 2, "cin8", 1, 1.2f, new Vector2(0, 0), new Vector2(0, 0)));
            introItems.Add(new CinematicItem          (67, 0.6f, 0, 0));
            // The intro is the only one of the three that goes on to a level: false with
            // levelIndex 0 makes Update load Level.CampaignLevels[0] when it ends. It is also the
            // only one that plays a song.
            introCinematic = new Cinematic(introItems, "song1", false, 0);
            
            List<CinematicItem> outroItems = new List<CinematicItem>();
            outroItems.Add(new PannableCinematicImage (1.75f, 6.5f, 2, 0, "endcin1", 1, 1.2f, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new CinematicCaption       (8, 7.25f, 2, 2, "My time is ended"));
            outroItems.Add(new PannableCinematicImage (6.5f, 8.75f, 1, 2, "endcin2", 1.145f, 1.4f, new Vector2(0, 0), Vector2.Zero));
            outroItems.Add(new CinematicCaption       (16.25f, 7, 2, 2, "But do not despair."));
            outroItems.Add(new PannableCinematicImage (15.75f, 8.25f, 2, 2, "endcin4", 1.25f, 1, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new CinematicCaption       (25, 7.25f, 2, 2, "You have done well"));
            outroItems.Add(new PannableCinematicImage (24.5f, 8.25f, 2, 2, "endcin3", 1.014f, 1.014f, new Vector2(-15, 0), new Vector2(15, 0)));
            outroItems.Add(new CinematicCaption       (33.75f, 6.5f, 2, 2, "And through you..."));
            outroItems.Add(new PannableCinematicImage (33.25f, 5.75f, 2, 0, "endcin5", 0.7f, 1.2f, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new PannableCinematicImage (38.75f, 0.3f, 0.25f, 0, "endcin5.5", 1.2f, 1.2f, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new PannableCinematicImage (39, 1, 0, 0, "endcin5.5", 1.2f, BLACK_BAR_THICKNESS, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new CinematicCaption       (40.5f, 13.35f, 2, 2, "I will live on."));
            outroItems.Add(new PannableCinematicImage (39.5f, 14.85f, 0, 0, "endcin6", 200, 1, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new PannableCinematicImage (54.35f, 14.5f, 0, 9, "endcin7", 1, 0.8f, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new PannableCinematicImage (68.95f, 12.35f, 0, 4, "endcin8", 1, 1, new Vector2(0, 0), new Vector2(0, 0)));
            outroItems.Add(new CinematicItem          (80, 3, 0, 0));
            outroCinematic = new Cinematic(outroItems, "", true, 0);
        }

        /// <summary>
        /// Adds the items as children in a fixed order: every item that is not a caption, then
        /// every caption, then a full-area vignette and the four bars.
        /// </summary>
        public Cinematic(List<CinematicItem> items, string song, bool goToMainMenuAfter, int levelIndex)
            : base(Vector2.Zero, Vector2.Zero, HAlign.Center, VAlign.Center, false, ContentType.Structural, "")
        {
            cinematicItems = items;
            this.song = song;
            this.goToMainMenuAfter = goToMainMenuAfter;
            this.levelIndex = levelIndex;
            // This first pass keeps list order among non-caption items; both branches add the item
            // the same way.
            foreach (CinematicItem item in items)
            {
                if (item is PannableCinematicImage)
                {
                    InnerElements.Add(item);
                }
                else if (!(item is CinematicCaption))
                {
                    InnerElements.Add(item);
                }
            }
            // Captions are gathered in a second pass, so each one follows every non-caption item
            // in InnerElements wherever it sits in the list.
            foreach (CinematicItem item in items)
            {
                if (item is CinematicCaption)
                {
                    InnerElements.Add(item);
                }
            }
            {
                UIObject vignette = new UIObject(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Image, "vignette");
                InnerElements.Add(vignette);
                // The top bar is shifted by -2000 on Y and the bottom by +2000, each by its own
                // thickness. The left and right bars are shifted the same way on X.
                topBar = new UIObject(new Vector2(0, -BLACK_BAR_THICKNESS), new Vector2(0, BLACK_BAR_THICKNESS), HAlign.Fill, VAlign.Top, false, UIObject.ContentType.Image, "blackbar");
                bottomBar = new UIObject(new Vector2(0, BLACK_BAR_THICKNESS), new Vector2(0, BLACK_BAR_THICKNESS), HAlign.Fill, VAlign.Bottom, false, UIObject.ContentType.Image, "blackbar");
                leftBar = new UIObject(new Vector2(-BLACK_BAR_THICKNESS, 0), new Vector2(BLACK_BAR_THICKNESS, 0), HAlign.Left, VAlign.Fill, false, UIObject.ContentType.Image, "blackbar");
                rightBar = new UIObject(new Vector2(BLACK_BAR_THICKNESS, 0), new Vector2(BLACK_BAR_THICKNESS, 0), HAlign.Right, VAlign.Fill, false, UIObject.ContentType.Image, "blackbar");
                InnerElements.Add(topBar);
                InnerElements.Add(bottomBar);
                InnerElements.Add(leftBar);
                InnerElements.Add(rightBar);
            }
        }

        public override void Update(float deltaT)
        {
            float graphicsWidth = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferWidth;
            float graphicsHeight = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferHeight;
            float graphicsAspectRatio = graphicsWidth / graphicsHeight;
            // At 1920x1080 the ratio is about 1.78, under 2.35, so the size becomes 1.78*1080 =
            // 1920 wide by 1.78/2.35*1080 ≈ 817 high and the top and bottom bars show. At
            // 2560x1080 (about 2.37) the else branch sets 2538x1080 and shows the side bars.
            if (graphicsAspectRatio < ASPECT_RATIO)
            {
                this.size.X = graphicsAspectRatio * 1080;
                this.size.Y = graphicsAspectRatio / ASPECT_RATIO * 1080;
                topBar.hidden = false;
                bottomBar.hidden = false;
                leftBar.hidden = true;
                rightBar.hidden = true;
            }
            else
            {
                this.size.X = ASPECT_RATIO * 1080;
                this.size.Y = 1080;
                topBar.hidden = true;
                bottomBar.hidden = true;
                leftBar.hidden = false;
                rightBar.hidden = false;
            }

            // The clock advances before the start check, so an item with start time 0 starts on
            // the first Update with a positive deltaT. Because the comparison is strict, a start
            // time exactly equal to the clock waits one more frame.
            timeSinceStart += deltaT;
            bool allFinished = true;
            foreach (CinematicItem item in cinematicItems)
            {
                // Only Idle items are started, so an item that is already running is not started
                // again.
                if (item.CurrentState == CinematicItem.State.Idle &&
                    timeSinceStart > item.StartTime)
                {
                    item.Start();
                }
                // Any item not yet Finished, including one still Idle, keeps the cinematic
                // running. An empty item list would count as finished on the first Update.
                if (item.CurrentState != CinematicItem.State.Finished)
                {
                    allFinished = false;
                }
            }

            // Holding Escape skips straight to the end target, whatever state the items are in.
            if (LSystemGame.instance.keyboardState.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.Escape))
            {
                allFinished = true;
            }

            if (allFinished)
            {
                if (!goToMainMenuAfter)
                {
                    LSystemGame.instance.InitializeLevel(true, false, Level.CampaignLevels[levelIndex], 0);
                }
                else
                {
                    LSystemGame.instance.DoMenuInitialization();
                }
            }

            base.Update(deltaT);
        }

        /// <summary>
        /// Calls Reset on every item and zeroes the clock, then makes this cinematic the cinematic
        /// screen's only element and switches to that screen. Because of these steps the same
        /// cinematic can be started again.
        /// </summary>
        public void Start()
        {
            foreach (CinematicItem i in cinematicItems)
            {
                i.Reset();
            }
            timeSinceStart = 0;

            LSystemGame.instance.uiMode = LSystemGame.UIMode.Cinematic;
            // Clearing first keeps a cinematic played earlier from staying on the screen beside
            // this one.
            ScreenManager.Instance.CinematicScreen.elements.Clear();
            ScreenManager.Instance.CinematicScreen.elements.Add(this);
            ScreenManager.Instance.SetScreen(ScreenManager.Instance.CinematicScreen);

            if (song != "")
                SoundManager.Instance.PlaySong(song);
        }

        /// <summary>
        /// Loads the texture named by each image's param; captions and plain items are skipped
        /// because the as-cast returns null for them. A name listed twice, such as endcin5.5 in the
        /// outro, is passed to the loader twice.
        /// </summary>
        public void Preload()
        {
            foreach (CinematicItem item in cinematicItems)
            {
                PannableCinematicImage cinImage = item as PannableCinematicImage;
                if (cinImage != null)
                {
                    TextureLoader.LoadTexture(cinImage.param);
                }
            }
        }
    }
}
