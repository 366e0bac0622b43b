using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    /// <summary>
    /// Slide, NextStep and DisplayPosition are parallel 21-entry arrays indexed by slide number.
    /// CurrentSlide and every NextStep value other than -1 must stay within 0..20.
    /// </summary>
    public class TutSlides
    {
        public Texture2D[] Slide = new Texture2D[21];                           // 20 tutorial slides to rule them all
        public int[] NextStep = new int[21];                                    // Where to go to on the next forward transition (if -1 then at last step)
        public float Fade;                                                      // How much darker than normal the slides are
        public int TransitionMode;                                              // 0=Black screen,1=Fade in,2=Hold,3=Fade Out, 4=Black - No slide
        public int CurrentSlide;                                                // Which slide is up next to be taken care of
        public Boolean ShowCurrentSlide;                                        // Whether the current slide is to be shown

        /// <summary>
        /// Only modes 1 and 3 advance here. Modes 0, 2 and 4 hold until TransitionMode is set from
        /// outside.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // Transition between tutorial slides - set properties on Fade and TransitionMode
            switch (TransitionMode)   // 100% = 16 frames at 60hz hold time 2 seconds
            {
                case 1:         // fade from black to bright
                    // At 0.07 per call a fade takes 15 updates, since 14 steps reach only 0.98.
                    // That is a quarter second at 60 Hz. The step ignores elapsed time, so a lower
                    // frame rate stretches the fade.
                    Fade = Fade + 0.07f;
                    if (Fade >= 1)
                    {
                        TransitionMode = 2;
                        Fade = 1;
                    }
                    break;

                case 3:         // fade from bright to black
                    Fade = Fade - 0.07f;
                    if (Fade <= 0)
                    {
                        TransitionMode = 4;
                        Fade = 0;
                        // On the last slide (NextStep -1) the mode stays 4 with the screen black.
                        // Otherwise the next slide starts fading in on this same update.
                        if (NextStep[CurrentSlide] > -1)    // Not the last slide in sequence, move on to the next one
                        {
                            CurrentSlide = NextStep[CurrentSlide];
                            TransitionMode = 1;
                        }
                    }
                    break;
            }
        }

        public Vector2[] DisplayPosition = new Vector2[21];  // Default is 0,0 however position at which tutorial text will be located can be changed per slide
    }
}
