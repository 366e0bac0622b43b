/*
 * Runs the options screen, the main menu and the saving and loading of settings through XNA
 * storage. Each handler is called once per frame: it keeps the previous and current gamepad states
 * in the shared lastGamePadState and currentGamePadState fields and acts on a button only when it
 * is released. The options screen edits integer OptionSetting values on the rows of
 * OptionsScreen[0] and copies them into GameOptions when confirmed. DoLoadGame does the reverse
 * and fills the rows from GameOptions. The A-button handlers start an asynchronous storage device
 * selector and keep its handle in the shared result field along with a save flag. DoSaveGame
 * writes GameOptions as XML to Config.CFG in the "Carrum" container.
 */
#region Using Statements
using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

#endregion
namespace Carrum
{
	/// <summary>
	/// This is the main type for your game.
	/// </summary>
	public partial class Carrum : Microsoft.Xna.Framework.Game
	{
		#region Options Menu Handling & Storage Device Handling

		/// <summary>
		/// Moves through the options rows with the left stick or the D-pad. Horizontal input picks
		/// a value in the current row, with live preview of the two volume rows. A confirms all
		/// rows into GameOptions and asks for a save, and B closes the screen.
		/// </summary>
		protected void HandleOptionsScreen()
		{
			int PrevRow, PrevChoice;
	
			lastGamePadState = currentGamePadState;
			// The previous state has to be saved before polling, or the release checks below could
			// never see a Pressed-to-Released change.
			currentGamePadState = GamePad.GetState(ActiveController);

			if (lastGamePadState != currentGamePadState)
			{
				// Any change in the polled state, even stick drift, counts as player activity.
				LastControlInput = DateTime.Now;
				LastTrueControlInput = LastControlInput;
			}

			PrevRow = OptionsScreen[0].CurrentRow;
			

			// MoveRow is a float that collects stick input; the rounded-down value is the row.
			// Pushing up gives positive Y, so it is negated to lower the row index. At full
			// deflection it moves 0.2 per frame, so about five frames per row.
			OptionsScreen[0].MoveRow += -(currentGamePadState.ThumbSticks.Left.Y / 5);

			// D-pad steps happen on release, so holding the pad moves only one row.
			if (currentGamePadState.DPad.Up == ButtonState.Released && lastGamePadState.DPad.Up == ButtonState.Pressed)
			{
				OptionsScreen[0].MoveRow--;
			}

			if (currentGamePadState.DPad.Down == ButtonState.Released && lastGamePadState.DPad.Down == ButtonState.Pressed)
			{
				OptionsScreen[0].MoveRow++;
			}
		
			// The cast truncates toward zero, so MoveRow must reach -1 before the index goes
			// negative. For example, -0.5 still gives row 0.
			OptionsScreen[0].CurrentRow = (int)OptionsScreen[0].MoveRow;

			// Going past the last row wraps to the top and resets the accumulator to match.
			if (OptionsScreen[0].CurrentRow > (OptionsScreen[0].Rows.Count - 1))
			{
				OptionsScreen[0].CurrentRow = 0;
				OptionsScreen[0].MoveRow = 0;
			}

			if (OptionsScreen[0].CurrentRow < 0)
			{
				OptionsScreen[0].CurrentRow = (OptionsScreen[0].Rows.Count - 1);
				// Wrapping from the top puts the accumulator at 0.75 inside the last row's cell.
				// For example, with 8 rows MoveRow becomes 7.75.
				OptionsScreen[0].MoveRow = OptionsScreen[0].CurrentRow + 0.75f;
			}

			if (PrevRow != OptionsScreen[0].CurrentRow)
			{
				SoundBank1.PlayCue("ManHit");

				// After a row change, the option accumulator is set to the middle of the row's
				// stored setting. This makes CurrentChoice come out as that setting, so the
				// highlight starts on the saved value.
				OptionsScreen[0].MoveOption = OptionsScreen[0].Rows[OptionsScreen[0].CurrentRow].OptionSetting + 0.5f;
			}

			PrevChoice = OptionsScreen[0].CurrentChoice;

			// Horizontal stick moves options at half the vertical rate: 0.1 per frame at full
			// deflection.
			OptionsScreen[0].MoveOption += (currentGamePadState.ThumbSticks.Left.X / 10);
			
			if (currentGamePadState.DPad.Left == ButtonState.Released && lastGamePadState.DPad.Left == ButtonState.Pressed)
			{
				OptionsScreen[0].MoveOption--;
			}
		
			if (currentGamePadState.DPad.Right == ButtonState.Released && lastGamePadState.DPad.Right == ButtonState.Pressed)
			{
				OptionsScreen[0].MoveOption++;
			}

			OptionsScreen[0].CurrentChoice = (int)OptionsScreen[0].MoveOption;
		
			// Options clamp at both ends instead of wrapping. A value past the last option is held
			// at Count - 1.
			if (OptionsScreen[0].CurrentChoice > (OptionsScreen[0].Rows[OptionsScreen[0].CurrentRow].RowOptions.Count - 1))
			{
				OptionsScreen[0].CurrentChoice = (OptionsScreen[0].Rows[OptionsScreen[0].CurrentRow].RowOptions.Count - 1);
				OptionsScreen[0].MoveOption = OptionsScreen[0].Rows[OptionsScreen[0].CurrentRow].RowOptions.Count - 1;
			}

			if (OptionsScreen[0].CurrentChoice < 0)
			{
				OptionsScreen[0].CurrentChoice = 0;
				// Clamping at the low end leaves the accumulator at 0.75 so that it still rounds
				// down to 0.
				OptionsScreen[0].MoveOption = 0.75f;
			}

			if (PrevChoice != OptionsScreen[0].CurrentChoice)
			{
				SoundBank1.PlayCue("ManHit");
				// The new choice is written into the row at once. The volumes come from rows 0 and
				// 1 at 0.2 per step, so setting 3 gives 0.6, and the player hears the change
				// before confirming.
				OptionsScreen[0].Rows[OptionsScreen[0].CurrentRow].OptionSetting = OptionsScreen[0].CurrentChoice;
				MediaPlayer.Volume = (OptionsScreen[0].Rows[0].OptionSetting * 0.2f);
				FXCategory.SetVolume((OptionsScreen[0].Rows[1].OptionSetting * 0.2f));
			}

			if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed)
			{
				// On confirm the row settings are turned into GameOptions values using the same
				// 0.2 volume step as the preview.
				GameOptions.MusicVolume = (OptionsScreen[0].Rows[0].OptionSetting * 0.2f);
				MediaPlayer.Volume = GameOptions.MusicVolume;
				GameOptions.FXVolume = (OptionsScreen[0].Rows[1].OptionSetting * 0.2f);
				FXCategory.SetVolume(GameOptions.FXVolume);
				

				// Friction is (1.5 + setting) / 3. Settings 0, 1 and 2 give 0.5, about 0.833, and
				// about 1.167.
				GameOptions.Friction = ((1.5f + OptionsScreen[0].Rows[2].OptionSetting) / 3);
				
				if (GameOptions.Friction == 0)
				{
					GameOptions.Friction = 0.2f;
				}

				// Camera limit by row 3: 0 is a quarter turn of pi, 1 is half pi, and 2 is pi. Any
				// other value leaves the previous angle unchanged.
				if (OptionsScreen[0].Rows[3].OptionSetting == 0)
				{
					GameOptions.RestrictCameraAngle = (float)Math.PI * 0.25f;
				}

				if (OptionsScreen[0].Rows[3].OptionSetting == 1)
				{
					GameOptions.RestrictCameraAngle = (float)Math.PI * 0.5f;
				}

				if (OptionsScreen[0].Rows[3].OptionSetting == 2)
				{
					GameOptions.RestrictCameraAngle = (float)Math.PI;
				}

				// MenSet is stored one-based, so row setting 0 becomes 1. DoLoadGame subtracts the
				// 1 again.
				GameOptions.MenSet = OptionsScreen[0].Rows[4].OptionSetting + 1;

				// Rows 5 to 7 are on/off rows where setting 0 means false and 1 means true. Any
				// other value keeps the old flag.
				if (OptionsScreen[0].Rows[5].OptionSetting == 0)
				{
					GameOptions.DisplayFX = false;
				}

				if (OptionsScreen[0].Rows[5].OptionSetting == 1)
				{
					GameOptions.DisplayFX = true;
				}

				if (OptionsScreen[0].Rows[6].OptionSetting == 0)
				{
					GameOptions.GamePadRumble = false;
				}

				if (OptionsScreen[0].Rows[6].OptionSetting == 1)
				{
					GameOptions.GamePadRumble = true;
				}

				if (OptionsScreen[0].Rows[7].OptionSetting == 0)
				{
					GameOptions.ShowTutorials = false;
				}

				if (OptionsScreen[0].Rows[7].OptionSetting == 1)
				{
					GameOptions.ShowTutorials = true;
				}

				foreach (OptionRow currRow in OptionsScreen[0].Rows)
				{
					// OptionDefault is updated to the confirmed values, so the rows now hold what
					// was committed.
					currRow.OptionDefault = currRow.OptionSetting;
				}

				// Starts the storage device selector and raises SaveGameRequested. The async
				// handle is left in the shared result field for code that finishes the selector
				// and saves.
				result = Guide.BeginShowStorageDeviceSelector(ActiveController, null, null);
				CurrentGame.SaveGameRequested = true;
				OptsScreen = false;
			}

