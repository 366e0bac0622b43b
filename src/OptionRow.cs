using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    public class OptionRow
    {
        // Each row of options with details
        public String RowTitle;         // e.g. 'Aspect ratio'
        public String RowDescription;
        /// <summary>
        /// OptionSetting must stay within 0..RowOptions.Count-1. OptionDefault is the index
        /// restored on a full reset.
        /// </summary>
        public int OptionSetting;       // Current option highlighted, on highlight move to this app setting
        public int OptionSpacing;       // How to move left/right when the row is moved up/down
        public int OptionDefault;       // Default for reset on all
        public Texture2D Icon;
        public List<string> RowOptions = new List<string>();
    }
}
