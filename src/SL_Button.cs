/*
 * Turns mouse input on menu and in-game buttons into game actions, with a tab subclass for the
 * level browser. Each frame, Update adjusts visibility and position from the multiplayer settings
 * and host role, and OnMouseOver swaps the button's image and tracks a press. When a press is
 * released over the button, DoAction runs the action chosen by the button's UIID: it changes
 * screens, starts or restarts levels, drives the network manager or saves settings and levels.
 * Many actions read and write shared singletons (LSystemGame.instance, ScreenManager,
 * NetworkManager, Settings, LevelBrowser), so the order of calls inside a case matters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
	public class Button : UIObject
	{
		/// <summary>
		/// Chooses which branch of DoAction runs and which visibility and position rules Update
		/// applies; LevelBrowserTab passes None, so neither switch matches.
		/// </summary>
		public UIID.ID ID;
		/// <summary>
		/// These three image IDs are handed to the base class through param depending on state;
		/// LevelBrowserTab rewrites them each frame.
		/// </summary>
		public string regularImageID;
		public string mouseOverImageID;
		public string clickImageID;
		
		/// <summary>
		/// A disabled button is drawn at 0.3 opacity and ignores the mouse entirely, so DoAction
		/// can never fire from a click.
		/// </summary>
		public bool disabled = false;
		
		/// <summary>
		/// Set when a left press starts on this button and kept while the button is held, so the
		/// action fires on release rather than on press.
		/// </summary>
		public bool pressed = false;
		
		public Button(Vector2 pos, Vector2 size, HAlign hAlign, VAlign vAlign, UIID.ID ID, string regularImageID, string mouseOverImageID, string clickImageID) : base(pos, size, hAlign, vAlign, true, ContentType.Image, regularImageID)
		{
			this.ID = ID;
			this.regularImageID = regularImageID;
			this.mouseOverImageID = mouseOverImageID;
			this.clickImageID = clickImageID;
			// Only this constructor disables these two IDs, but Update sets the same flag every
			// frame, so buttons built with the other constructor end up disabled too.
			if(ID == UIID.ID.Multiplayer || ID == UIID.ID.Skirmish) disabled = true;
		}
		
		public Button(Vector2 pos, Vector2 size, HAlign hAlign, VAlign vAlign, UIID.ID ID, string regularImageID, string mouseOverImageID, string clickImageID, List<UIObject> InnerElements) : base(pos, size, hAlign, vAlign, true, ContentType.Image, regularImageID, InnerElements)
		{
			this.ID = ID;
			this.regularImageID = regularImageID;
			this.mouseOverImageID = mouseOverImageID;
			this.clickImageID = clickImageID;
		}
		
		//So multiplayer and skirmish don't get activated even if they're enabled now
		public override void Update(float deltaT)
		{
			// Runs every frame, so setting disabled to false elsewhere never lasts beyond one
			// update.
			if(ID == UIID.ID.Multiplayer || ID == UIID.ID.Skirmish) disabled = true;	
			
			//If the user is the host, don't show the 'Search' option unless it's set for internet
			switch(ID)
			{
				case UIID.ID.FindNewGameButton:
					// With the Internet search type this button shows for host and client;
					// otherwise it hides for the host. For example, Private plus host means
					// hidden, and Private plus client means shown.
					hidden = NetworkManager.Instance.isHost && Settings.Instance.MULTIPLAYER_SEARCH_TYPE != Settings.MultiplayerSearchType.Internet;
					break;	
				
				case UIID.ID.HostNewGameButton:
					// Mirrors FindNewGameButton: shown only to a host on a non-Internet search
					// type, so in Private or LAN-style modes exactly one of the two buttons is
					// visible.
					hidden = !NetworkManager.Instance.isHost || Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet;
					break;
				
				//If it's not in private games, don't show because it's obvious where it goes
				case UIID.ID.MultiplayerHostButton:
					// Hidden for the Internet search type and shown for any other.
					hidden = Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Internet;
					break;
					
				case UIID.ID.MultiplayerSearchButton:
					//Don't do this unless it's in the multiplayer screen - otherwise the buttons in the join setup will be capped in wrong spots
					if(ScreenManager.Instance.currentScreen == ScreenManager.Instance.MultiplayerMenu)
					{
						//If it's not in private, cap the buttons at center
						if(Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Private)
			               pos.X = -180;
			            else
			               pos.X = -300;
					}
					// The search and back buttons sit at ±180 in Private mode and at ±300
					// otherwise, keeping them symmetric about the centre.
					break;
				
				case UIID.ID.MultiplayerBackButton:
					if(Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Private)
			           pos.X = 180;
			        else
			           pos.X = 300;
					break;
			}
			
			// Called last, after this frame's hidden and pos changes have been made.
			base.Update(deltaT);
		}
		
		public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
		{
			// While a popup notification is showing, every button except its OK button is treated
			// like a disabled one, so the popup acts as modal.
			if(!disabled && (PopupNotification.instance.hidden || ID == UIID.ID.NotificationOkButton))
			{
				opacity = 1;
				
				if (isMouseOver)
				{
					// A press starts only on a fresh click (released last frame) and then
					// continues while held; pressing elsewhere and dragging onto the button leaves
					// pressed false, so releasing there does nothing.
					if (mouseState.LeftButton == ButtonState.Pressed && (lastMouseState.LeftButton == ButtonState.Released || pressed))
					{
						param = clickImageID; 
						pressed = true;
					}
					else
					{
						//Do the action on release
						if (mouseState.LeftButton == ButtonState.Released && pressed)
						{
							// pressed is cleared before DoAction, so an action that rebuilds
							// screens or re-enters this button cannot fire twice from one release.
							pressed = false;
							DoAction();
						}
						
						// Keeps the click image while the button is still held and switches to the
						// hover image once it is released.
						if(mouseState.LeftButton != ButtonState.Pressed)
							param = mouseOverImageID;
					}
				}
				else
				{
					param = regularImageID; 
					// Leaving the button while still holding keeps pressed true, so moving back
					// over it and releasing still fires the action.
					if(mouseState.LeftButton != ButtonState.Pressed)
						pressed = false;
				}
			}
			else
			{
				opacity = 0.3f;
				param = regularImageID;
			}
		}
		
		/// <summary>
		/// Runs once per click release; IDs with no case do nothing. Subclasses override it, as
		/// LevelBrowserTab does.
		/// </summary>
		public virtual void DoAction()
		{
			switch (ID)
			{
				// Requires the parent to be a Switcher; with any other parent the as-cast yields
				// null and the call throws.
				case UIID.ID.SwitcherLeft:
					(parent as Switcher).Decrement();
					break;
				case UIID.ID.SwitcherRight:
					(parent as Switcher).Increment();
					break;
				
				//Menu
				case UIID.ID.Exit:
					LSystemGame.instance.Exit();
					break;
					
				//Demo
				case UIID.ID.DemoExitButton:
					LSystemGame.instance.Exit();
					break;
				
				case UIID.ID.DemoBuyButton:
					Process.Start("http://www.game-site.example");
					LSystemGame.instance.Exit();
					break;
					
					
				case UIID.ID.Skirmish:
					ScreenManager.Instance.SetScreen(ScreenManager.Instance.SkirmishMenu);
					break;
					
				// Clears multiplayer mode before opening the level browser, so the later
				// CustomPlayButton takes the single-player branch.
				case UIID.ID.SkirmishPlayButton:
					LSystemGame.instance.multiplayerMode = false;
					
					LSystemGame.instance.uiMode = LSystemGame.UIMode.LevelBrowser;
					ScreenManager.Instance.SetScreen(ScreenManager.Instance.LevelSelectScreen);
					LevelBrowser.Instance.Init();
					break;

				case UIID.ID.NewLevel:
				
					LSystemGame.instance.multiplayerMode = false;
					
					LSystemGame.instance.uiMode = LSystemGame.UIMode.LevelBrowser;
					// Unlike SkirmishPlayButton, this also drops any camera transition in progress
					// before entering the browser.
					LSystemGame.instance.camera.transition = null;
					ScreenManager.Instance.SetScreen(ScreenManager.Instance.LevelSelectScreen);
					LevelBrowser.Instance.Init();
					break;
					
				case UIID.ID.Options:
					ScreenManager.Instance.SetScreen(ScreenManager.Instance.Options);
					break;
				
				case UIID.ID.OptionsAcceptButton:
                    // The display and render targets are rebuilt only when an option set the
                    // refresh flag, and the flag is cleared so the next accept does not rebuild
                    // again; settings are saved whether or not the rebuild happens.
                    if (Renderer.Instance.needsDisplayRefresh)
                    {
                        LSystemGame.instance.initializeDisplay();
                        Renderer.Instance.SetupRenderTargets();
			            Renderer.Instance.needsDisplayRefresh = false;
                    }
					Settings.Save();
					ScreenManager.Instance.GoToLastScreen();
					break;
				
				case UIID.ID.OptionsCancelButton:
			        // Discards unsaved edits by reloading stored settings, rebuilds the options
			        // screen from them and reapplies gamma and volume from the reloaded values.
			        Renderer.Instance.needsDisplayRefresh = false;
					Settings.Load();
					ScreenManager.Instance.Options.Init();
					Renderer.Instance.SetGammaRamp(Settings.Instance.GAMMA_CORRECTION);
					ScreenManager.Instance.GoToLastScreen();
					SoundManager.Instance.UpdateVolumes();
					break;
				
				case UIID.ID.Resume:
					LSystemGame.instance.uiMode = LSystemGame.UIMode.InGame;
		            LSystemGame.instance.shouldTrackNextMovement = false;
					// Returns to the HUD if the pre-game countdown has finished, otherwise to the
					// countdown screen so it can complete.
					if(LSystemGame.instance.countdownDone)
						ScreenManager.Instance.SetScreen(ScreenManager.Instance.HUD);
					else
						ScreenManager.Instance.SetScreen(ScreenManager.Instance.CountdownScreen);
					break;
					
				case UIID.ID.ExitToMain:
                    if (LSystemGame.instance.multiplayerMode)
			        {
			            NetworkManager.Instance.Init();
			        }
					LSystemGame.instance.DoMenuInitialization();
					break;
					
				case UIID.ID.SurrenderButton:
			        // Marks the game as finished and lost and resets the notification flag; in
			        // multiplayer the opponent is also sent a surrender message.
			        LSystemGame.instance.victory = false;
			        LSystemGame.instance.gameOver = true;
			        LSystemGame.instance.countdownDone = true;
			        LSystemGame.instance.uiMode = LSystemGame.UIMode.InGame;
			        LSystemGame.instance.hasNotifiedOfGameOver = false;
			        if(LSystemGame.instance.multiplayerMode)
			        {
						NetworkManager.Instance.SendSurrenderMessage();
					}
					break;

				//Restarts for custom skirmish levels as well
				case UIID.ID.Restart:
					//Since it doesn't reference the custom for randomization, restart the custom, too
					if(LSystemGame.instance.level.isSkirmish) LSystemGame.instance.InitializeLevel(false,false,null,LSystemGame.instance.param.seed);
					else
			        {
			            // Campaign levels restart from the same Level object with seed 0 after
			            // playing the defeat song; skirmish levels, handled just above, are
			            // regenerated from the current parameter seed with a null level instead.
			            SoundManager.Instance.PlaySong("defeat");
						LSystemGame.instance.InitializeLevel(false,false,LSystemGame.instance.level,0);
					}
					break;

				//Pause Menu				
				case UIID.ID.BackButton:
					ScreenManager.Instance.GoToLastScreen();
					break;
					
				case UIID.ID.MultiplayerBackButton:
					ScreenManager.Instance.GoToLastScreen();
					break;
					
				case UIID.ID.Credits:
					ScreenManager.Instance.SetScreen(ScreenManager.Instance.Credits);
					break;
					
				case UIID.ID.Tutorial:
					LSystemGame.instance.multiplayerMode = false;
					break;
				
				case UIID.ID.NotificationOkButton:
					// Going to the main menu sets hidden directly instead of calling
					// HideNotification.
					if(PopupNotification.instance.returnToMainMenu)
					{
						LSystemGame.instance.DoMenuInitialization();
                        PopupNotification.instance.hidden = true;
					}
					else
						PopupNotification.instance.HideNotification();
					break;
				
				// Single-player builds the selected seed's level at once; multiplayer resets to
				// the menus, shows the status screen by way of the multiplayer menu and starts a
				// game search. Browser resources are freed in both branches.
				case UIID.ID.CustomPlayButton:
					//Skirmish restarts are handled above
					if(!LSystemGame.instance.multiplayerMode)
						LSystemGame.instance.InitializeLevel(false, false, null, LevelBrowser.Instance.selectedSeed);
			        else
			        {
			            LSystemGame.instance.DoMenuInitialization();
			            ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerMenu);
						ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerStatusScreen);
						NetworkManager.Instance.FindGame();
					}
					LevelBrowser.Instance.FreeResources();
					break;
					
				// When the browser was opened from a menu, lastScreen is saved before
				// DoMenuInitialization runs and is then set again; otherwise the browser came from
				// a paused game, so the pause menu is restored and the tree is recopied to the
				// render buffers.
				case UIID.ID.CustomBackButton:
			        if(ScreenManager.Instance.lastScreen == ScreenManager.Instance.SkirmishMenu || ScreenManager.Instance.lastScreen == ScreenManager.Instance.MultiplayerMenu || ScreenManager.Instance.lastScreen == ScreenManager.Instance.EnterIPScreen)
			        {
			            Screen scr = ScreenManager.Instance.lastScreen;
			            LSystemGame.instance.DoMenuInitialization();
			            ScreenManager.Instance.SetScreen(scr);
					}
					else
					{
					    LSystemGame.instance.uiMode = LSystemGame.UIMode.PauseMenu;
					    ScreenManager.Instance.GoToLastScreen();
					    Renderer.Instance.copyToBuffers(LSystemGame.instance.lsystem);
					}
					LevelBrowser.Instance.FreeResources();
					break;
					
				case UIID.ID.CustomSaveButton:
					SavedLevels.Instance.SaveLevel(LevelBrowser.Instance.selectedSeed);
					break;
					
				case UIID.ID.CustomUpButton:
					// Scrolls the level list by four entries, up for negative values and down for
					// positive ones.
					LevelBrowser.Instance.Scroll(-4);
					break;

				case UIID.ID.CustomDownButton:
					LevelBrowser.Instance.Scroll(4);
					break;

				//Multiplayer Menu
				
				case UIID.ID.Multiplayer:
			        LSystemGame.instance.multiplayerMode = true;
					ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerMenu);
					break;
				
				case UIID.ID.MultiplayerHostButton:
					// The nickname must be neither empty nor the literal "You"; otherwise an error
					// popup appears and the host flag stays unchanged.
					if(Settings.Instance.MULTIPLAYER_NICKNAME != "" && Settings.Instance.MULTIPLAYER_NICKNAME != "You")
					{
						NetworkManager.Instance.isHost = true;
						// A fixed multiplayer level setting goes straight to searching;
						// SelectLevel opens the level browser first, and CustomPlayButton then
						// starts the search.
						if(Settings.Instance.MULTIPLAYER_LEVEL != NetCommon.MultiplayerLevel.SelectLevel)
						{
							ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerStatusScreen);
	                        NetworkManager.Instance.FindGame();
	                    }
	                    else
	                    {
	                        LSystemGame.instance.uiMode = LSystemGame.UIMode.LevelBrowser;
	                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.LevelSelectScreen);
                            LevelBrowser.Instance.Init();
						}
					}
					else
						PopupNotification.instance.ShowNotification("Error", "Please enter a nickname.", false);
					break;
					
				case UIID.ID.MultiplayerSearchButton:
					if(Settings.Instance.MULTIPLAYER_NICKNAME != "" && Settings.Instance.MULTIPLAYER_NICKNAME != "You")
					{
						NetworkManager.Instance.isHost = false;
						//If clicking search rather than at the Find New Game screen
	                    if(ScreenManager.Instance.currentScreen == ScreenManager.Instance.MultiplayerMenu && Settings.Instance.MULTIPLAYER_SEARCH_TYPE == Settings.MultiplayerSearchType.Private)
	                    {
	                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.EnterIPScreen);
	                        
	                    }
	                    else
	                    {
							if(Settings.Instance.MULTIPLAYER_LEVEL != NetCommon.MultiplayerLevel.SelectLevel)
							{
								ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerStatusScreen);
	                            NetworkManager.Instance.FindGame();
	                        }
	                        else
	                        {
	                            LSystemGame.instance.uiMode = LSystemGame.UIMode.LevelBrowser;
	                            ScreenManager.Instance.SetScreen(ScreenManager.Instance.LevelSelectScreen);
                                LevelBrowser.Instance.Init();
							}
						}
					}
					else
						PopupNotification.instance.ShowNotification("Error", "Please enter a nickname.", false);
					break;
				
				case UIID.ID.HostNewGameButton:
					if(Settings.Instance.MULTIPLAYER_LEVEL != NetCommon.MultiplayerLevel.SelectLevel)
					{
						ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerStatusScreen);
                        NetworkManager.Instance.FindGame();
                    }
                    else
                    {
                        LSystemGame.instance.uiMode = LSystemGame.UIMode.LevelBrowser;
                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.LevelSelectScreen);
                        LevelBrowser.Instance.Init();
					}
					break;
					
				case UIID.ID.FindNewGameButton:
					if(Settings.Instance.MULTIPLAYER_LEVEL != NetCommon.MultiplayerLevel.SelectLevel)
					{
						ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerStatusScreen);
                        NetworkManager.Instance.FindGame();
                    }
                    else
                    {
                        LSystemGame.instance.uiMode = LSystemGame.UIMode.LevelBrowser;
                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.LevelSelectScreen);
                        LevelBrowser.Instance.Init();
					}
					break;
					
				case UIID.ID.MultiplayerCancelButton:
					// The network search is cancelled before any screen change. From the IP
					// screen, or when the previous screen was the multiplayer menu, lastScreen is
					// then set to the main menu so the next back step does not return to a
					// multiplayer screen.
					NetworkManager.Instance.Cancel();
		            //If clicking cancel at the enter IP screen
		            if(ScreenManager.Instance.currentScreen == ScreenManager.Instance.EnterIPScreen)
		            {
		                ScreenManager.Instance.SetScreen(ScreenManager.Instance.MultiplayerMenu);
		                ScreenManager.Instance.lastScreen = ScreenManager.Instance.MainMenu;
		            }
		            //If cancelling when connecting from this IP, skip that screen
		            else if(ScreenManager.Instance.lastScreen == ScreenManager.Instance.MultiplayerMenu)
		            {
		                ScreenManager.Instance.GoToLastScreen();
		                ScreenManager.Instance.lastScreen = ScreenManager.Instance.MainMenu;
		            }
		            else
		                ScreenManager.Instance.GoToLastScreen();
					break;
				
				case UIID.ID.SaveButton:
					// Saves the seed of the level being played, whereas CustomSaveButton saves the
					// seed selected in the browser.
					int seed = LSystemGame.instance.param.seed;
				
					SavedLevels.Instance.SaveLevel(seed);
					break;
					
				////////////
				// CAMPAIGN
				////////////
				
				case UIID.ID.Campaign:
					LSystemGame.instance.multiplayerMode = false;
					ScreenManager.Instance.SetScreen(ScreenManager.Instance.CampaignMenu);
					break;
					
				case UIID.ID.NextLevel:
					//This is awkward because the constructors take the number back (so you need [n - 1 + 1] to get level n)
					if(LSystemGame.instance.level.number >= Level.CampaignLevels.Count)
						break;
					
					// level.number is one-based, so using it as a zero-based index yields the next
					// level: number 3 loads CampaignLevels[3], the fourth level. When number
					// reaches Count, the guard above makes the button do nothing.
					LSystemGame.instance.InitializeLevel(true,false,Level.CampaignLevels[LSystemGame.instance.level.number],0);
					break;
					
				case UIID.ID.CampaignPlayButton:
					
					// A saved campaign progress of 0 plays the intro cinematic instead of loading
					// a level; any other value indexes CampaignLevels directly.
					if(Settings.Instance.CURRENT_LEVEL == 0)
					{
						Cinematic.introCinematic.Start();
					}
					else
						LSystemGame.instance.InitializeLevel(true,false,Level.CampaignLevels[Settings.Instance.CURRENT_LEVEL],0);
					
					break;
			}
		}
	}
	
	/// <summary>
	/// A level browser tab that looks selected while its mode is the browser's current mode and
	/// switches the browser to that mode when clicked.
	/// </summary>
	public class LevelBrowserTab : Button
	{
		private const string REGULAR_TEX = "empty";
		private const string MOUSE_OVER_TEX = "tabmouseover";
		private const string PRESSED_TEX = "tabpressed";
		private const string SELECTED_TEX = "tab";
		
		public LevelBrowser.Mode mode;
		
		/// <summary>
		/// The tab's text is a single Label centred inside it, passed to the base as its only inner
		/// element.
		/// </summary>
		public LevelBrowserTab(Vector2 pos, Vector2 size, HAlign hAlign, VAlign vAlign, string text, LevelBrowser.Mode mode) : base(pos, size, hAlign, vAlign, UIID.ID.None, REGULAR_TEX, MOUSE_OVER_TEX, PRESSED_TEX, new List<UIObject>(){new Label(Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, text)})
		{
			this.mode = mode;
		}
		
		public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
		{			
			// Re-checked every frame before the base logic, so the selected look follows mode
			// changes made anywhere; the selected tab uses one texture for all three states, so
			// hovering or pressing it shows no change.
			if(mode == LevelBrowser.Instance.mode)
			{
				mouseOverImageID = regularImageID = clickImageID = SELECTED_TEX;
			}
			else
			{
				mouseOverImageID = MOUSE_OVER_TEX;
				regularImageID = REGULAR_TEX;
				clickImageID = PRESSED_TEX;
			}
			
			base.OnMouseOver(mouseState, lastMouseState, isMouseOver);
		}
		
		public override void DoAction()
		{
			// Replaces Button's ID switch entirely, so the None ID passed by the constructor never
			// reaches it.
			LevelBrowser.Instance.InitMode(mode);
		}
	}
}
