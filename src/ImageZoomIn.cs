/*
 * Plays a timed zoom-and-fade on one sprite: Activate resets zoom to 0 and fade to 1, then each
 * Update while active grows zoom and shrinks fade with elapsed time until fade runs out.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    public class ImageZoomIn
    {
        public Texture2D Sprite;        // Reference to image to load into memory
        public float CurrentZoom;
        public float CurrentFade;
        public Boolean Active;
        
        public void Activate()
        {
            CurrentZoom = 0;
            CurrentFade = 1f;
            Active = true;
        }

        public void Update(GameTime gametime)
        {
            if(Active)
            {
                float ElapsedSeconds = (float)gametime.ElapsedGameTime.TotalSeconds;
                // Fade falls by a third per second, so from 1 it ends after about 3 seconds, when
                // zoom has reached about 3.
                CurrentFade = CurrentFade - (ElapsedSeconds / 3);
                CurrentZoom = CurrentZoom + ElapsedSeconds;
                if (CurrentFade <= 0) { Active = false; }
            }
        }
    }
}
