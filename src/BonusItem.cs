using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    /// <summary>
    /// DisplayStarted is a DateTime, so a message's age comes from clock time rather than GameTime.
    /// </summary>
    public class BonusItem
    {
        public string BonusMessage;                                             // What to display
        public DateTime DisplayStarted;                                         // When the message started displaying
        public Color DisplayColour;                                             // Colour of message to display
    }
}
