using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Carrum
{
    /// <summary>
    /// There is no Initialise, so every field must be set before Update. An unset Born stays at
    /// DateTime.MinValue.
    /// </summary>
    public class RomanCandle
    {
        public Texture2D            Sprite;
        public Vector3              Origin;
        public Vector3              WorldPosition;
        public Vector2              ScreenPosition;
        public Vector3              Acceleration;
        public float                RotationRate;
        public float                Rotation;
        public float                ZoomRate;
        public float                Zoom;
        public float                FadeRate;
        public float                Fade;
        public Color                Colour;
        public Vector3              CurrentColour;
        public DateTime             Born;
        public TimeSpan             Age;
        public Vector3              Velocity;

        public void Update(GameTime gameTime)
        {
            this.Age =                  DateTime.Now - this.Born;
            float AgeMS =               this.Age.Milliseconds + (this.Age.Seconds * 1000);
            // The bounce zone is X in (-50, 50) and Y in (0, 50). Moving into it, vertical
            // velocity is reversed and cut to 88%, so 10 becomes -8.8.
            if (    (this.WorldPosition.X >  -50) 
                && (this.WorldPosition.X <   50) 
                && (this.WorldPosition.Y > - 50) 
                && (this.WorldPosition.Y <   50)
                && (this.WorldPosition.Y >    0)
                && (this.Velocity.Y >         0))
            {
                this.Velocity.Y *=      0.88f;
                this.Velocity.Y =       -(this.Velocity.Y);
            }
            // Acceleration is scaled by frame time, but position adds Velocity directly, so
            // Velocity is in units per frame.
            this.Velocity +=            this.Acceleration * (float)gameTime.ElapsedGameTime.TotalSeconds;
            this.Zoom +=                this.ZoomRate / 10 * AgeMS;
            // At 0 ms of age, or with a RotationRate of 0, the divisor is zero, so the step is
            // skipped rather than making Rotation infinite.
            if (this.RotationRate * AgeMS != 0)
            this.Rotation +=            ((float)(Math.PI * 2) / (this.RotationRate * AgeMS));
            this.Fade +=                this.FadeRate * AgeMS;
            this.CurrentColour =        this.Colour.ToVector3() / Fade;
            this.WorldPosition +=       this.Velocity;
        }
    }
}
