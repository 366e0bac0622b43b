/*
 * A 3D particle. Initialise records the sprite, start point, rates, colour and birth time, and
 * each Update recomputes its age from the wall clock and derives zoom, spin, fade, colour and
 * position from that age. Position follows a straight line from Origin along Motion per second,
 * while Zoom, Rotation and Fade accumulate on every call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Carrum
{
    public class Firework
    {
        public Texture2D            Sprite;
        public Vector3              Origin;
        public Vector3              WorldPosition;
        public Vector2              ScreenPosition;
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
        public Vector3              StartMotion;
        public Vector3              Motion;
        public int                  FromMan;

        public void Initialise(Texture2D sprite, Vector3 position, float rotation, float zoom, float fade, Color colour, Vector3 motion, int fromman)
        {
            this.Sprite =           sprite;
            this.Origin =           position;
            this.StartMotion =      motion;
            this.WorldPosition =    position;
            this.RotationRate =     rotation;
            this.Motion =           motion;
            this.ZoomRate =         zoom;
            this.FadeRate =         fade;
            this.Colour =           colour;
            this.Born =             DateTime.Now;
            this.FromMan =          fromman;
        }
        public void Update(GameTime gameTime)
        {
            this.Age =                  DateTime.Now - this.Born;
            // Uses only the Seconds and Milliseconds parts of the TimeSpan, so the count restarts
            // after each whole minute: 61.2 s gives 1200.
            float AgeMS =               this.Age.Milliseconds + (this.Age.Seconds * 1000);
            // Each call adds ZoomRate/10 times the age, so growth speeds up as the particle ages
            // and as the frame rate rises.
            this.Zoom +=                this.ZoomRate / 10 * AgeMS;
            // At 0 ms of age, or with a RotationRate of 0, the divisor is zero, so the step is
            // skipped rather than making Rotation infinite.
            if (this.RotationRate * AgeMS != 0)
            this.Rotation +=            ((float)(Math.PI * 2) / (this.RotationRate * AgeMS));
            this.Fade +=                this.FadeRate * AgeMS;
            // The base colour is divided by Fade, so a Fade of 2 halves every channel.
            this.CurrentColour =        this.Colour.ToVector3() / Fade;
            // The offset counts seconds with their fraction: 2.7 s gives 2.7.
            this.WorldPosition =        this.Origin + (this.Motion * (Age.Milliseconds / 1000f + Age.Seconds));
        }
    }
}
