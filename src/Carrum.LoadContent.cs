/*
 * Loads the textures, fonts and models the game draws into fields of this game class, builds four
 * pieces that move on the title screen, and fills the tutorial slide arrays with images, screen
 * positions and follow-on steps. Every position is worked out from the viewport's title-safe area,
 * so the graphics device must exist when this runs; XNA ensures this by calling LoadContent after
 * Initialize. UnloadContent empties the CarrumMen list. TallyScore reads that same list together
 * with two Player records to produce a score. ClearChoices resets the option slots and their index
 * and count.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;
#endregion

namespace Carrum
{
    public partial class Carrum : Microsoft.Xna.Framework.Game
    {
        protected override void LoadContent()
        {
            // The SpriteBatch is bound to the current graphics device, so it is created here
            // rather than in the constructor, where the device may not exist yet.
            spriteBatch = new SpriteBatch(this.GraphicsDevice);
            // Two separate zoom helpers are created, but only FoulZoomer gets its sprite in this
            // method.
            FoulZoomer = new ImageZoomIn();
            PotZoomer = new ImageZoomIn();
            FoulZoomer.Sprite = Content.Load<Texture2D>(@"Sprites\FoulSplash");
            NagButton = Content.Load<Texture2D>(@"Sprites\Back");
            Filter = Content.Load<Texture2D>(@"Sprites\Filter");
            ScoreBoard = Content.Load<Texture2D>(@"Sprites\Scoreboard");
            MusicIcon = Content.Load<Texture2D>(@"Sprites\Music_Icon");
            AIPlayer = Content.Load<Texture2D>(@"Sprites\AIPlayer");
            Text1 = Content.Load<SpriteFont>(@"Fonts\Text1");
            Text2 = Content.Load<SpriteFont>(@"Fonts\SpriteFont1");
            AimAid = Content.Load<Model>(@"Models\AimGuide");
            PowerBar = Content.Load<Texture2D>(@"Sprites\PowerBar");
            PBarEmpty = Content.Load<Texture2D>(@"Sprites\power_bar_black");
            PBarFull = Content.Load<Texture2D>(@"Sprites\power_bar_fullpower");
            Mainmenu = Content.Load<Texture2D>(@"Sprites\MainMenu");
            PlaceHolder = Content.Load<Texture2D>(@"Sprites\PlaceHolder");
            // One blank 10x10 texture for every empty hint slot and picture, made once here
            // rather than every frame.
            BlankTexture = new Texture2D(GraphicsDevice, 10, 10);
            BonusBar = Content.Load<Texture2D>(@"Sprites\BonusBar");
            BigWhite = Content.Load<Texture2D>(@"Sprites\BigWhite");
            ManShadow = Content.Load<Model>(@"Models\ManShadow");
            StrikerShadow = Content.Load<Model>(@"Models\StrikerShadow");
            // Strikers must already be an array with at least 11 elements; any smaller array
            // throws IndexOutOfRangeException here, before the rest of the content is loaded.
            Strikers[0] = Content.Load<Model>(@"Models\Striker1");
            Strikers[1] = Content.Load<Model>(@"Models\Striker2");
            Strikers[2] = Content.Load<Model>(@"Models\Striker3");
            Strikers[3] = Content.Load<Model>(@"Models\Striker4");
            Strikers[4] = Content.Load<Model>(@"Models\Striker5");
            Strikers[5] = Content.Load<Model>(@"Models\Striker6");
            Strikers[6] = Content.Load<Model>(@"Models\Striker7");
            Strikers[7] = Content.Load<Model>(@"Models\Striker8");
            Strikers[8] = Content.Load<Model>(@"Models\Striker9");
            Strikers[9] = Content.Load<Model>(@"Models\Striker10");
            Strikers[10] = Content.Load<Model>(@"Models\Striker11");
            // HowToPlayScreens needs at least 10 slots, filled in order from HowToPlay1 at index 0
            // to HowToPlay10 at index 9.
            HowToPlayScreens[0]=Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay1");
            HowToPlayScreens[1] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay2");
            HowToPlayScreens[2] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay3");
            HowToPlayScreens[3] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay4");
            HowToPlayScreens[4] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay5");
            HowToPlayScreens[5] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay6");
            HowToPlayScreens[6] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay7");
            HowToPlayScreens[7] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay8");
            HowToPlayScreens[8] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay9");
            HowToPlayScreens[9] = Content.Load<Texture2D>(@"Sprites\HowToPlaySlides\HowToPlay10");

            // StrikerIcons grows by Add, so the order of these calls sets the indexes. The eleven
            // striker icons land at 0 to 10, matching the Strikers array, and the CPU icon is
            // appended last at index 11.
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str1"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str2"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str3"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str4"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str5"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str6"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str7"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str8"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str9"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str10"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\Str11"));
            StrikerIcons.Add(Content.Load<Texture2D>(@"Sprites\IconChoices\Striker\CPU"));

            // The array order does not follow the asset numbering: index 2 holds Board4 and index
            // 3 holds Board3. Any code that picks a table by index sees this order.
            Tables[0] = Content.Load<Model>(@"Models\Board");
            Tables[1] = Content.Load<Model>(@"Models\Board2");
            Tables[2] = Content.Load<Model>(@"Models\Board4");
            Tables[3] = Content.Load<Model>(@"Models\Board3");
            Tables[4] = Content.Load<Model>(@"Models\Board5");
            Tables[5] = Content.Load<Model>(@"Models\XBox_Bonus_Table");
            TitleScreen = Content.Load<Texture2D>(@"Sprites\MelteRel");
            Queen = Content.Load<Texture2D>(@"Sprites\Queen");
            FlyingStar = Content.Load<Texture2D>(@"Sprites\Flying_Star");
            BadMove = Content.Load<Texture2D>(@"Sprites\BadMove");
            ImpactStars=Content.Load<Texture2D>(@"Sprites\ImpactStars");
            // A single local variable is reused for four pieces. Each piece gets a fresh Man2d
            // before its fields are set, so the list holds four distinct objects and not four
            // references to one.
            Man2d Man = new Man2d();
            // The first piece starts at the centre of the title-safe area and moves at (10, 50).
            Man.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X,graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y);
            Man.Friction = GameOptions.Friction;
            Man.Mass = 3;
            Man.Sprite = BigWhite;
            // The radius is the sprite width minus 5. If BigWhite were 64 pixels wide, the radius
            // would be 59.
            Man.Radius = Man.Sprite.Width-5;
            Man.Velocity = new Vector2(10, 50);
            TitleAnimMen.Add(Man);
            Man = new Man2d();
            Man.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X - 250, graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y-250);
            Man.Friction = GameOptions.Friction;
            Man.Mass = 3;
            Man.Sprite = BigWhite;
            Man.Radius = Man.Sprite.Width - 5;
            Man.Velocity = new Vector2(50, -20);
            TitleAnimMen.Add(Man);
            Man = new Man2d();
            // The third piece is placed 210 left of and 290 below the centre, with zero velocity.
            // It stays still until another piece reaches it.
            Man.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X-210, graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y + 290);
            Man.Friction = GameOptions.Friction;
            Man.Mass = 3;
            Man.Sprite = BigWhite;
            Man.Radius = Man.Sprite.Width - 5;
            Man.Velocity = Vector2.Zero;
            TitleAnimMen.Add(Man);
            Man = new Man2d();
            // The fourth piece starts 800 pixels right of the centre, with a large leftward
            // velocity of -4800 so it enters from the side.
            Man.Position = new Vector2(graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.X + 800, graphics.GraphicsDevice.Viewport.TitleSafeArea.Center.Y);
            Man.Friction = GameOptions.Friction;
            Man.Mass = 3;
            Man.Sprite = BigWhite;
            Man.Radius = Man.Sprite.Width - 5;
            Man.Velocity = new Vector2(-4800,0);
            TitleAnimMen.Add(Man);

            // TutorialSlides' Slide, NextStep and DisplayPosition arrays must each hold at least
            // 21 entries, because indexes 0 to 20 are written below.
            TutorialSlides.Slide[0] = Content.Load<Texture2D>(@"Sprites\Tutorial1");
            // NextStep names a slide index to follow this one. Only slides 0, 10, 11 and 20 get
            // one (1, 11, 12 and 17). The rest get -1, which is not a valid index.
            TutorialSlides.NextStep[0] = 1;
            // A left-aligned slide sits at the safe area's left edge, 110 pixels below its top.
            TutorialSlides.DisplayPosition[0] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[1] = Content.Load<Texture2D>(@"Sprites\Tutorial2");
            TutorialSlides.NextStep[1] = -1;
            TutorialSlides.DisplayPosition[1] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[2] = Content.Load<Texture2D>(@"Sprites\Tutorial3");
            TutorialSlides.NextStep[2] = -1;
            TutorialSlides.DisplayPosition[2] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[3] = Content.Load<Texture2D>(@"Sprites\Tutorial4");
            TutorialSlides.NextStep[3] = -1;
            // This slide's right edge meets the safe area's right edge. For example, with a safe
            // area at X 64 and width 1152 and a 400-pixel-wide slide, X is 64 + 1152 - 400 = 816.
            TutorialSlides.DisplayPosition[3] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - TutorialSlides.Slide[3].Width, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[4] = Content.Load<Texture2D>(@"Sprites\Tutorial5");
            TutorialSlides.NextStep[4] = -1;
            // The horizontal offset here uses the width of Slide[3], not this slide's own width.
            TutorialSlides.DisplayPosition[4] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - TutorialSlides.Slide[3].Width, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[5] = Content.Load<Texture2D>(@"Sprites\Tutorial6");
            TutorialSlides.NextStep[5] = -1;
            TutorialSlides.DisplayPosition[5] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - TutorialSlides.Slide[3].Width, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[6] = Content.Load<Texture2D>(@"Sprites\Tutorial7a");
            TutorialSlides.NextStep[6] = -1;
            TutorialSlides.DisplayPosition[6] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[7] = Content.Load<Texture2D>(@"Sprites\Tutorial8");
            TutorialSlides.NextStep[7] = -1;
            TutorialSlides.DisplayPosition[7] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110); 
            TutorialSlides.Slide[8] = Content.Load<Texture2D>(@"Sprites\Tutorial9");
            TutorialSlides.NextStep[8] = -1;
            TutorialSlides.DisplayPosition[8] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[9] = Content.Load<Texture2D>(@"Sprites\Tutorial10");
            TutorialSlides.NextStep[9] = -1;
            TutorialSlides.DisplayPosition[9] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[10] = Content.Load<Texture2D>(@"Sprites\Tutorial11");
            TutorialSlides.NextStep[10] = 11;
            TutorialSlides.DisplayPosition[10] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[11] = Content.Load<Texture2D>(@"Sprites\Tutorial12");
            TutorialSlides.NextStep[11] = 12;
            TutorialSlides.DisplayPosition[11] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[12] = Content.Load<Texture2D>(@"Sprites\Tutorial13");
            TutorialSlides.NextStep[12] = -1;
            TutorialSlides.DisplayPosition[12] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[13] = Content.Load<Texture2D>(@"Sprites\Tutorial14");
            TutorialSlides.NextStep[13] = -1;
            TutorialSlides.DisplayPosition[13] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[14] = Content.Load<Texture2D>(@"Sprites\Tutorial15");
            TutorialSlides.NextStep[14] = -1;
            TutorialSlides.DisplayPosition[14] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - TutorialSlides.Slide[3].Width, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[15] = Content.Load<Texture2D>(@"Sprites\Tutorial16");
            TutorialSlides.NextStep[15] = -1;
            TutorialSlides.DisplayPosition[15] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X + GraphicsDevice.Viewport.TitleSafeArea.Width - TutorialSlides.Slide[3].Width, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[16] = Content.Load<Texture2D>(@"Sprites\Tutorial17");
            TutorialSlides.NextStep[16] = -1;
            TutorialSlides.DisplayPosition[16] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110); 
            TutorialSlides.Slide[17] = Content.Load<Texture2D>(@"Sprites\Tutorial18");
            TutorialSlides.NextStep[17] = -1;
            TutorialSlides.DisplayPosition[17] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[18] = Content.Load<Texture2D>(@"Sprites\Tutorial19");
            TutorialSlides.NextStep[18] = -1;
            TutorialSlides.DisplayPosition[18] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[19] = Content.Load<Texture2D>(@"Sprites\Tutorial20");
            TutorialSlides.NextStep[19] = -1;
            TutorialSlides.DisplayPosition[19] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            TutorialSlides.Slide[20] = Content.Load<Texture2D>(@"Sprites\Tutorial21");
            // The last slide points back to index 17, so following NextStep from slide 20 returns
            // to a slide earlier in the sequence.
            TutorialSlides.NextStep[20] = 17;
            TutorialSlides.DisplayPosition[20] = new Vector2(GraphicsDevice.Viewport.TitleSafeArea.X, GraphicsDevice.Viewport.TitleSafeArea.Y + 110);
            // The tutorial starts at slide 0 with TransitionMode 0 each time content is loaded.
            TutorialSlides.CurrentSlide = 0;
            TutorialSlides.TransitionMode = 0;
        }


        
        

        protected override void UnloadContent()
        {
            // Only the CarrumMen list is emptied here. TallyScore walks this list, so a tally run
            // after this point counts no pieces.
            CarrumMen.Clear();
        }

        /// <summary>
        /// The score has two parts. The first is one point for each entry in CarrumMen whose Type
        /// equals the loser's ManColour. The second is three points for each of the winner's first
        /// Potted entries in Pots that equals 0, added only while the winner's RunningScore is at
        /// most 23.
        /// </summary>
        protected int TallyScore(Player Winner,Player Loser)
        {
            int score = 0;
            // The count depends on what CarrumMen holds when this is called. An empty list gives 0
            // for this part.
            foreach (CarrumMan man in CarrumMen)
            {
                if (man.Type == Loser.ManColour) { score++; }
            }
            // The loop reads Pots from index 0 up to Potted - 1, so Pots must hold at least Potted
            // entries.
            for (int i = 0; i < Winner.Potted; i++)
            {
                // RunningScore does not change inside the loop, so the test either allows every
                // zero entry or none. For example, with 4 matching men and one zero entry, a
                // RunningScore of 20 returns 7, while 24 returns 4.
                if (Winner.Pots[i] == 0 && Winner.RunningScore <= 23)
                {
                    score = score + 3;
                }
            }
            return score;
        }

        protected void ClearChoices()
        {
            // Each slot gets a new OptionList instead of having its contents cleared, so any
            // reference to an old OptionList held elsewhere keeps its old data.
            for (int i = 0; i < Choices.Length; i++)
            {
                Choices[i] = new OptionList();
            }
            // -1 is outside the valid range of Choices indexes. Together with a count of 0, it
            // marks that no option slot is in use.
            CurrentChoiceIndex = -1;
            ChoiceCount = 0;
        }
    }
}
