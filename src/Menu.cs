using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    public class Menu
    {
        // Holds the MainMenu options in pairs with screen positions - using objects makes frame rendering quicker and organised
        public string Title;
        public string Description;

        public Texture2D ActiveSprite;
        public Texture2D InactiveSprite;
        public Texture2D ScreenTile;
        public Texture2D Icon;

        public Vector2 ActivePosition;
        public Vector2 InactivePosition;


        // Initialize menu with details
        public void Initialize(string title, string description, Texture2D active, Texture2D inactive, Texture2D tile,Vector2 actpos, Vector2 inactpos, Texture2D icon)
        {
            // Only references are copied, so one texture may back several menu entries. Disposing
            // it affects all of them.
            Title = title;      
            Description = description;
            ActiveSprite = active;
            InactiveSprite = inactive;
            ScreenTile =  tile;
            ActivePosition = actpos;
            InactivePosition = inactpos;
            Icon = icon;           
        }
    }
}
