using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace Carrum
{
    /// <summary>
    /// Holds one seat's striker, table geometry, HUD placement, scoring and controller state.
    /// </summary>
    public class Player
    {
        // Player object specific to each carrum player, created on new game
        // Player information stored here to make everything as object oriented  as possible

        public void Initialise(int tableside, Model striker, Vector3 strikerdef, float defcamrot, PlayerIndex ctrl, int playindex,Rectangle safearea,int teamnumber,int netstatus,bool isai)
        {
            // playindex is 1-based. Layouts below exist only for PlayerNumber 0 on any side, 1 on
            // side 1 or 2, 2 on side 2 and 3 on side 3. Any other pairing leaves position, colour,
            // bars, moons and team unchanged.
            IsAIPlayer = isai;
            IsNetGameReady = false;
            NetGameStatus = netstatus;
            Striker = striker;      //3D Striker model for this player
            TableSide=tableside;    //Table side for this players perspective  (1=right, 0,2=left, 3=top)
            // One quarter turn per side: side 1 gives π/2, side 2 gives π, side 3 gives 3π/2, and
            // side 0 leaves the camera unrotated.
            DefaultCamRotation=(float)(tableside * (Math.PI / 2));      //Set default camera based on this
            Controller=ctrl;                        //Which controller this player uses
            PlayerNumber = playindex-1;             //Which player index
            AimPoint = (Vector3.Zero);              //Don't look here
            SignInStatus = -1;
            // Each seat puts the striker 65 units out along its axis and the two moons 55 units
            // either side of it on the same baseline. Left and right are mirrored per side.
            if (PlayerNumber == 0) 
            {
                StrikerDefaultPosition = new Vector3(0, 0, 65);      //Place striker here
                ManColour = 1;                                  //Yellow men
                // Yellow seats anchor both bars at the safe area's top-left, with the power bar 70
                // pixels lower.
                ActiveScoreBarPosition = new Vector2(safearea.X, safearea.Y);        //Place at TL of safe area
                PowerBarPosition = ActiveScoreBarPosition + new Vector2(0, 70);
                LeftMoon =  new Vector3(55, 0, 65);     
                RightMoon = new Vector3(-55, 0, 65);
                TeamStatus = 0;
            }
            // Player 1 faces seat 0 across the table. Players 1 and 3 form team 1, and players 0
            // and 2 form team 0.
            if (PlayerNumber == 1 && TableSide==2) 
            {
                StrikerDefaultPosition = new Vector3(0, 0, -65);      // -65
                ManColour = 2;                                  //White men
                // Subtracting 275 right-aligns the bar inside the safe area: X 64 and width 1152
                // give 941. The power bar then sits 25 across and 70 down from it.
                ActiveScoreBarPosition = new Vector2(safearea.X + safearea.Width - 275, safearea.Y);      //Place at TR of safe area
                PowerBarPosition = ActiveScoreBarPosition + new Vector2(25, 70);
                LeftMoon = new Vector3(-55, 0, -65);    
                RightMoon = new Vector3(55, 0, -65);
                TeamStatus = 1;
            }
            // Same team, colour and bar layout as the side 2 seat, but the striker and moons lie
            // on the +X edge.
            if (PlayerNumber == 1 && TableSide==1)
            {
                StrikerDefaultPosition = new Vector3(65, 0, 0);      //Place striker here
                ManColour = 2;                                  //White men
                ActiveScoreBarPosition = new Vector2(safearea.X + safearea.Width - 275, safearea.Y);        //Place at TR of safe area
                PowerBarPosition = ActiveScoreBarPosition + new Vector2(25, 70);
                LeftMoon =  new Vector3(65, 0, -55);     
                RightMoon = new Vector3(65, 0, 55);
                TeamStatus = 1;
            }
            // Team-mate of player 0: yellow men and top-left bars, seated opposite at -65.
            if (PlayerNumber==2 && TableSide==2)
            {
                StrikerDefaultPosition = new Vector3(0, 0, -65);      //-65 Place striker here
                ManColour = 1;                                  //Yellow men
                ActiveScoreBarPosition = new Vector2(safearea.X, safearea.Y);        //Place at TL of safe area
                PowerBarPosition = ActiveScoreBarPosition + new Vector2(0, 70);
                LeftMoon = new Vector3(-55, 0, -65);    
                RightMoon = new Vector3(55, 0, -65);
                TeamStatus = 0;
            }
            // Team-mate of player 1, on the -X edge facing the side 1 seat.
            if (PlayerNumber == 3 && TableSide==3)
            {
                StrikerDefaultPosition = new Vector3(-65, 0, 0);      //Place striker here
                ManColour = 2;                                  //White men
                ActiveScoreBarPosition = new Vector2(safearea.X + safearea.Width - 275, safearea.Y);      //Place at TR of safe area
                PowerBarPosition = ActiveScoreBarPosition + new Vector2(25, 70);
                LeftMoon = new Vector3(-65, 0, 55);     
                RightMoon = new Vector3(-65, 0, -55);
                TeamStatus = 1;
            }

            // These reset for every seat whatever its side. The inactive bar is a fixed screen
            // point, not derived from the safe area.
            OwingFromFouls=0;
            InactiveScoreBarPosition = new Vector2(120, 80);
            StrikerZone = 0;

        }

        public Model Striker;                   //The model of the players striker
        public Vector3 StrikerDefaultPosition;  //The default resting position of the striker for this player
        public Vector3 LeftMoon, RightMoon;     //Position of left and right moon
        /// <summary>
        /// Indexed by ball number, so only balls 0-9 can be recorded.
        /// </summary>
        public int[] Pots = new int[10];        //Each item is ball number, value 0 not in, 1 potted by this player,2 potted by opposition player
        public int Potted;                      //How many balls this player has potted
        public int ManColour;                   //Whether this player is yellow (1) or white (2) men
        public bool IsAIPlayer;                 //Whether the player is computer controlled
        public bool AIPlayerChoiceMade;         //For the AI - whether or not it has already worked out what its going to do
        public float DefaultCamRotation;        //Y Axis rotation of camera based on players table side
        public PlayerIndex Controller;          //Controller in use by this player
        public int PlayerStrikerIndex;          //Which one of four strikers is being used
        public Vector3 AimPoint;                //The current 3D world location of 'suggested' ball movement
        public float Force;                     //The initial velocity of the striker ball
        public Vector3 InitVelocity;            //The 3D vector representation of the force and direction of velocity
        public Vector3 InitDirection;           //The direction component only of the above vector - for calculating spin
        public Vector2 ActiveScoreBarPosition;  //All 4 players have position
        public Vector2 InactiveScoreBarPosition;//Only 1 player has value but can swap with other pos
        public Vector2 ScoreBarPosition;        //Each player has scorebar position
        public Vector2 PowerBarPosition;        //Above and to right of above
        public int PlayerNumber;                // 0-3 player (Not physical touch controller)
        public int RunningScore;                // Score for this frame
        public int OwingFromFouls;              // How much owing from fouls
        public int StrikerZone;                 // 0 not enabled, 1 = L zone, 2 = R zone
        public DateTime VibrateUntil;           // Vibrate time for pot and dissqualify
        public int TeamStatus;                  // 0 or 1 for either red or blue team(teams always facing each other,otherwise its singles)
        public int TableSide;                   // Which side of the table this player is stood on (1,2,3) = L,R,T
        public int SignInStatus;                // Any xbox LIVE player that is not a guest is signed in
        public GamerProfile Profile;            // If they are signed in, details about them stored here if available
        public string Tag;                      // Name to appear in scoreboard. No control over string size, however GT is max 16 chars so should be fine
        public int NetGameStatus;               // GameMode.NetStatus for a seat played here, 5 for one played on another machine
        public Boolean IsNetGameReady;          // Only relevant to host, whether all net players are ready
        public int PlayerStatus;                // Turn state: Carrum.Inactive, or Carrum.WaitForMen to Carrum.HittingStriker
    }
}
