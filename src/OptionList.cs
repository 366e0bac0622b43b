using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    /// <summary>
    /// Choices, ChoicesIcons and ChoicesExtIndex are parallel arrays sharing one index, each with
    /// 15 slots.
    /// </summary>
    public class OptionList
    {
        // On screen list of options 

        public  String Title;
        public  String Message;
        public  Texture2D Icon;
        public  Texture2D[] ChoicesIcons = new Texture2D[15];
        public  String[] Choices = new String[15];
        public  int[] ChoicesExtIndex = new int[15];
        public  Vector2 ScreenPos;
        public  Vector2 Size;
        public  Texture2D[] Corners = new Texture2D[4];
        public  Texture2D[] Edges = new Texture2D[4];
        public  Texture2D Background;
        /// <summary>
        /// Indexes into the choice arrays must stay below 15, so a longer list does not fit.
        /// </summary>
        public  int ListLength;
        public  Texture2D Button;
        public  SpriteBatch Sprites;
        public  SpriteFont Font;
        /// <summary>
        /// Index into Choices and its parallel arrays.
        /// </summary>
        public  int CurrItem;           // Which item currently highlighted
        public  int ForPlayer;          // Handling input from certain player
        public  int Type;               // 1 pause, 2 trophy award, 3 elimination
        public  int Class;              // For pause menu only: 1 full, 2 paused saved, 3 paused just pause
        public  Boolean ControllerKnown;// Display the button icon?
        public  TimeSpan Age;                       // Used to detect how long menu has been displayed for (do not use game time)
        public  DateTime Born;                      // How long since game started not including paused time i.e.
        public  int DisplayPhase;                   // What phase in displaying
        public  Color FadeColour;
        public Boolean Close = false;
    }
}
