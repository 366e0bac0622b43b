/*
 * Builds the setup menus shown before a match. Each Invoke method first calls ClearChoices, then
 * fills the shared Choices array with OptionList boxes that share one framed look, one font and
 * one screen rectangle. Invoke1P queues a single striker list for player 0. Invoke2P1C and
 * Invoke2P2C queue a table list in slot 0, a Player 2 striker list in slot 1 and a Player 1
 * striker list in slot 2. Optional icons are appended only when the matching GameOptions flag is
 * set, so each list's length depends on those flags at the moment of the call. Each method ends by
 * setting ChoiceCount and CurrentChoiceIndex, which record how many boxes are queued and which one
 * is active first.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Carrum
{
	partial class Carrum : Microsoft.Xna.Framework.Game
	{
        /// <summary>
        /// Sets up the two-player, one-controller flow: a table design box plus one striker box per
        /// player. All three boxes are marked ControllerKnown true, and both striker boxes set Type
        /// 0; those two settings are where it differs from Invoke2P2C.
        /// </summary>
        protected void Invoke2P1C()//Called when choosing the mode of play
        {
            // Called before any new box is stored in Choices, so nothing it does to that array can
            // undo the assignments that follow.
            ClearChoices();
			// The table box, stored in slot 0 below.
			OptionList TableChoiceList = new OptionList();

            // Frame textures: one background, one button, then four corners and four edges indexed
            // by the Corners and Side enums cast to int. ContentManager caches assets by name, so
            // the identical loads in the other boxes and methods return the already loaded
            // textures instead of reading the files again.
            TableChoiceList.Background = Content.Load<Texture2D>("Sprites/MasBox/Background");
            TableChoiceList.Button = Content.Load<Texture2D>("Sprites/OptionsBox/Button");
            TableChoiceList.Corners[(int)Corners.TOP_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/TopLeftCorn");
            TableChoiceList.Corners[(int)Corners.TOP_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/TopRightCorn");
            TableChoiceList.Corners[(int)Corners.BOTTOM_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/BottomLeftCorn");
            TableChoiceList.Corners[(int)Corners.BOTTOM_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/BottomRightCorn");

            TableChoiceList.Edges[(int)Side.LEFT] = Content.Load<Texture2D>("Sprites/MasBox/VLEdge");
            TableChoiceList.Edges[(int)Side.RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/VREdge");
            TableChoiceList.Edges[(int)Side.TOP] = Content.Load<Texture2D>("Sprites/MasBox/HTEdge");
            TableChoiceList.Edges[(int)Side.BOTTOM] = Content.Load<Texture2D>("Sprites/MasBox/HBEdge");

            // Four fixed table designs sit at positions 0 to 3. No ChoicesExtIndex is filled for
            // this list, so a pick here is only a position in ChoicesIcons.
            TableChoiceList.ChoicesIcons[0] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table1");
            TableChoiceList.ChoicesIcons[1] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table2");
            TableChoiceList.ChoicesIcons[2] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table3");
            TableChoiceList.ChoicesIcons[3] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table4");
			// nChoices tracks the highest filled index, not a count. It starts at 3 because
			// positions 0 to 3 are taken, and each optional design is written at the position
			// reached after incrementing it.
			int nChoices = 3;
			if (GameOptions.PerfectGame)
			{
				nChoices++;
				// Example: with PerfectGame set, nChoices goes from 3 to 4 and Table5 lands at
				// position 4.
				TableChoiceList.ChoicesIcons[nChoices] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table5");
			}
            if (GameOptions.Win10Games)
            {
                nChoices++;
                // Table6 takes the next free position. That is 5 when PerfectGame was also set and
                // 4 when it was not, so position 4 holds either Table5 or Table6 depending on the
                // flags.
                TableChoiceList.ChoicesIcons[nChoices] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table6");
            }
			// ListLength receives the last valid index. With both flags off it is 3 for four
			// designs, and with both on it is 5 for six designs; the striker lists use the same
			// convention.
			TableChoiceList.ListLength = nChoices;

            TableChoiceList.Title = "Choose Table design";


            // The embedded newline makes the prompt two lines when drawn with the box font.
            TableChoiceList.Message = "Choose your\nTable design.";


            TableChoiceList.Font = Content.Load<SpriteFont>("Fonts/Text1");

            // Every box in this file uses the same rectangle: origin (128, 128) and size 512 by
            // 210, so it spans x 128 to 640 and y 128 to 338.
            TableChoiceList.ScreenPos = new Vector2(128, 128);
            TableChoiceList.Size = new Vector2(512, 210);

            // ForPlayer 0 ties the table box to the first player. Type 2 is used only for the
            // table boxes in this file, while the striker boxes that set Type use 0; Class is 1 on
            // every box.
            TableChoiceList.ForPlayer = 0;
            TableChoiceList.Type = 2;
            TableChoiceList.Class = 1;

            TableChoiceList.ControllerKnown = true;
            // Slot 0 holds the table box; the striker boxes fill slots 1 and 2.
            Choices[0] = TableChoiceList;


            // Player 2's striker box, stored in slot 1.
            OptionList StrikerChooseList = new OptionList();

            StrikerChooseList.Background = Content.Load<Texture2D>("Sprites/MasBox/Background");
            StrikerChooseList.Button = Content.Load<Texture2D>("Sprites/OptionsBox/Button");
            StrikerChooseList.Corners[(int)Corners.TOP_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/TopLeftCorn");
            StrikerChooseList.Corners[(int)Corners.TOP_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/TopRightCorn");
            StrikerChooseList.Corners[(int)Corners.BOTTOM_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/BottomLeftCorn");
            StrikerChooseList.Corners[(int)Corners.BOTTOM_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/BottomRightCorn");

            StrikerChooseList.Edges[(int)Side.LEFT] = Content.Load<Texture2D>("Sprites/MasBox/VLEdge");
            StrikerChooseList.Edges[(int)Side.RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/VREdge");
            StrikerChooseList.Edges[(int)Side.TOP] = Content.Load<Texture2D>("Sprites/MasBox/HTEdge");
            StrikerChooseList.Edges[(int)Side.BOTTOM] = Content.Load<Texture2D>("Sprites/MasBox/HBEdge");

            // Five built-in strikers are loaded from content at positions 0 to 4. ChoicesExtIndex
            // records the striker number for each position, and for these five the two are equal.
            StrikerChooseList.ChoicesIcons[0] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str1");
            StrikerChooseList.ChoicesExtIndex[0] = 0;
            StrikerChooseList.ChoicesIcons[1] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str2");
            StrikerChooseList.ChoicesExtIndex[1] = 1;
            StrikerChooseList.ChoicesIcons[2] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str3");
            StrikerChooseList.ChoicesExtIndex[2] = 2;
            StrikerChooseList.ChoicesIcons[3] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str4");
            StrikerChooseList.ChoicesExtIndex[3] = 3;
            StrikerChooseList.ChoicesIcons[4] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str5");
            StrikerChooseList.ChoicesExtIndex[4] = 4;
            // As with nChoices, ListLength holds the last valid index, so 4 means five entries.
            StrikerChooseList.ListLength = 4;
            if (GameOptions.Win10Games)
            {
                StrikerChooseList.ListLength++;
                // The icon is written at the literal index 5. This matches ListLength only because
                // this is the first optional striker and ListLength has just moved from 4 to 5.
                // Any optional entry placed ahead of it would need this index to follow
                // ListLength, as the later entries do.
                StrikerChooseList.ChoicesIcons[5] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str6");
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 5;
            }            
			// The flag checks run in rising striker number, so unlocked strikers appear in that
			// order and locked ones are skipped without leaving a gap.
			if (GameOptions.PotFromBreak)
			{
				StrikerChooseList.ListLength++;
                // Strikers 6 to 10 reuse textures already held in StrikerIcons rather than loading
                // them here. Once any flag is off, positions stop matching striker numbers.
                // Example: with Win10Games off and PotFromBreak and Pot2Men on, ListLength goes 4,
                // then 5 holding striker 6, then 6 holding striker 9, so ChoicesExtIndex[6] is 9.
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[6];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 6;
			}
			if (GameOptions.Play50Games)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[7];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 7;
			}
			if (GameOptions.OnlineWin)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[8];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 8;
			}
			if (GameOptions.Pot2Men)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[9];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 9;
			}
			// With every flag set, ListLength climbs from 4 to 10 and striker 10 sits at position
			// 10, so ChoicesIcons and ChoicesExtIndex must hold at least 11 entries.
			if (GameOptions.PointsWhiteWash)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[10];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 10;
			}
			StrikerChooseList.Title = "Choose your Striker";


            // This box sits in slot 1, is labelled for Player 2 and has ForPlayer 1, which keeps
            // the text and the player index consistent.
            StrikerChooseList.Message = "Player 2 - Choose your\nStriker design.";


            StrikerChooseList.Font = Content.Load<SpriteFont>("Fonts/Text1");

            StrikerChooseList.ScreenPos = new Vector2(128, 128);
            StrikerChooseList.Size = new Vector2(512, 210);

            // ForPlayer 1 is the only non-zero player index in this file.
            StrikerChooseList.ForPlayer = 1;
            StrikerChooseList.ControllerKnown = true;
            // Type 0 here versus 2 on the table box.
            StrikerChooseList.Type = 0;
            StrikerChooseList.Class = 1;
            // Slot 1 is Player 2's striker box.
            Choices[1] = StrikerChooseList;


            // Player 1's striker box, built exactly like Player 2's but stored in slot 2 with
            // ForPlayer 0.
            OptionList StrikerChooseList2 = new OptionList();

            StrikerChooseList2.Background = Content.Load<Texture2D>("Sprites/MasBox/Background");
            StrikerChooseList2.Button = Content.Load<Texture2D>("Sprites/OptionsBox/Button");
            StrikerChooseList2.Corners[(int)Corners.TOP_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/TopLeftCorn");
            StrikerChooseList2.Corners[(int)Corners.TOP_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/TopRightCorn");
            StrikerChooseList2.Corners[(int)Corners.BOTTOM_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/BottomLeftCorn");
            StrikerChooseList2.Corners[(int)Corners.BOTTOM_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/BottomRightCorn");

            StrikerChooseList2.Edges[(int)Side.LEFT] = Content.Load<Texture2D>("Sprites/MasBox/VLEdge");
            StrikerChooseList2.Edges[(int)Side.RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/VREdge");
            StrikerChooseList2.Edges[(int)Side.TOP] = Content.Load<Texture2D>("Sprites/MasBox/HTEdge");
            StrikerChooseList2.Edges[(int)Side.BOTTOM] = Content.Load<Texture2D>("Sprites/MasBox/HBEdge");

            StrikerChooseList2.ChoicesIcons[0] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str1");
            StrikerChooseList2.ChoicesExtIndex[0] = 0;
            StrikerChooseList2.ChoicesIcons[1] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str2");
            StrikerChooseList2.ChoicesExtIndex[1] = 1;
            StrikerChooseList2.ChoicesIcons[2] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str3");
            StrikerChooseList2.ChoicesExtIndex[2] = 2;
            StrikerChooseList2.ChoicesIcons[3] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str4");
            StrikerChooseList2.ChoicesExtIndex[3] = 3;
            StrikerChooseList2.ChoicesIcons[4] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str5");
            StrikerChooseList2.ChoicesExtIndex[4] = 4;
            // This list uses the same last-index convention and the same flag order as Player 2's
            // list. Both players are therefore offered the same strikers, and a given position
            // maps to the same striker number in either list.
            StrikerChooseList2.ListLength = 4;
            if (GameOptions.Win10Games)
            {
                StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[5] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str6");
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 5;
            }            
			if (GameOptions.PotFromBreak)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[6];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 6;
			}
			if (GameOptions.Play50Games)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[7];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 7;
			}
			if (GameOptions.OnlineWin)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[8];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 8;
			}
			if (GameOptions.Pot2Men)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[9];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 9;
			}
			if (GameOptions.PointsWhiteWash)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[10];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 10;
			}
			StrikerChooseList2.Title = "Choose your Striker";


            // Labelled for Player 1 to match ForPlayer 0 below.
            StrikerChooseList2.Message = "Player 1 - Choose your\nStriker design.";


            StrikerChooseList2.Font = Content.Load<SpriteFont>("Fonts/Text1");

            StrikerChooseList2.ScreenPos = new Vector2(128, 128);
            StrikerChooseList2.Size = new Vector2(512, 210);

            StrikerChooseList2.ForPlayer = 0;
            StrikerChooseList2.Type = 0;
            StrikerChooseList2.Class = 1;
            StrikerChooseList2.ControllerKnown = true;
            // Slot 2 is Player 1's striker box.
            Choices[2] = StrikerChooseList2;
			// ChoiceCount is a count of queued boxes, unlike ListLength, which is a last index.
			ChoiceCount = 3;
			// The active box starts at slot 2, so Player 1's striker box comes before the table
			// box in slot 0.
			CurrentChoiceIndex = 2;
        }


        /// <summary>
        /// Single-player setup: one striker box for player 0 and no table design box, so the table
        /// choice is not offered in this mode.
        /// </summary>
        protected void Invoke1P()
        {
            // Called before slot 0 is filled, as in the other methods.
            ClearChoices();
            OptionList StrikerChooseList = new OptionList();

            StrikerChooseList.Background = Content.Load<Texture2D>("Sprites/MasBox/Background");
            StrikerChooseList.Button = Content.Load<Texture2D>("Sprites/OptionsBox/Button");
            StrikerChooseList.Corners[(int)Corners.TOP_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/TopLeftCorn");
            StrikerChooseList.Corners[(int)Corners.TOP_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/TopRightCorn");
            StrikerChooseList.Corners[(int)Corners.BOTTOM_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/BottomLeftCorn");
            StrikerChooseList.Corners[(int)Corners.BOTTOM_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/BottomRightCorn");

            StrikerChooseList.Edges[(int)Side.LEFT] = Content.Load<Texture2D>("Sprites/MasBox/VLEdge");
            StrikerChooseList.Edges[(int)Side.RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/VREdge");
            StrikerChooseList.Edges[(int)Side.TOP] = Content.Load<Texture2D>("Sprites/MasBox/HTEdge");
            StrikerChooseList.Edges[(int)Side.BOTTOM] = Content.Load<Texture2D>("Sprites/MasBox/HBEdge");

            StrikerChooseList.ChoicesIcons[0] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str1");
            StrikerChooseList.ChoicesExtIndex[0] = 0;
            StrikerChooseList.ChoicesIcons[1] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str2");
            StrikerChooseList.ChoicesExtIndex[1] = 1;
            StrikerChooseList.ChoicesIcons[2] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str3");
            StrikerChooseList.ChoicesExtIndex[2] = 2;
            StrikerChooseList.ChoicesIcons[3] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str4");
            StrikerChooseList.ChoicesExtIndex[3] = 3;
            StrikerChooseList.ChoicesIcons[4] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str5");
            StrikerChooseList.ChoicesExtIndex[4] = 4;
            // Built the same way as the striker lists in Invoke2P1C, so the same flags give the
            // same positions and ChoicesExtIndex values.
            StrikerChooseList.ListLength = 4;
            if (GameOptions.Win10Games)
            {
                StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[5] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str6");
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 5;
            }
			if (GameOptions.PotFromBreak)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[6];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 6;
			}
			if (GameOptions.Play50Games)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[7];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 7;
			}
			if (GameOptions.OnlineWin)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[8];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 8;
			}
			if (GameOptions.Pot2Men)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[9];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 9;
			}
			if (GameOptions.PointsWhiteWash)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[10];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 10;
			}
			// This striker list follows the same flag order, so the trace given for Invoke2P1C
			// applies unchanged.
			StrikerChooseList.Title = "Choose your Striker";


            // Labelled for Player 1, matching ForPlayer 0 below.
            StrikerChooseList.Message = "Player 1 - Choose your\nStriker design.";


            StrikerChooseList.Font = Content.Load<SpriteFont>("Fonts/Text1");

            StrikerChooseList.ScreenPos = new Vector2(128, 128);
            StrikerChooseList.Size = new Vector2(512, 210);

            // Type 0, as in the Invoke2P1C striker boxes.
            StrikerChooseList.ForPlayer = 0;
            StrikerChooseList.Type = 0;
            StrikerChooseList.Class = 1;
            StrikerChooseList.ControllerKnown = true;
            // The only box goes in slot 0.
            Choices[0] = StrikerChooseList;
            // With ChoiceCount 1 and CurrentChoiceIndex 0, this box is both the first and the only
            // active box.
            ChoiceCount = 1;
            CurrentChoiceIndex = 0;

        }

        /// <summary>
        /// Two-player, two-controller flow, using the same three slots and the same starting box as
        /// Invoke2P1C. Here the Player 2 striker box is marked ControllerKnown false, and neither
        /// striker box assigns Type.
        /// </summary>
        protected void Invoke2P2C()//Called when choosing the mode of play
        {
            // As in the other methods, this runs before any slot is written.
            ClearChoices();
			OptionList TableChoiceList = new OptionList();

            TableChoiceList.Background = Content.Load<Texture2D>("Sprites/MasBox/Background");
            TableChoiceList.Button = Content.Load<Texture2D>("Sprites/OptionsBox/Button");
            TableChoiceList.Corners[(int)Corners.TOP_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/TopLeftCorn");
            TableChoiceList.Corners[(int)Corners.TOP_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/TopRightCorn");
            TableChoiceList.Corners[(int)Corners.BOTTOM_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/BottomLeftCorn");
            TableChoiceList.Corners[(int)Corners.BOTTOM_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/BottomRightCorn");

            TableChoiceList.Edges[(int)Side.LEFT] = Content.Load<Texture2D>("Sprites/MasBox/VLEdge");
            TableChoiceList.Edges[(int)Side.RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/VREdge");
            TableChoiceList.Edges[(int)Side.TOP] = Content.Load<Texture2D>("Sprites/MasBox/HTEdge");
            TableChoiceList.Edges[(int)Side.BOTTOM] = Content.Load<Texture2D>("Sprites/MasBox/HBEdge");

            TableChoiceList.ChoicesIcons[0] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table1");
            TableChoiceList.ChoicesIcons[1] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table2");
            TableChoiceList.ChoicesIcons[2] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table3");
            TableChoiceList.ChoicesIcons[3] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table4");
			// Same last-index counting as Invoke2P1C: 3 with no unlocked tables, up to 5 with both
			// flags set.
			int nChoices = 3;
			if (GameOptions.PerfectGame)
			{
				nChoices++;
				TableChoiceList.ChoicesIcons[nChoices] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table5");
			}
            if (GameOptions.Win10Games)
            {
                nChoices++;
                TableChoiceList.ChoicesIcons[nChoices] = Content.Load<Texture2D>("Sprites/IconChoices/Tables/Table6");
            }
			TableChoiceList.ListLength = nChoices;

            TableChoiceList.Title = "Choose Table design";


            TableChoiceList.Message = "Choose your\nTable design.";


            TableChoiceList.Font = Content.Load<SpriteFont>("Fonts/Text1");

            TableChoiceList.ScreenPos = new Vector2(128, 128);
            TableChoiceList.Size = new Vector2(512, 210);

            TableChoiceList.ForPlayer = 0;
            // The table box is marked ControllerKnown true in both two-player methods.
            TableChoiceList.ControllerKnown = true;
            TableChoiceList.Type = 2;
            TableChoiceList.Class = 1;
            // Slot 0 again holds the table box.
            Choices[0] = TableChoiceList;


            // Player 2's striker box, stored in slot 1.
            OptionList StrikerChooseList = new OptionList();

            StrikerChooseList.Background = Content.Load<Texture2D>("Sprites/MasBox/Background");
            StrikerChooseList.Button = Content.Load<Texture2D>("Sprites/OptionsBox/Button");
            StrikerChooseList.Corners[(int)Corners.TOP_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/TopLeftCorn");
            StrikerChooseList.Corners[(int)Corners.TOP_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/TopRightCorn");
            StrikerChooseList.Corners[(int)Corners.BOTTOM_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/BottomLeftCorn");
            StrikerChooseList.Corners[(int)Corners.BOTTOM_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/BottomRightCorn");

            StrikerChooseList.Edges[(int)Side.LEFT] = Content.Load<Texture2D>("Sprites/MasBox/VLEdge");
            StrikerChooseList.Edges[(int)Side.RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/VREdge");
            StrikerChooseList.Edges[(int)Side.TOP] = Content.Load<Texture2D>("Sprites/MasBox/HTEdge");
            StrikerChooseList.Edges[(int)Side.BOTTOM] = Content.Load<Texture2D>("Sprites/MasBox/HBEdge");

            StrikerChooseList.ChoicesIcons[0] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str1");
            StrikerChooseList.ChoicesExtIndex[0] = 0;
            StrikerChooseList.ChoicesIcons[1] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str2");
            StrikerChooseList.ChoicesExtIndex[1] = 1;
            StrikerChooseList.ChoicesIcons[2] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str3");
            StrikerChooseList.ChoicesExtIndex[2] = 2;
            StrikerChooseList.ChoicesIcons[3] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str4");
            StrikerChooseList.ChoicesExtIndex[3] = 3;
            StrikerChooseList.ChoicesIcons[4] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str5");
            StrikerChooseList.ChoicesExtIndex[4] = 4;
            // Same last-index start and flag order as the other striker lists, so positions and
            // ChoicesExtIndex values match theirs for the same flags.
            StrikerChooseList.ListLength = 4;
            if (GameOptions.Win10Games)
            {
                StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[5] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str6");
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 5;
            }            
			if (GameOptions.PotFromBreak)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[6];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 6;
			}
			if (GameOptions.Play50Games)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[7];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 7;
			}
			if (GameOptions.OnlineWin)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[8];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 8;
			}
			if (GameOptions.Pot2Men)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[9];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 9;
			}
			if (GameOptions.PointsWhiteWash)
			{
				StrikerChooseList.ListLength++;
                StrikerChooseList.ChoicesIcons[StrikerChooseList.ListLength] = StrikerIcons[10];
                StrikerChooseList.ChoicesExtIndex[StrikerChooseList.ListLength] = 10;
			}
			StrikerChooseList.Title = "Choose your Striker";


            // Labelled for Player 2, matching ForPlayer 1 below.
            StrikerChooseList.Message = "Player 2 - Choose your\nStriker design.";


            StrikerChooseList.Font = Content.Load<SpriteFont>("Fonts/Text1");

            StrikerChooseList.ScreenPos = new Vector2(128, 128);
            StrikerChooseList.Size = new Vector2(512, 210);

            // ForPlayer 1 with Class 1, as in Invoke2P1C. Type is not assigned on either striker
            // box in this method, so it keeps whatever value a new OptionList starts with instead
            // of the 0 set in the other methods.
            StrikerChooseList.ForPlayer = 1;
            StrikerChooseList.Class = 1;
            // This is the only box in the file with ControllerKnown set to false; every other box
            // sets it true.
            StrikerChooseList.ControllerKnown = false;
            // Slot 1 is Player 2's striker box.
            Choices[1] = StrikerChooseList;


            // Player 1's striker box, built like the one above but stored in slot 2 with ForPlayer
            // 0 and ControllerKnown true.
            OptionList StrikerChooseList2 = new OptionList();

            StrikerChooseList2.Background = Content.Load<Texture2D>("Sprites/MasBox/Background");
            StrikerChooseList2.Button = Content.Load<Texture2D>("Sprites/OptionsBox/Button");
            StrikerChooseList2.Corners[(int)Corners.TOP_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/TopLeftCorn");
            StrikerChooseList2.Corners[(int)Corners.TOP_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/TopRightCorn");
            StrikerChooseList2.Corners[(int)Corners.BOTTOM_LEFT] = Content.Load<Texture2D>("Sprites/MasBox/BottomLeftCorn");
            StrikerChooseList2.Corners[(int)Corners.BOTTOM_RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/BottomRightCorn");

            StrikerChooseList2.Edges[(int)Side.LEFT] = Content.Load<Texture2D>("Sprites/MasBox/VLEdge");
            StrikerChooseList2.Edges[(int)Side.RIGHT] = Content.Load<Texture2D>("Sprites/MasBox/VREdge");
            StrikerChooseList2.Edges[(int)Side.TOP] = Content.Load<Texture2D>("Sprites/MasBox/HTEdge");
            StrikerChooseList2.Edges[(int)Side.BOTTOM] = Content.Load<Texture2D>("Sprites/MasBox/HBEdge");

            StrikerChooseList2.ChoicesIcons[0] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str1");
            StrikerChooseList2.ChoicesExtIndex[0] = 0;
            StrikerChooseList2.ChoicesIcons[1] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str2");
            StrikerChooseList2.ChoicesExtIndex[1] = 1;
            StrikerChooseList2.ChoicesIcons[2] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str3");
            StrikerChooseList2.ChoicesExtIndex[2] = 2;
            StrikerChooseList2.ChoicesIcons[3] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str4");
            StrikerChooseList2.ChoicesExtIndex[3] = 3;
            StrikerChooseList2.ChoicesIcons[4] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str5");
            StrikerChooseList2.ChoicesExtIndex[4] = 4;
            // The same last index of 4 and the same flag order again, so both players see
            // identical lists.
            StrikerChooseList2.ListLength = 4;
            if (GameOptions.Win10Games)
            {
                StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[5] = Content.Load<Texture2D>("Sprites/IconChoices/Striker/Str6");
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 5;
            }            
			if (GameOptions.PotFromBreak)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[6];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 6;
			}
			if (GameOptions.Play50Games)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[7];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 7;
			}
			if (GameOptions.OnlineWin)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[8];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 8;
			}
			if (GameOptions.Pot2Men)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[9];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 9;
			}
			if (GameOptions.PointsWhiteWash)
			{
				StrikerChooseList2.ListLength++;
                StrikerChooseList2.ChoicesIcons[StrikerChooseList2.ListLength] = StrikerIcons[10];
                StrikerChooseList2.ChoicesExtIndex[StrikerChooseList2.ListLength] = 10;
			}
			StrikerChooseList2.Title = "Choose your Striker";


            // Labelled for Player 1 to match ForPlayer 0.
            StrikerChooseList2.Message = "Player 1 - Choose your\nStriker design.";


            StrikerChooseList2.Font = Content.Load<SpriteFont>("Fonts/Text1");

            StrikerChooseList2.ScreenPos = new Vector2(128, 128);
            StrikerChooseList2.Size = new Vector2(512, 210);

            StrikerChooseList2.ForPlayer = 0;
            StrikerChooseList2.Class = 1;
            // Unlike Player 2's box in this method, this one stays ControllerKnown true.
            StrikerChooseList2.ControllerKnown = true;
            // Slot 2 is Player 1's striker box.
            Choices[2] = StrikerChooseList2;


			// Three boxes are queued, and the active one starts at slot 2 with Player 1's striker
			// box, the same as in Invoke2P1C.
			ChoiceCount = 3;
			CurrentChoiceIndex = 2;
        }
	}
}
