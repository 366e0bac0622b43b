/*
 * Checks the table physics of single men, the timing of fireworks, and the game's rule methods.
 * The physics and firework tests build objects directly and step them by hand. The rule tests
 * start a game through GameDriver and reach private members by name through Call, Get and Set. A
 * rule test changes men's positions or the Men list, runs one rule method, then checks player
 * counters and flags. Within a test each step builds on the state the previous step left, so the
 * order of steps matters.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Carrum.Tests
{
    public class RuleTests
    {
        /// <summary>
        /// Radius 3.75 and mass 3 are set after Initialise, so the tests use these values and not
        /// whatever Initialise leaves.
        /// </summary>
        static CarrumMan Man(Vector3 position, Vector3 velocity)
        {
            var man = new CarrumMan();
            man.Initialise();
            man.Position = position;
            man.Velocity = velocity;
            man.Radius = 3.75f;
            man.Mass = 3;
            return man;
        }

        [Fact]
        public void MenCollidePocketSlowAndBounceOffTheWalls()
        {
            // A man one unit inside each of the four corners at ±87 counts as pocketed. At (80, 0,
            // 80) it does not.
            foreach (var pocket in new[] { new Vector3(-87, 0, -87), new Vector3(87, 0, -87), new Vector3(-87, 0, 87), new Vector3(87, 0, 87) })
                Assert.True(Man(pocket + new Vector3(1, 0, -1), Vector3.Zero).PocketCheck());
            Assert.False(Man(new Vector3(80, 0, 80), Vector3.Zero).PocketCheck());

            // The centres are 7 apart against a radius sum of 7.5, so the men overlap. With equal
            // masses in a head-on hit the velocities swap: 10 and 0 become 0 and 10. Afterwards
            // they no longer overlap, so the resolution also separates them.
            var moving = Man(new Vector3(0, 0, 0), new Vector3(10, 0, 0));
            var resting = Man(new Vector3(7, 0, 0), Vector3.Zero);
            Assert.True(moving.Colliding(resting));
            moving.ResolveCollision(resting, new List<CarrumMan> { moving, resting }, 0.03f);
            Assert.Equal(0, moving.Velocity.X, 3);
            Assert.Equal(10, resting.Velocity.X, 3);
            Assert.False(moving.Colliding(resting));
            // Off the board's centre line the spin ratio leaves Acos's range.
            var glancing = Man(new Vector3(0, 0, 20), new Vector3(10, 0, 0));
            var struck = Man(new Vector3(7, 0, 20), Vector3.Zero);
            glancing.ResolveCollision(struck, new List<CarrumMan> { glancing, struck }, 0.03f);
            Assert.False(float.IsNaN(glancing.RotationRate) || float.IsNaN(struck.RotationRate));

            // One update at step 0.03 takes a speed of 100 down to 97. A speed of 2 is zeroed
            // outright, so slow men come to rest instead of drifting.
            var rolling = Man(Vector3.Zero, new Vector3(0, 0, 100));
            rolling.Update(0.03f, 1, new List<CarrumMan> { rolling });
            Assert.Equal(97, rolling.Velocity.Z, 3);
            rolling.Velocity = new Vector3(0, 0, 2);
            rolling.Update(0.03f, 1, new List<CarrumMan> { rolling });
            Assert.Equal(Vector3.Zero, rolling.Velocity);

            // At x 93 the man's edge is at 96.75. The update must reverse its X velocity, pull the
            // edge back to 94 or less, and set Collision.
            var atWall = Man(new Vector3(93, 0, 0), new Vector3(50, 0, 0));
            atWall.Update(0.03f, 1, new List<CarrumMan> { atWall });
            Assert.True(atWall.Velocity.X < 0);
            Assert.True(atWall.Position.X + atWall.Radius <= 94);
            Assert.True(atWall.Collision);
        }

        [Fact]
        public void FireworksDriftWithTheirAgeAndSparksBounceOffTheBoard()
        {
            // Born is set half a second back and the GameTime is empty, so the drift along UnitX
            // depends on Born. The position must land between 0.4 and 0.9.
            var halfSecondAgo = System.DateTime.Now - System.TimeSpan.FromMilliseconds(500);
            var firework = new Firework();
            firework.Initialise(null, Vector3.Zero, 0.000004f, 0.0001f, 0.00002f, Color.Red, Vector3.UnitX, -1);
            firework.Born = halfSecondAgo;
            firework.Update(new GameTime());
            Assert.InRange(firework.WorldPosition.X, 0.4f, 0.9f);

            var star = new Firework2D();
            star.Initialise(null, Vector2.Zero, -2f, 0.00004f, 0.00002f, Color.Red, new Vector2(0, 0.1f));
            star.Born = halfSecondAgo;
            star.Update(new GameTime());
            Assert.True(star.ScreenPosition.Y > 0);

            // A spark moving into the board turns back once and keeps going back out.
            var spark = new RomanCandle { WorldPosition = new Vector3(0, 10, 0), Velocity = new Vector3(0, 1, 0), RotationRate = 1f };
            // The second update checks that the velocity turned by the first stays pointing back
            // out.
            spark.Update(new GameTime());
            spark.Update(new GameTime());
            Assert.True(spark.Velocity.Y < 0);
        }

        [Fact]
        public void PocketsScoreOwnMenCreditTheOpponentAndPunishFouls()
        {
            using (var game = new GameDriver())
            {
                // The game starts with player 0 owning Type 1 men and player 1 owning Type 2. Pots
                // records the Type of each man potted, in order.
                game.StartOnePlayer(0);
                game.Men.Find(m => m.Type == 1).Position = GameDriver.InPocket;
                game.Call("HandlePockets");
                Assert.Equal(1, game.Player(0).Potted);
                Assert.Equal(1, game.Player(0).Pots[0]);
                Assert.True(game.Get<bool>("Pocketed"));

                // Potting an opponent's man credits that player. It leaves Pocketed false, because
                // the shooter did not pot their own man.
                game.Men.Find(m => m.Type == 2).Position = GameDriver.InPocket;
                game.Call("HandlePockets");
                Assert.Equal(1, game.Player(1).Potted);
                Assert.Equal(2, game.Player(1).Pots[0]);
                Assert.False(game.Get<bool>("Pocketed"));

                // Pocketing the Type 3 man costs player 0 a man owed. The Type 3 man is removed
                // from the list.
                game.Men.Find(m => m.Type == 3).Position = GameDriver.InPocket;
                game.Call("HandlePockets");
                Assert.Equal(1, game.Player(0).OwingFromFouls);
                Assert.DoesNotContain(game.Men, m => m.Type == 3);

                game.Men.Find(m => m.Type == 0).Position = GameDriver.InPocket;
                game.Call("HandlePockets");
                Assert.DoesNotContain(game.Men, m => m.Type == 0);
                Assert.True(game.Get<bool>("QueenMissed"));

                int onBoard = game.Men.Count(m => m.Type == 1);
                // Between turns the queen is put back and the owed Type 1 man returns to the board
                // from player 0's count, so Potted goes from 1 to 0. The turn then passes to
                // player 1.
                game.Call("HandleInterTurnLogic");
                Assert.Contains(game.Men, m => m.Type == 0);
                Assert.Equal(onBoard + 1, game.Men.Count(m => m.Type == 1));
                Assert.Equal(0, game.Player(0).OwingFromFouls);
                Assert.Equal(0, game.Player(0).Potted);
                Assert.Equal(1, game.Get<int>("CurrentPlayer"));

                // Two men dropping at the front of the list both score in one pass.
                var twos = game.Men.FindAll(m => m.Type == 2).GetRange(0, 2);
                game.Men.RemoveAll(twos.Contains);
                game.Men.InsertRange(0, twos);
                twos.ForEach(m => m.Position = GameDriver.InPocket);
                game.Call("HandlePockets");
                Assert.Equal(3, game.Player(1).Potted);

                // Men covering every spot of the CPU's baseline: its striker placement gives up
                // instead of hanging.
                var cpu = game.Player(1);
                // Nine non-striker men are placed 10 apart, from -40 to +40 along the CPU's
                // baseline axis, which is X or Z depending on TableSide's parity. The call runs on
                // a separate task so a hang fails the test after 20 seconds instead of stalling
                // the run.
                var along = cpu.TableSide % 2 == 0 ? Vector3.UnitX : Vector3.UnitZ;
                var men = game.Men.FindAll(m => m.Type != 3);
                for (int k = -4; k <= 4; k++)
                    men[k + 4].Position = cpu.StrikerDefaultPosition + along * 10 * k;
                Assert.True(System.Threading.Tasks.Task.Run(() => game.Call("ResetPlayer", 1)).Wait(20000));
            }
        }

        [Fact]
        public void QueenWaitsForCoverAndTallyAddsItsBonus()
        {
            using (var game = new GameDriver())
            {
                // The queen potted after an own man sets QueenPocketed but does not raise Potted.
                // The next own man clears the flag, and Pots records 1, 0, 1.
                game.StartOnePlayer(2);
                game.Men.Find(m => m.Type == 1).Position = GameDriver.InPocket;
                game.Call("HandlePockets");
                game.Men.Find(m => m.Type == 0).Position = GameDriver.InPocket;
                game.Call("HandlePockets");
                Assert.True(game.Get<bool>("QueenPocketed"));
                Assert.Equal(1, game.Player(0).Potted);
                game.Men.Find(m => m.Type == 1).Position = GameDriver.InPocket;
                game.Call("HandlePockets");
                Assert.False(game.Get<bool>("QueenPocketed"));
                Assert.Equal(new[] { 1, 0, 1 }, game.Player(0).Pots.Take(3));

                int left = game.Men.Count(m => m.Type == 2);
                // TallyScore is the opponent's men left plus a bonus of 3; with 9 left it returns
                // 12. With RunningScore at 24 the bonus is not added.
                Assert.Equal(left + 3, game.Call("TallyScore", game.Player(0), game.Player(1)));
                game.Player(0).RunningScore = 24;
                Assert.Equal(left, game.Call("TallyScore", game.Player(0), game.Player(1)));
            }
        }

        [Fact]
        public void CpuFindsAClearPotAndSeesBlockers()
        {
            using (var game = new GameDriver())
            {
                game.StartOnePlayer(0);
                game.LayOut(new Vector3(60, 0, 60));
                var target = game.Men.Find(m => m.Type == 1);
                var striker = game.Men.Find(m => m.Type == 3);
                // Setting PlayerStrikerIndex makes Pottable use this striker. The aim point must
                // be nearer the striker than the target is.
                striker.Position = new Vector3(30, 0, 30);
                game.Set("PlayerStrikerIndex", game.Men.IndexOf(striker));
                var aim = (Vector3)game.Call("Pottable", target);
                Assert.NotEqual(Vector3.Zero, aim);
                Assert.True(Vector3.Distance(aim, striker.Position) < Vector3.Distance(target.Position, striker.Position));
                Assert.True((bool)game.Call("NoObstruction", striker, target));

                // (45, 0, 45) lies midway between the striker at (30, 0, 30) and (60, 0, 60), so
                // it blocks the line.
                game.Men.Find(m => m.Type == 2).Position = new Vector3(45, 0, 45);
                Assert.False((bool)game.Call("NoObstruction", striker, target));
            }
        }
    }
}
