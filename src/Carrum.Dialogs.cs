/*
 * Builds the game's option dialogs by filling the shared Choices array with OptionList entries.
 * Each entry gets a bordered box of textures, a title, a message, either text choices or icon
 * choices, a screen position and size, an owning player, and Type and Class values. Every builder
 * leaves ChoiceCount and CurrentChoiceIndex set, so the code that draws and reads dialogs knows
 * how many entries are live and which one is active. The four-player setup and the pause dialog
 * first call ClearChoices, the network builder overwrites slots 0 to 2, and the new-game builder
 * adds one entry on top of whatever ChoiceCount already counts. In every list, ListLength holds
 * the index of the last filled entry, not the number of entries.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace Carrum
{
	// Handles access from code to user options, rules, and
	// other game settings.
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        // Selections 4p Extended
        protected void Invoke4PXC()
        {
            // Clear all options.
            ClearChoices();
            
            // Builds five dialogs: the table design picker in Choices[0] and one striker picker
            // per player in Choices[1] to Choices[4], in reverse player order so that Player 1
            // sits at the highest slot. The one local is reused throughout; each new OptionList
            // replaces it only after the previous one has been stored in Choices.
            OptionList NextChoice;            
            NextChoice = new OptionList();
            // ContentManager caches assets by name, so loading the same box textures for every
            // dialog returns the texture already loaded rather than reading it again. The four
            // corner slots and four edge slots are filled in the order their asset names give.
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            
            // Icons for the possible tables.
            NextChoice.ChoicesIcons[0] = Content.Load<Texture2D>(@"Sprites\IconChoices\Tables\Table1");
            NextChoice.ChoicesIcons[1] = Content.Load<Texture2D>(@"Sprites\IconChoices\Tables\Table2");
            NextChoice.ChoicesIcons[2] = Content.Load<Texture2D>(@"Sprites\IconChoices\Tables\Table3");
            NextChoice.ChoicesIcons[3] = Content.Load<Texture2D>(@"Sprites\IconChoices\Tables\Table4");
            // IconCount holds the highest filled icon index, not a count: the four fixed tables
            // occupy indices 0 to 3. Each enabled flag below first raises it and then writes
            // there, so with both flags set the icons run from 0 to 5 and ListLength ends at 5.
            int IconCount = 3;
            if(GameOptions.PerfectGame == true)
            {
                IconCount++;
                NextChoice.ChoicesIcons[IconCount] = Content.Load<Texture2D>(@"Sprites\IconChoices\Tables\Table5");
            }
            // Where Table6 lands depends on the check above. With PerfectGame false and Win10Games
            // true it goes to index 4, the slot Table5 would otherwise use. Tables write no
            // ChoicesExtIndex entry, unlike the striker lists below.
            if(GameOptions.Win10Games == true)
            {
                IconCount++;
                NextChoice.ChoicesIcons[IconCount] = Content.Load<Texture2D>(@"Sprites\IconChoices\Tables\Table6");
            }
		    // With neither flag set this stays 3, so the table picker always offers at least the
		    // four fixed designs.
		    NextChoice.ListLength = IconCount;
            
            NextChoice.Title = "Choose Table design";
            NextChoice.Message = "Choose your\nTable design.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(512, 210);
            // The table picker belongs to player index 0 and is marked as having a known
            // controller. In this method only this picker and Player 1's striker picker are marked
            // that way.
            NextChoice.ForPlayer = 0;
            NextChoice.ControllerKnown = true;
            NextChoice.Type = 2;
            NextChoice.Class = 1;
            Choices[0] = NextChoice;
            
            // Striker styles
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            
            // Icons for the various possible strikers.
            NextChoice.ChoicesIcons[0] = StrikerIcons[0];
		    NextChoice.ChoicesIcons[1] = StrikerIcons[1];
		    NextChoice.ChoicesIcons[2] = StrikerIcons[2];
		    NextChoice.ChoicesIcons[3] = StrikerIcons[3];
		    NextChoice.ChoicesIcons[4] = StrikerIcons[4];
		    // Slots 0 to 5 always hold the same strikers. Slot 5 shows StrikerIcons[11] rather
		    // than StrikerIcons[5], and the Win10Games striker below is loaded from content
		    // instead of being taken from StrikerIcons.
		    NextChoice.ChoicesIcons[5] = StrikerIcons[11];
		    // ListLength 5 marks slots 0 to 5 as filled. Each flag check below raises ListLength
		    // first and then writes at the new value. Unlocked strikers therefore pack into slots
		    // 6 upward, with no gaps, in the fixed order of these checks.
		    NextChoice.ListLength = 5;
		    if(GameOptions.Win10Games == true)
		    {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = 
                    Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str6");
                // The Win10Games striker is recorded under number 5 here, even though slot 5
                // itself shows StrikerIcons[11].
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 5;
            }
            // A slot's position depends on which earlier flags are set, so ChoicesExtIndex records
            // the striker number each added slot stands for. Example: with only Play50Games and
            // Pot2Men set, slot 6 gets StrikerIcons[7] with ChoicesExtIndex 7, slot 7 gets
            // StrikerIcons[9] with ChoicesExtIndex 9, and ListLength ends at 7.
            if(GameOptions.PotFromBreak == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[6];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 6;
            }
            if(GameOptions.Play50Games == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[7];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 7;
            }
            if(GameOptions.OnlineWin == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[8];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 8;
            }
            if(GameOptions.Pot2Men == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[9];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 9;
            }
            // With all six flags set, ListLength reaches 11, so ChoicesIcons and ChoicesExtIndex
            // are written up to index 11.
            if(GameOptions.PointsWhiteWash == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[10];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 10;
            }
		    
		    NextChoice.Title = "Choose your Striker";
            NextChoice.Message = "Player 4 - Choose your\nStriker design.  Select CPU to\nmake this an XBox player.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            // Striker pickers use a larger box than the table picker: 580 by 280 against 512 by
            // 210.
            NextChoice.Size = new Vector2(580, 280);
            // ForPlayer is zero-based, so Player 4 is index 3. Players 3, 2 and 1 below use 2, 1
            // and 0.
            NextChoice.ForPlayer = 3;
            NextChoice.Type = 0;
            NextChoice.Class = 1;
            // Players 2 to 4 are built with ControllerKnown false. Only Player 1's striker picker
            // sets it true.
            NextChoice.ControllerKnown = false;
            // Player 4 takes slot 1, next to the table picker in slot 0, so it is the striker
            // entry furthest from where CurrentChoiceIndex starts.
            Choices[1] = NextChoice;
            
            // Player 3's picker matches Player 4's except for its message, ForPlayer and slot. Any
            // change to the striker list or its flag order must be made in all four copies so the
            // players see the same choices.
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            
            // Icons for the various possible strikers.
            NextChoice.ChoicesIcons[0] = StrikerIcons[0];
		    NextChoice.ChoicesIcons[1] = StrikerIcons[1];
		    NextChoice.ChoicesIcons[2] = StrikerIcons[2];
		    NextChoice.ChoicesIcons[3] = StrikerIcons[3];
		    NextChoice.ChoicesIcons[4] = StrikerIcons[4];
		    NextChoice.ChoicesIcons[5] = StrikerIcons[11];
		    NextChoice.ListLength = 5;
		    if(GameOptions.Win10Games == true)
		    {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = 
                    Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str6");
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 5;
            }
            if(GameOptions.PotFromBreak == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[6];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 6;
            }
            if(GameOptions.Play50Games == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[7];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 7;
            }
            if(GameOptions.OnlineWin == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[8];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 8;
            }
            if(GameOptions.Pot2Men == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[9];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 9;
            }
            if(GameOptions.PointsWhiteWash == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[10];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 10;
            }
		    
		    NextChoice.Title = "Choose your Striker";
            // The message names the player, since all four striker pickers share the same title.
            NextChoice.Message = "Player 3 - Choose your\nStriker design.  Select CPU to\nmake this an XBox player.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(580, 280);
            NextChoice.ForPlayer = 2;
            NextChoice.Type = 0;
            NextChoice.Class = 1;
            NextChoice.ControllerKnown = false;
            // Player 3 takes slot 2.
            Choices[2] = NextChoice;
            
            // Player 2's picker, built the same way, with ForPlayer 1, going into slot 3.
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            
            // Icons for the various possible strikers.
            NextChoice.ChoicesIcons[0] = StrikerIcons[0];
		    NextChoice.ChoicesIcons[1] = StrikerIcons[1];
		    NextChoice.ChoicesIcons[2] = StrikerIcons[2];
		    NextChoice.ChoicesIcons[3] = StrikerIcons[3];
		    NextChoice.ChoicesIcons[4] = StrikerIcons[4];
		    NextChoice.ChoicesIcons[5] = StrikerIcons[11];
		    NextChoice.ListLength = 5;
		    if(GameOptions.Win10Games == true)
		    {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = 
                    Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str6");
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 5;
            }
            if(GameOptions.PotFromBreak == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[6];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 6;
            }
            if(GameOptions.Play50Games == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[7];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 7;
            }
            if(GameOptions.OnlineWin == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[8];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 8;
            }
            if(GameOptions.Pot2Men == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[9];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 9;
            }
            if(GameOptions.PointsWhiteWash == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[10];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 10;
            }
		    
		    NextChoice.Title = "Choose your Striker";
            NextChoice.Message = "Player 2 - Choose your\nStriker design.  Select CPU to\nmake this an XBox player.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(580, 280);
            NextChoice.ForPlayer = 1;
            NextChoice.Type = 0;
            NextChoice.Class = 1;
            NextChoice.ControllerKnown = false;
            // Player 2 takes slot 3, one below Player 1.
            Choices[3] = NextChoice;

            // Player 1's picker goes into the highest slot, 4, and differs from the others by
            // having a known controller.
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            
            // Icons for the various possible strikers.
            NextChoice.ChoicesIcons[0] = StrikerIcons[0];
		    NextChoice.ChoicesIcons[1] = StrikerIcons[1];
		    NextChoice.ChoicesIcons[2] = StrikerIcons[2];
		    NextChoice.ChoicesIcons[3] = StrikerIcons[3];
		    NextChoice.ChoicesIcons[4] = StrikerIcons[4];
		    NextChoice.ChoicesIcons[5] = StrikerIcons[11];
		    NextChoice.ListLength = 5;
		    if(GameOptions.Win10Games == true)
		    {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = 
                    Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str6");
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 5;
            }
            if(GameOptions.PotFromBreak == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[6];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 6;
            }
            if(GameOptions.Play50Games == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[7];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 7;
            }
            if(GameOptions.OnlineWin == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[8];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 8;
            }
            if(GameOptions.Pot2Men == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[9];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 9;
            }
            if(GameOptions.PointsWhiteWash == true)
            {
                NextChoice.ListLength++;
                NextChoice.ChoicesIcons[NextChoice.ListLength] = StrikerIcons[10];
                NextChoice.ChoicesExtIndex[NextChoice.ListLength] = 10;
            }
		    
		    NextChoice.Title = "Choose your Striker";
            NextChoice.Message = "Player 1 - Choose your\nStriker design.  Select CPU to\nmake this an XBox player.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(580, 280);
            NextChoice.ForPlayer = 0;
            NextChoice.Type = 0;
            NextChoice.Class = 1;
            // This is the second entry, after the table picker, that this method marks with a
            // known controller.
            NextChoice.ControllerKnown = true;
            Choices[4] = NextChoice;

            // Five entries, slots 0 to 4, are live. This value is set directly rather than counted
            // up, matching the five assignments to Choices above.
            ChoiceCount = 5;
            
            // Starting at the highest index makes Player 1's striker picker the active dialog. The
            // table picker in slot 0 is the lowest entry.
            CurrentChoiceIndex = 4;
        }
        
        
        
        // New Game
        protected void InvokeNewGameDlg(bool TimeAttackAvailable)
        {
            // Unlike the other builders, this one does not clear the stack. It raises ChoiceCount
            // first and stores the dialog at the new top, ChoiceCount - 1. Example: with
            // ChoiceCount 5 on entry, the dialog goes to Choices[5], ChoiceCount becomes 6 and
            // CurrentChoiceIndex becomes 5. With ChoiceCount 0 on entry, it goes to Choices[0].
            ChoiceCount++;
            OptionList NextChoice;
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            // This dialog offers text choices instead of icons. The first three game types are
            // always present.
            NextChoice.Choices[0] = "Single Frame";
            NextChoice.Choices[1] = "First to 3 Frames";
            NextChoice.Choices[2] = "23-point game";
            
            // The two checks below test opposite values, so exactly one of them sets ListLength: 3
            // with Time Attack and 2 without. In the second case Choices[3] is not written here.
            if(TimeAttackAvailable == true)
            {
                NextChoice.Choices[3] = "Time Attack";
                NextChoice.ListLength = 3;
            }
            
            if(TimeAttackAvailable == false)
            {
                NextChoice.ListLength = 2;
            }
            // Size is set before the previous-settings check so that check can enlarge it.
            NextChoice.Size = new Vector2(590, 280);
            
            // Check to see if previous settings were stored
            if(PreviousGameConfig.Active == true)
            {
                // "Previous settings" is added one past the last game type: index 4 after Time
                // Attack, index 3 without it.
                NextChoice.ListLength++;
                NextChoice.Choices[NextChoice.ListLength] = "Previous settings";
                // The extra entry adds 40 pixels of height, so 280 becomes 320.
                NextChoice.Size = NextChoice.Size + new Vector2(0, 40);
            }
            
            NextChoice.Title = "Select Game";
            NextChoice.Message = "Choose what game you want to play.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.ForPlayer = 0;
            // Type 1 and Class 2 set this dialog apart from the Type 0 and Class 1 striker pickers
            // and the Type 2 table picker.
            NextChoice.Type = 1;
            NextChoice.Class = 2;
            NextChoice.ControllerKnown = true;
            // MoveChoice is a field of the game itself rather than of the dialog. It is reset to 0
            // here, and CurrItem starts at 0, the Single Frame entry.
            MoveChoice = 0.0f;
            NextChoice.CurrItem = 0;
            
            // The dialog is stored at the slot just made live by the earlier increment of
            // ChoiceCount.
            Choices[ChoiceCount-1] = NextChoice;
            
            // The new dialog becomes the active one. Entries below it stay in Choices untouched.
            CurrentChoiceIndex = ChoiceCount - 1;
        }
        
        // Pause Dialog
        protected void InvokePauseDlg()
        {
            // Pausing discards any open dialogs and leaves this one as the only entry.
            ClearChoices();
            
            OptionList NextChoice;
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            NextChoice.Choices[0] = "Return to Game";
            NextChoice.Choices[1] = "Restart Game";
            NextChoice.Choices[2] = "Exit to Menu";
            NextChoice.Choices[3] = "Exit to Dashboard";
            // Four entries, indices 0 to 3.
            NextChoice.ListLength = 3;
            NextChoice.Title = "Game Paused";
            NextChoice.Message = "What now?";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(480, 270);
            // Every other dialog in this file has a fixed ForPlayer. The pause dialog belongs to
            // whichever player CurrentPlayer holds when it opens.
            NextChoice.ForPlayer = CurrentPlayer;
            // The pause dialog shares Type 2 with the table picker but uses Class 2 like the other
            // text dialogs.
            NextChoice.Type = 2;
            NextChoice.Class = 2;
            NextChoice.ControllerKnown = true;
            
            Choices[0] = NextChoice;
            
            // One live entry, in slot 0, which is also the active one.
            ChoiceCount = 1;
            
            CurrentChoiceIndex = 0;
        }
        
        // Net Dialog
        protected void InvokeNetDlg()
        {
            // Builds a three-step network flow without calling ClearChoices. Slots 0 to 2 are
            // overwritten and ChoiceCount is set to 3, so entries above slot 2 left by an earlier
            // dialog stay in the array but fall outside ChoiceCount. The network type picker goes
            // in slot 2, where CurrentChoiceIndex starts, then host or join in slot 1 and the
            // player count in slot 0.
            OptionList NextChoice;
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            NextChoice.Choices[0] = "Local network game";
            NextChoice.Choices[1] = "XBox LIVE game";
            NextChoice.Choices[2] = "Exit to main menu";
            // Each list in this method has three entries, so ListLength is 2, and Exit to main
            // menu is always the last entry.
            NextChoice.ListLength = 2;
            NextChoice.Title = "Select Game";
            NextChoice.Message = "Choose what game you want to host.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(640, 256);
            NextChoice.ForPlayer = 0;
            NextChoice.Type = 3;
            NextChoice.Class = 2;
            NextChoice.CurrItem = 0;
            // In this method only the network type picker has ControllerKnown false. The host or
            // join and player count dialogs set it true.
            NextChoice.ControllerKnown = false;
            
            // The first dialog the player sees goes into the highest of the three slots.
            Choices[2] = NextChoice;
            
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            NextChoice.Choices[0] = "Host a game";
            NextChoice.Choices[1] = "Join an existing game";
            NextChoice.Choices[2] = "Exit to main menu";
            // Exit to main menu is again the last entry, at index 2.
            NextChoice.ListLength = 2;
            NextChoice.Title = "Select Game";
            // The message repeats the first dialog's text word for word.
            NextChoice.Message = "Choose what game you want to host.";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(640, 256);
            NextChoice.ForPlayer = 0;
            // The Type values of the three dialogs in this method differ (3, 6 and 4), while Class
            // stays 2 for all of them.
            NextChoice.Type = 6;
            NextChoice.Class = 2;
            NextChoice.CurrItem = 0;
            NextChoice.ControllerKnown = true;
            
            // Host or join sits in the middle slot.
            Choices[1] = NextChoice;
            
            NextChoice = new OptionList();
            NextChoice.Background = Content.Load<Texture2D>(@"Sprites\MasBox\Background");
            NextChoice.Button = Content.Load<Texture2D>(@"Sprites\OptionsBox\Button");
            NextChoice.Corners[0] = Content.Load<Texture2D>(@"Sprites\MasBox\TopLeftCorn");
            NextChoice.Corners[1] = Content.Load<Texture2D>(@"Sprites\MasBox\TopRightCorn");
            NextChoice.Corners[2] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomLeftCorn");
            NextChoice.Corners[3] = Content.Load<Texture2D>(@"Sprites\MasBox\BottomRightCorn");
            NextChoice.Edges[0] = Content.Load<Texture2D>(@"Sprites\MasBox\VLEdge");
            NextChoice.Edges[1] = Content.Load<Texture2D>(@"Sprites\MasBox\VREdge");
            NextChoice.Edges[2] = Content.Load<Texture2D>(@"Sprites\MasBox\HTEdge");
            NextChoice.Edges[3] = Content.Load<Texture2D>(@"Sprites\MasBox\HBEdge");
            NextChoice.Choices[0] = "2 Players";
            NextChoice.Choices[1] = "4 Players";
            NextChoice.Choices[2] = "Exit to main menu";
            // The player count list holds 2 Players, 4 Players and the exit entry.
            NextChoice.ListLength = 2;
            NextChoice.Title = "Select Players";
            NextChoice.Message = "How many players in the game?";
            NextChoice.Font = Content.Load<SpriteFont>(@"Fonts\Text1");
            NextChoice.ScreenPos = new Vector2(128, 128);
            NextChoice.Size = new Vector2(640, 256);
            NextChoice.ForPlayer = 0;
            NextChoice.CurrItem = 0;
            NextChoice.Type = 4;
            NextChoice.Class = 2;
            NextChoice.ControllerKnown = true;
            
            // The player count picker takes the lowest slot.
            Choices[0] = NextChoice;
            
            // Three live entries, slots 0 to 2, set directly rather than counted up.
            ChoiceCount = 3;
            
            // CurrentChoiceIndex 2 makes the network type picker the first active dialog.
            CurrentChoiceIndex = 2;
        }
    }
}
