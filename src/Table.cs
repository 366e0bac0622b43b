/*
 * Holds the board's placement. Initialize puts it at the origin with Up pointing down and Right
 * and Forward along the standard axes, then copies these into World. Board and Frame hold the two
 * models, which nothing here sets.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Carrum
{
    public class Table
    {
        public Vector3          Position;
        public Vector3          Up;
        public Vector3          Right;
        public Vector3          Direction;
        public Matrix           World;

        public Model            Board, Frame;

        public void Initialize()
        {
            this.Position =         Vector3.Zero;
            this.Up =               Vector3.Down;
            this.Right =            Vector3.Right;
            this.Direction =        Vector3.Forward;
            this.World =            Matrix.Identity;
            this.World.Up =         this.Up;
            this.World.Right =      this.Right;
            this.World.Forward =    this.Direction;
            this.World.Translation= this.Position;
        }
    }
}