			if (currentGamePadState.Buttons.B == ButtonState.Released && lastGamePadState.Buttons.B == ButtonState.Pressed)
			{
				// Cancel resets only the live volumes from GameOptions, undoing the preview.
				// Settings edited on the rows are not reset in this method.
				MediaPlayer.Volume = GameOptions.MusicVolume;
				FXCategory.SetVolume(GameOptions.FXVolume);
				OptsScreen = false;
			}
		}

		/// <summary>
		/// When the guide is hidden, starts a storage device selector. If that handle already
		/// reports completion and the guide is still hidden, it ends the selector and saves to the
		/// device if one is connected.
		/// </summary>
		private void SaveBeforeQuitting()
		{
			if (!Guide.IsVisible)
			{
				result = Guide.BeginShowStorageDeviceSelector(ActiveController, null, null);

				if (result.IsCompleted && !Guide.IsVisible)
				{
					StorageDevice device = Guide.EndShowStorageDeviceSelector(result);

					if (device != null && device.IsConnected)
					{
						DoSaveGame(device);
					}
				}
			}
		}

		/// <summary>
		/// Loads settings and fills the options rows; nothing at all happens in trial mode. The
		/// file is read only when a gamer is signed in on ActiveController. If not, the rows are
		/// filled from the GameOptions already in memory.
		/// </summary>
		private void DoLoadGame(StorageDevice device)
		{
			if (!Guide.IsTrialMode)
			{
				bool GamerIsSignedIn = false;

				foreach (SignedInGamer currSGamer in Gamer.SignedInGamers)
				{
					if (currSGamer.PlayerIndex == ActiveController)
					{
						GamerIsSignedIn = true;
					}
				}

				if (GamerIsSignedIn)
				{
					// Every build reads and writes the same container name and file name, so they
					// must stay the same for DoSaveGame to find the file.
					StorageContainer container = device.OpenContainer("Carrum");

					if (container != null)
					{
						string filepath = Path.Combine(container.Path, "Config.CFG");

						if (File.Exists(filepath))
						{
							using (FileStream stream = File.Open(filepath, FileMode.Open))
							{
								// An empty file is skipped, and GameOptions keeps its current
								// values.
								if (stream.Length > 0)
								{
									XmlSerializer serializer = new XmlSerializer(typeof(GlobalOptions));
									GameOptions = (GlobalOptions)serializer.Deserialize(stream);
									stream.Close();
									stream.Dispose();
								}
							}
						}
					}

					container.Dispose();
				}

				// Volumes go back to rows by dividing by the 0.2 step, the reverse of the confirm
				// step in HandleOptionsScreen.
				OptionsScreen[0].Rows[0].OptionSetting = (int)(GameOptions.MusicVolume / 0.2);
				OptionsScreen[0].Rows[1].OptionSetting = (int)(GameOptions.FXVolume / 0.2);
				// The reverse of the friction formula depends on truncation. 0.5 gives 0.5 and so
				// 0; 0.833 gives 1.5 and so 1; 1.167 gives 2.5 and so 2.
				OptionsScreen[0].Rows[2].OptionSetting = (int)((GameOptions.Friction * 3) - 1f);

				// These are exact float comparisons. They match only angles produced by these same
				// expressions. Any other angle leaves row 3 unchanged.
				if (GameOptions.RestrictCameraAngle == (float)Math.PI * 0.25f)
				{
					OptionsScreen[0].Rows[3].OptionSetting = 0;
				}

				if (GameOptions.RestrictCameraAngle == (float)Math.PI * 0.5f)
				{
					OptionsScreen[0].Rows[3].OptionSetting = 1;
				}

				if (GameOptions.RestrictCameraAngle == (float)Math.PI)
				{
					OptionsScreen[0].Rows[3].OptionSetting = 2;
				}

				// Clamping MenSet to at least 1 keeps the row 4 setting from going negative when a
				// stored value is zero or missing.
				if (GameOptions.MenSet < 1)
				{
					GameOptions.MenSet = 1;
				}

				OptionsScreen[0].Rows[4].OptionSetting = GameOptions.MenSet - 1;

				if (!GameOptions.DisplayFX)
				{
					OptionsScreen[0].Rows[5].OptionSetting = 0;
				}

				if (GameOptions.DisplayFX)
				{
					OptionsScreen[0].Rows[5].OptionSetting = 1;
				}

				if (!GameOptions.GamePadRumble)
				{
					OptionsScreen[0].Rows[6].OptionSetting = 0;
				}

				if (GameOptions.GamePadRumble)
				{
					OptionsScreen[0].Rows[6].OptionSetting = 1;
				}

				if (GameOptions.ShowTutorials)
				{
					OptionsScreen[0].Rows[7].OptionSetting = 1;
				}

				if (!GameOptions.ShowTutorials)
				{
					OptionsScreen[0].Rows[7].OptionSetting = 0;
				}

				// The TimeSpan arguments are days, hours, minutes, seconds and milliseconds. The
				// days and hours are zero, and the rest is rebuilt from the three serialized
				// parts.
				GameOptions.PotAllTimer = new TimeSpan(0, 0, GameOptions.PotAllMins, GameOptions.PotAllSecs, GameOptions.PotAllMillisecs);

				// If no setter name was stored, a default record is filled in: a name plus a 4:30
				// time. The separate minute, second and millisecond fields are set too, so the
				// next save matches the TimeSpan.
				if (GameOptions.PotAllSetBy == "" || GameOptions.PotAllSetBy == null)
				{
					GameOptions.PotAllSetBy = "Fingers Malloy";
					GameOptions.PotAllTimer = new TimeSpan(0, 4, 30);
					GameOptions.PotAllMins = 4;
					GameOptions.PotAllSecs = 30;
					GameOptions.PotAllMillisecs = 0;
				}
				
				foreach (OptionRow currRow in OptionsScreen[0].Rows)
				{
					// The loaded values become each row's default, just as they do after a confirm
					// on the options screen.
					currRow.OptionDefault = currRow.OptionSetting;
				}

				// The loaded volumes take effect straight away.
				MediaPlayer.Volume = GameOptions.MusicVolume;
				FXCategory.SetVolume(GameOptions.FXVolume);

				// The options cursor starts on row 1, and CurrentChoice is taken from row 0's
				// setting.
				OptionsScreen[0].CurrentRow = 1;
				OptionsScreen[0].CurrentChoice = OptionsScreen[0].Rows[0].OptionSetting;

				// Subscribes the invite handler to NetworkSession.InviteAccepted.
				NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(NetworkSession_InviteAccepted);
			}
		}

