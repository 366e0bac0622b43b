using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    /// <summary>
    /// Corners and Edges hold four textures each, one per corner or side of the frame.
    /// </summary>
    public class MsgBox
    {
        // All about on-screen message boxes
        public  String Title;
        public  String Message;
        public  Texture2D Icon;
        public  Vector2 ScreenPos;
        public  Vector2 Size;
        public  Texture2D[] Corners = new Texture2D[4];
        public  Texture2D[] Edges = new Texture2D[4];
        public  Texture2D Background;
        public  Texture2D Button;
        public  SpriteBatch Sprites;
        public  SpriteFont Font;
        public  int Type;
        public  TimeSpan Age;                       // Used to detect how long menu has been displayed for (do not use game time)
        public  DateTime Born;                      // How long since game started not including paused time i.e.
        public  int DisplayPhase;                   // What phase in displaying
        public  Color FadeColour;
        /// <summary>
        /// Starts false, so a new box stays up until this is set.
        /// </summary>
        public Boolean Close = false;
    }
}
