/*
 * A flat piece in screen units. Update turns the velocity back inside fixed bounds, applies
 * friction with a stopping threshold, and moves the piece. Colliding and ResolveCollision follow
 * the same step-back and velocity-exchange scheme as the 3D piece, using the frame time from
 * GameTime.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Carrum
{
    public class Man2d
    {
        public Vector2          Position;
        public Vector2          Velocity;
        public float            Mass;
        public float            Friction;
        public float            Radius;

        public Texture2D        Sprite;

        public bool Colliding(Man2d ball)
        {
            Vector2 DifVector =             this.Position - ball.Position;
            // Only this piece's radius counts: two pieces of radius 10 register a hit below 10
            // apart, not 20.
            float RadiusSum =               this.Radius;
            if (DifVector.Length() < RadiusSum)
            {
                return true;
            }
            return false;
        }
        public void ResolveCollision(Man2d ball, GameTime gameTime)
        {
            float deltaT =                  (float)gameTime.ElapsedGameTime.TotalSeconds;
            Vector2 PA =                    this.Position - this.Velocity;
            Vector2 PB =                    ball.Position - ball.Velocity;
            Vector2 A1 =                    this.Position + this.Velocity;
            Vector2 B1 =                    ball.Position + ball.Velocity;
            Vector2 E =                     PA - PB;
            // E is the centre difference one velocity step back, and S is twice the relative
            // velocity; together they set the step-back scale Liscence.
            Vector2 S =                     (A1 - PA) - (B1 - PB);
            float Prod =                    E.Length() * S.Length();
            float ProdSq =                  Prod * Prod;
            float ESq =                     E.LengthSquared();
            float SSq =                     S.LengthSquared();
            float Rsq =                     (this.Radius + ball.Radius) * (this.Radius + ball.Radius);
            float Liscence =                ((Prod) - (float)(Math.Sqrt(ProdSq - (SSq * (ESq - Rsq))))) / SSq;

            // Steps each piece back along its own velocity until they no longer overlap; a piece
            // slower than 0.001 is not moved.
            while (this.Velocity.Length() > 0.001f && this.Colliding(ball))
            {
                this.Position -=            this.Velocity * (Liscence * deltaT);
            }

            while (ball.Velocity.Length() > 0.001f && ball.Colliding(this))
            {
                ball.Position -=            ball.Velocity * (Liscence * deltaT);
            }

            Vector2 VelocityDifference =    ball.Velocity - this.Velocity;
            Vector2 Normal =                Vector2.Normalize(ball.Position - this.Position);
            // Worked case: this at (3,0), ball at rest, normal (1,0). The difference is (-3,0) and
            // Dot is -3, so ball ends at (3,0) and this at (0,0).
            float Dot=                      Vector2.Dot(VelocityDifference, Normal);
            Normal.X                *=      Dot;
            Normal.Y                *=      Dot;
            ball.Velocity -=                Normal;
            this.Velocity +=                Normal;
        }
        public void Update(GameTime gameTime)
        {
            float Elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Bounds are -500..2000 on X and -500..1800 on Y. Only velocity is turned back inwards
            // and the position is left where it is.
            if (this.Position.X < (-500))
            {
                // Math.Abs makes the velocity point inward whether or not it already did, so a
                // piece still outside is not sent back out on the next frame.
                this.Velocity.X = Math.Abs(this.Velocity.X);
            }
            if (this.Position.X > 2000)
            {
                this.Velocity.X = -Math.Abs(this.Velocity.X);
            }
            if (this.Position.Y < (-500))
            {
                this.Velocity.Y =           Math.Abs(this.Velocity.Y);
            }
            if (this.Position.Y > 1800)
            {
                this.Velocity.Y = -Math.Abs(this.Velocity.Y);
            }
            this.Velocity -= this.Velocity * this.Friction * Elapsed;
            // Speed below Mass*Friction² stops the piece: with Mass 2 and Friction 0.5, that is
            // any speed under 0.5.
            if (this.Velocity.Length() < this.Mass * (this.Friction * this.Friction))
            {
                this.Velocity = Vector2.Zero;
            }
            this.Position += this.Velocity * Elapsed;
        }
    }
}
