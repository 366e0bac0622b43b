/*
 * A screen-space particle. Initialise records the sprite, screen position, rates, colour and birth
 * time, and each Update derives zoom, spin, fade, colour and drift from the wall-clock age. All of
 * these accumulate on every call, so the results depend on how often Update runs as well as on the
 * age.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Carrum
{
    public class Firework2D
    {
        public Texture2D        Sprite;
        public Vector2          ScreenPosition;
        public float            RotationRate;
        public float            Rotation;
        public float            ZoomRate;
        public float            Zoom;
        public float            FadeRate;
        public float            Fade;
        public Color            Colour;
        public Vector3          CurrentColour;
        public DateTime         Born;
        public TimeSpan         Age;
        public Vector2          Motion;

        public void Initialise(Texture2D sprite, Vector2 position, float rotation, float zoom, float fade, Color colour, Vector2 motion)
        {
            this.Sprite =           sprite;
            this.ScreenPosition =   position;
            this.RotationRate =     rotation;
            this.Motion =           motion;
            this.ZoomRate =         zoom;
            this.FadeRate =         fade;
            this.Colour =           colour;
            this.Born =             DateTime.Now;
        }
        public void Update(GameTime gameTime)
        {
            this.Age =                      DateTime.Now - this.Born;
            float AgeMS =                   this.Age.Milliseconds + (this.Age.Seconds * 1000);
            // Zoom grows only while it is under 0.5, but a single step can carry it past that
            // value.
            if (this.Zoom < 0.5)
            {
            this.Zoom +=                    this.ZoomRate / 10 * AgeMS;
            }
            // Each step is 2π/RotationRate multiplied by the age in milliseconds, so spin speeds
            // up as the particle ages.
            this.Rotation +=                (float)((Math.PI * 2) / this.RotationRate) * AgeMS;
            this.Fade +=                    this.FadeRate * AgeMS;
            this.CurrentColour =            this.Colour.ToVector3() / Fade;
            // Position accumulates every call rather than being recomputed from a start point. The
            // scale counts seconds with their fraction, so the drift grows with age.
            this.ScreenPosition +=          this.Motion * (Age.Milliseconds / 1000f + Age.Seconds);
        }
    }
}
