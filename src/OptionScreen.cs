using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    public class OptionScreen
    {
        // The complete option screen
        public String Title;                                // e.g. 'Game Options'
        /// <summary>
        /// List order follows the order of AddRow calls, and CurrentRow indexes this list.
        /// </summary>
        public List<OptionRow> Rows = new List<OptionRow>();
        public int CurrentRow;                              // Current row position
        /// <summary>
        /// Indexes the options of Rows[CurrentRow], so it must be brought back into range when
        /// moving to a row with fewer options.
        /// </summary>
        public int CurrentChoice;                           // Current choice position on the currently highlighted row
        public float MoveRow;                               // How much to displce the rows by
        public float MoveOption;                            // How much to displace each option on current row by
        public Texture2D[] Corners = new Texture2D[4];
        public Texture2D[] Edges = new Texture2D[4];
        public Texture2D Background;
        public Texture2D ButtonStrip;
        public Rectangle Box;
        public int RowSpacing;
        public void AddRow(OptionRow NewRow)
        {
            // Stores the reference, so later edits to that OptionRow show on this screen. List.Add
            // also accepts null.
            Rows.Add(NewRow);
        }
        public Color ActiveRow;
        public Color InactiveRow;
        public Color ActiveOption;
        public Color InactiveOption;
        public Texture2D RowBackdrop;
        public int DisplayType;


    }
}