		/// <summary>
		/// Writes GameOptions to Config.CFG. It is skipped in trial mode, when no gamer is signed
		/// in on ActiveController, and when device is null.
		/// </summary>
		private void DoSaveGame(StorageDevice device)
		{
			if(!Guide.IsTrialMode)
			{
				bool GamerIsSignedIn = false;

				foreach (SignedInGamer currSGamer in Gamer.SignedInGamers)
				{
					if (currSGamer.PlayerIndex == ActiveController)
					{
						GamerIsSignedIn = true;
					}
				}

				if (GamerIsSignedIn)
				{
					if (device != null)
					{
						StorageContainer container = device.OpenContainer("Carrum");

						if (container != null)
						{
							string filepath = Path.Combine(container.Path, "Config.CFG");

							// FileMode.Create overwrites any existing file, so each save replaces
							// the whole settings file.
							FileStream Configstream = File.Open(filepath, FileMode.Create);
							XmlSerializer Configserializer = new XmlSerializer(typeof(GlobalOptions));

							Configserializer.Serialize(Configstream, GameOptions);
							Configstream.Close();
							Configstream.Dispose();
						}

						container.Dispose();
					}
				}
			}
		}

		#endregion
	
		#region Main Menu Handling

		/// <summary>
		/// Runs the main menu for each frame: it spawns occasional sparklers and acts on the
		/// highlighted entry when A is released. Then it moves the highlight with the same float
		/// accumulator and wraparound used on the options screen.
		/// </summary>
		protected void HandleMainMenu()
		{
			int PrevMenuIndex;
			bool NetworkEnabled;

			// Next(20) returns a value from 0 to 19, so each frame has a 1 in 20 chance of
			// spawning two sparklers at the origin.
			if (Rnd1.Next(20) == 5)
			{
				InvokeSparklers(Vector3.Zero);
				InvokeSparklers(Vector3.Zero);
			}

			lastGamePadState = currentGamePadState;
			currentGamePadState = GamePad.GetState(ActiveController);

			if (lastGamePadState != currentGamePadState)
			{
				LastControlInput = DateTime.Now;
				LastTrueControlInput = LastControlInput;
			}

			// The entries are checked in separate if blocks. MainMenuIndex does not change inside
			// them, so only one block runs per press.
			if (currentGamePadState.Buttons.A == ButtonState.Released && lastGamePadState.Buttons.A == ButtonState.Pressed)
			{
				if (MainMenuIndex == 6)
				{
					// Save and quit: starts the device selector and leaves the handle in result
					// with SaveAndQuitRequested set.
					result = Guide.BeginShowStorageDeviceSelector(ActiveController, null, null);
					CurrentGame.SaveAndQuitRequested = true;
				}

				if (MainMenuIndex == 5)
				{
					OptsScreen = true;
					SetPresence(GamerPresenceMode.Paused);
				}

				if (MainMenuIndex == 4)
				{
					HowToPlay = true;
					MainMenuMode = false;
					CurrentHowToPlayScreen = 0;
					// Returning here skips the menu navigation below for this frame.
					return;
				}

				if (MainMenuIndex == 3)
				{
					// Network play is allowed unless a gamer signed in on ActiveController lacks
					// the online-session privilege. If nobody is signed in on that controller, the
					// flag stays true.
					NetworkEnabled = true;

					foreach (SignedInGamer currSGamer in Gamer.SignedInGamers)
					{
						if (!currSGamer.Privileges.AllowOnlineSessions && currSGamer.PlayerIndex == ActiveController)
						{
							NetworkEnabled = false;
						}
					}

					if (!Guide.IsTrialMode && !NetworkEnabled)
					{
						MsgBox TempMsgBox = DefaultMsgBox;

						TempMsgBox.Icon = this.Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
						TempMsgBox.Title = "Can't play network games!";
						TempMsgBox.Type = 0;
						TempMsgBox.DisplayPhase = 1;
						TempMsgBox.Size = new Vector2(640, 310);
						TempMsgBox.Message = "You must be signed in with\nan XBox LIVE Gold account\nto play networked games.  If\nany controllers are signed in\nto local profiles, sign\nthem out.";

						Messages.Add(TempMsgBox);
					}

					// When the network is enabled, one local player is added on ActiveController
					// before the network dialog opens.
					if (!Guide.IsTrialMode)
					{
						if (NetworkEnabled)
						{
							Player TempPlayer;
							TempPlayer = new Player();
							TempPlayer.Initialise(0, this.Content.Load<Model>(@"Models\Striker1"), new Vector3(275, 0, 275), 0, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 1, 0, false);
							Players.Add(TempPlayer);

							InvokeNetDlg();
							SetPresence(GamerPresenceMode.WaitingInLobby);
						}
					}

					// In trial mode this entry opens the Marketplace instead. Any exception from
					// ShowMarketplace, or a missing purchase privilege, shows the same warning
					// box.
					if (Guide.IsTrialMode)
					{
						bool AllowMarketplace = true;

						foreach (SignedInGamer currSGamer in Gamer.SignedInGamers)
						{
							if (!currSGamer.Privileges.AllowPurchaseContent && currSGamer.PlayerIndex == ActiveController)
							{
								AllowMarketplace = false;
							}
						}

						if (AllowMarketplace)
						{
							try
							{
								Guide.ShowMarketplace(ActiveController);
							}
							catch
							{
								MsgBox TempMsgBox = DefaultMsgBox;

								TempMsgBox.Icon = this.Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
								TempMsgBox.Title = "Can't access Marketplace";
								TempMsgBox.Type = 0;
								TempMsgBox.DisplayPhase = 1;
								TempMsgBox.Size = new Vector2(640, 310);
								TempMsgBox.Message = "Your XBox Live profile can't\naccess the Marketplace.  Try\nwith another profile.";

								Messages.Add(TempMsgBox);
							}
						}
						else
						{
							MsgBox TempMsgBox = DefaultMsgBox;

							TempMsgBox.Icon = this.Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
							TempMsgBox.Title = "Can't access Marketplace";
							TempMsgBox.Type = 0;
							TempMsgBox.DisplayPhase = 1;
							TempMsgBox.Size = new Vector2(640, 310);
							TempMsgBox.Message = "Your XBox Live profile can't\naccess the Marketplace.  Try\nwith another profile.";
							Messages.Add(TempMsgBox);
						}
					}
				}

				if (MainMenuIndex == 2)
				{
					if (!Guide.IsTrialMode)
					{
						SetPresence(GamerPresenceMode.LocalCoOp);
						SoundBank1.PlayCue("PocketMan");

						// Local co-op adds four players with models Striker1 to Striker4. The
						// first uses ActiveController and the others use PlayerIndex.Two, Three
						// and Four.
						Player TempPlayer = new Player();
						TempPlayer.Initialise(0, this.Content.Load<Model>(@"Models\Striker1"), new Vector3(275, 0, 275), 0, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 1, 0, false);

						Players.Add(TempPlayer);

						TempPlayer = new Player();
						TempPlayer.Initialise(1, this.Content.Load<Model>(@"Models\Striker2"), new Vector3(275, 0, 275), 0, PlayerIndex.Two, 2, GraphicsDevice.Viewport.TitleSafeArea, 2, 0, false);

						Players.Add(TempPlayer);

						TempPlayer = new Player();
						TempPlayer.Initialise(2, this.Content.Load<Model>(@"Models\Striker3"), new Vector3(275, 0, 275), 0, PlayerIndex.Three, 3, GraphicsDevice.Viewport.TitleSafeArea, 1, 0, false);

						Players.Add(TempPlayer);

						TempPlayer = new Player();
						TempPlayer.Initialise(3, this.Content.Load<Model>(@"Models\Striker4"), new Vector3(275, 0, 275), 0, PlayerIndex.Four, 4, GraphicsDevice.Viewport.TitleSafeArea, 2, 0, false);

						Players.Add(TempPlayer);

						// The saved previous game setup is turned off if it came from a different
						// menu entry. This stops one mode's setup being offered for another.
						if (PreviousGameConfig.MenuMode != MainMenuIndex)
						{
							PreviousGameConfig.Active = false;
						}

						Invoke4PXC();
					

						InvokeNewGameDlg(false);
					}

					if (Guide.IsTrialMode)
					{
						bool AllowMarketplace = true;

						foreach (SignedInGamer currSGamer in Gamer.SignedInGamers)
						{
							if (!currSGamer.Privileges.AllowPurchaseContent && currSGamer.PlayerIndex == ActiveController)
							{
								AllowMarketplace = false;
							}
						}

						if (AllowMarketplace)
						{
							try
							{
								Guide.ShowMarketplace(ActiveController);
							}
							catch
							{
								MsgBox TempMsgBox = DefaultMsgBox;

								TempMsgBox.Icon = this.Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
								TempMsgBox.Title = "Can't access Marketplace";
								TempMsgBox.Type = 0;
								TempMsgBox.DisplayPhase = 1;
								TempMsgBox.Size = new Vector2(640, 310);
								TempMsgBox.Message = "Your XBox Live profile can't\naccess the Marketplace.  Try\nwith another profile.";
								Messages.Add(TempMsgBox);
							}
						}
						else
						{
							MsgBox TempMsgBox = DefaultMsgBox;

							TempMsgBox.Icon = this.Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
							TempMsgBox.Title = "Can't access Marketplace";
							TempMsgBox.Type = 0;
							TempMsgBox.DisplayPhase = 1;
							TempMsgBox.Size = new Vector2(640, 310);
							TempMsgBox.Message = "Your XBox Live profile can't\naccess the Marketplace.  Try\nwith another profile.";
							Messages.Add(TempMsgBox);
						}
					}
				}

				if (MainMenuIndex == 1)
				{
					if (!Guide.IsTrialMode)
					{
						SetPresence(GamerPresenceMode.LocalVersus);
						SoundBank1.PlayCue("PocketMan");

						// Local versus adds two players, the second on PlayerIndex.Two. In trial
						// mode this entry goes to the Marketplace like entries 2 and 3.
						Player TempPlayer = new Player();
						TempPlayer.Initialise(0, this.Content.Load<Model>(@"Models\Striker1"), new Vector3(275, 0, 275), 0, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 1, 0, false);
						Players.Add(TempPlayer);

						TempPlayer = new Player();
						TempPlayer.Initialise(2, this.Content.Load<Model>(@"Models\Striker2"), new Vector3(275, 0, 275), 0, PlayerIndex.Two, 2, GraphicsDevice.Viewport.TitleSafeArea, 2, 0, false);
						Players.Add(TempPlayer);

						if (PreviousGameConfig.MenuMode != MainMenuIndex)
						{
							PreviousGameConfig.Active = false;
						}

						Invoke2P2C();

						InvokeNewGameDlg(false);
					}


					if (Guide.IsTrialMode)
					{
						bool AllowMarketplace = true;

						foreach (SignedInGamer currSGamer in Gamer.SignedInGamers)
						{
							if (!currSGamer.Privileges.AllowPurchaseContent && currSGamer.PlayerIndex == ActiveController)
							{
								AllowMarketplace = false;
							}
						}

						if (AllowMarketplace)
						{
							try
							{
								Guide.ShowMarketplace(ActiveController);
							}
							catch
							{
								MsgBox TempMsgBox = DefaultMsgBox;

								TempMsgBox.Icon = this.Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
								TempMsgBox.Title = "Can't access Marketplace";
								TempMsgBox.Type = 0;
								TempMsgBox.DisplayPhase = 1;
								TempMsgBox.Size = new Vector2(640, 310);
								TempMsgBox.Message = "Your XBox Live profile can't\naccess the Marketplace.  Try\nwith another profile.";
								Messages.Add(TempMsgBox);
							}
						}
						else
						{
							MsgBox TempMsgBox = DefaultMsgBox;

							TempMsgBox.Icon = this.Content.Load<Texture2D>(@"Sprites\MasBox\FoulIcon");
							TempMsgBox.Title = "Can't access Marketplace";
							TempMsgBox.Type = 0;
							TempMsgBox.DisplayPhase = 1;
							TempMsgBox.Size = new Vector2(640, 310);
							TempMsgBox.Message = "Your XBox Live profile can't\naccess the Marketplace.  Try\nwith another profile.";
							Messages.Add(TempMsgBox);
						}
					}
				}

				if (MainMenuIndex == 0)
				{
					// Versus computer works in trial mode too. Both players use ActiveController,
					// and true is passed as the last Initialise argument only for the second
					// player.
					SetPresence(GamerPresenceMode.VersusComputer);
					SoundBank1.PlayCue("PocketMan");

					Player TempPlayer = new Player();
					TempPlayer.Initialise(0, this.Content.Load<Model>(@"Models\Striker1"), new Vector3(275, 0, 275), 0, ActiveController, 1, GraphicsDevice.Viewport.TitleSafeArea, 1, 0, false);
					Players.Add(TempPlayer);

					TempPlayer = new Player();
					TempPlayer.Initialise(2, this.Content.Load<Model>(@"Models\Striker2"), new Vector3(275, 0, 275), 0, ActiveController, 2, GraphicsDevice.Viewport.TitleSafeArea, 2, 0, true);
					Players.Add(TempPlayer);

					if (PreviousGameConfig.MenuMode != MainMenuIndex)
					{
						PreviousGameConfig.Active = false;
					}

					Invoke2P1C();

					InvokeNewGameDlg(true);
				}
			}

			PrevMenuIndex = MainMenuIndex;
		
			// Same accumulator method as the options rows. The stick adds up to 0.2 per frame, and
			// the D-pad adds whole steps on release.
			MoveMenu += -(currentGamePadState.ThumbSticks.Left.Y / 5);

			if (currentGamePadState.DPad.Up == ButtonState.Released && lastGamePadState.DPad.Up == ButtonState.Pressed)
			{
				MoveMenu--;
			}

			if (currentGamePadState.DPad.Down == ButtonState.Released && lastGamePadState.DPad.Down == ButtonState.Pressed)
			{
				MoveMenu++;
			}
		
			MainMenuIndex = (int)MoveMenu;

			// The highlight wraps at both ends. Wrapping upward puts MoveMenu at 0.75 inside the
			// last entry. With seven entries, for example, it becomes 6.75.
			if (MainMenuIndex > (MainMenu.Count - 1))
			{
				MainMenuIndex = 0;
				MoveMenu = 0;
			}

			if (MainMenuIndex < 0)
			{
				MainMenuIndex = (MainMenu.Count - 1);
				MoveMenu = MainMenuIndex + 0.75f;
			}

			if (PrevMenuIndex != MainMenuIndex)
			{
				SoundBank1.PlayCue("ManHit");
			}
		}

		#endregion
	}
}
