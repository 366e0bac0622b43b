/*
 * Simulates one game piece moving on a flat board in the XZ plane. Initialise resets its state,
 * then Update runs each frame to decay spin, slow the piece by friction, bounce it off walls at
 * ±94, move it and rebuild its World matrix. While the piece moves, Update tests it against every
 * other piece in the list with Colliding and hands any overlap to ResolveCollision.
 * ResolveCollision pushes the pair apart along their velocities and trades the part of their
 * velocities that lies along the line between centres. PocketCheck reports whether the centre lies
 * within Radius of one of four corner points.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Carrum
{
    public class CarrumMan
    {
        public Vector3          Position;
        public Vector3          Velocity;
        /// <summary>
        /// Holds the velocity from before the latest friction step in Update, and is written only
        /// while the piece moves.
        /// </summary>
        public Vector3          OldVelocity;
        public Vector3          Direction;
        /// <summary>
        /// RotationRate is radians per second about Y, and Rotation accumulates the angle turned.
        /// </summary>
        public float            RotationRate;
        public float            Rotation;
        public float            Mass;
        public float            Radius;
        public float            Friction;
        public int              Type;

        public Model            Model;
        public Vector3          Up;
        public Vector3          Right;
        public Matrix           World;

        public Vector3          VDistanceFromCamera;
        public float            DistanceFromCamera;

        /// <summary>
        /// Set by wall bounces in Update and by ResolveCollision; CollisionPosition is then the
        /// contact point on this piece's rim.
        /// </summary>
        public bool             Collision;
        public Vector3          CollisionPosition;
        /// <summary>
        /// Update clears the first count slots of this 21-slot array, so count must not exceed 21.
        /// </summary>
        public bool[]           HitDone= new bool[21];

        public void Initialise()
        {
            this.Position =                     Vector3.Zero;
            this.Velocity =                     Vector3.Zero;
            this.Direction =                    Vector3.Forward;
            this.Mass =                         1;
            this.Radius =                       1;
            this.Friction =                     1;
            this.Type =                         0;
            this.Up =                           Vector3.Up;
            this.Rotation=                      0;
            this.RotationRate =                 0;
            this.Right =                        Vector3.Right;
            this.World =                        Matrix.Identity;
            Matrix Temp =                       Matrix.Identity;
            // With Rotation at zero this is the identity, so Direction and Up keep Forward and Up;
            // a nonzero Rotation above would pre-turn both.
            Temp =                              Matrix.CreateRotationY(this.Rotation);
            this.Direction =                    Vector3.TransformNormal(this.Direction, Temp);
            this.Up =                           Vector3.TransformNormal(this.Up, Temp);
            // Clears 18 of the 21 flags.
            for (int i = 0; i < 18; i++)
            {
                this.HitDone[i] =               false;
            }
        }
        public bool Colliding(CarrumMan ball)
        {
            Vector3 DifVector =     this.Position - ball.Position;
            float RadiusSum =       this.Radius + ball.Radius;
            // Strict less-than: pieces exactly touching, with distance equal to the radius sum, do
            // not count as colliding.
            if (DifVector.Length() < RadiusSum)
            {
                return true;
            }
            return false;
        }
        public void ResolveCollision(CarrumMan ball, List<CarrumMan> Men, float deltaT)
        {
            this.Collision=                 true;
            // E is the centre difference one velocity step back; S works out to twice the relative
            // velocity, 2*(this.Velocity - ball.Velocity).
            Vector3 E =                     (this.Position - this.Velocity) - (ball.Position - ball.Velocity);
            Vector3 S = (this.Position + this.Velocity) - (this.Position - this.Velocity) - ((ball.Position + ball.Velocity) - (ball.Position - ball.Velocity));
            float Prod =                    E.Length() * S.Length();
            float ProdSq =                  Prod * Prod;
            float ESq =                     E.LengthSquared();
            float SSq =                     S.LengthSquared();
            float Rsq =                     (this.Radius + ball.Radius) * (this.Radius + ball.Radius);
            // Liscence is the smaller root of a quadratic built from E, S and the squared radius
            // sum, and scales each step-back below.
            float Liscence =                ((Prod) - (float)(Math.Sqrt(ProdSq - (SSq * (ESq - Rsq))))) / SSq;

            // Each loop steps a piece back along its own velocity until the pair no longer
            // overlaps; a piece slower than 0.001 is not moved.
            while (this.Velocity.Length() > 0.001f && this.Colliding(ball))
            {
                this.Position -=            this.Velocity * (Liscence * deltaT);
            }

            while (ball.Velocity.Length() > 0.001f && ball.Colliding(this))
            {
                ball.Position -=            ball.Velocity * (Liscence * deltaT);
            }

            Vector3 VelocityDifference =    ball.Velocity - this.Velocity;
            // Normal points from this piece towards ball; CollisionPosition is the point on this
            // piece's rim facing ball.
            Vector3 Normal =                Vector3.Normalize(ball.Position - this.Position);
                    this.CollisionPosition= this.Position + (Normal * this.Radius);
            // Worked case: this at (2,0,0), ball at rest, normal (1,0,0). The difference is
            // (-2,0,0), Dot is -2 and the scaled normal is (-2,0,0), so ball ends at (2,0,0) and
            // this at (0,0,0), an exchange as between equal masses.
            float Dot=                      Vector3.Dot(VelocityDifference, Normal);
            Normal.X                *=      Dot;
            Normal.Z                *=      Dot;
            ball.Velocity -=                Normal;

            this.Velocity +=                Normal;
            Vector3 PosCross =              Vector3.Cross(this.Position, this.CollisionPosition);
            // The cross-product magnitude is divided by the difference between the centre's and
            // the contact point's distances from the origin.
            float RotRate =                 PosCross.Length() / (this.Position.Length() - this.CollisionPosition.Length());
            // The two pieces gain equal and opposite spin. The ratio is held to Acos's range of
            // -1 to 1, so a spin is never NaN.
            this.RotationRate +=            (float)Math.Acos(MathHelper.Clamp(RotRate, -1f, 1f));
            ball.RotationRate -=            (float)Math.Acos(MathHelper.Clamp(RotRate, -1f, 1f));
        }
        public bool PocketCheck()
        {
            // Each vector runs from a corner point at (±87, 0, ±87) to the centre; the piece
            // counts as pocketed when the centre is within Radius of any corner.
            Vector3 TopLeft =               this.Position - new Vector3(-87, 0, -87);
            Vector3 TopRight =              this.Position - new Vector3(87, 0, -87);
            Vector3 BottomLeft =            this.Position - new Vector3(-87, 0, 87);
            Vector3 BottomRight =           this.Position - new Vector3(87, 0, 87);
            if (TopLeft.Length() < this.Radius)
            {
                return true;
            }
            if (TopRight.Length() < this.Radius)
            {
                return true;
            }
            if (BottomLeft.Length() < this.Radius)
            {
                return true;
            }
            if (BottomRight.Length() < this.Radius)
            {
                return true;
            }
            return false;
        }
        public void Update(float Elapsed, int count, List<CarrumMan> Men)
        {
            for (int i = 0; i < count; i++)
                this.HitDone[i] =       false;
            // Spin loses the fraction Elapsed each frame, so with Elapsed 0.1 a rate of 2 becomes
            // 1.8. Below 0.0001 it snaps to zero and the rotation block stops running.
            this.RotationRate -=        this.RotationRate * Elapsed;
            if (Math.Abs(this.RotationRate) < 0.0001)
            {
                this.RotationRate =     0;
            }
            if (Math.Abs(this.RotationRate) > 0)
            {
                this.Rotation +=        this.RotationRate * Elapsed;
                Matrix Temp =           Matrix.Identity;
                // Direction and Up turn by the same RotationRate * Elapsed as Rotation.
                Temp=                   Matrix.CreateRotationY(this.RotationRate * Elapsed);
                this.Direction =        Vector3.TransformNormal(this.Direction, Temp);
                this.Up =               Vector3.TransformNormal(this.Up, Temp);
            }
            if (this.Velocity.Length() > 0)
            {
                this.OldVelocity =      this.Velocity;
                // Friction removes Friction*Elapsed of the speed. Once speed falls below
                // Mass*Friction², which is 1 for Mass 1 and Friction 1, the piece stops dead.
                this.Velocity -=        this.Velocity * this.Friction * Elapsed;
                if (this.Velocity.Length() < this.Mass * (this.Friction * this.Friction))
                {
                    this.Velocity =     Vector3.Zero;
                }
                // Each wall reflects the matching velocity component and puts the piece flush
                // against the wall, with CollisionPosition on the rim at that wall.
                if (this.Position.X - this.Radius < -94)
                {
                    this.Velocity.X =   -this.Velocity.X;
                    this.Position.X =   -94 + this.Radius;
                    this.Collision =    true;
                    this.CollisionPosition= new Vector3(this.Position.X - this.Radius, this.Position.Y, this.Position.Z);
                }
                if (this.Position.X + this.Radius > 94)
                {
                    this.Velocity.X =   -this.Velocity.X;
                    this.Position.X =   94 - this.Radius;
                    this.Collision =    true;
                    this.CollisionPosition= new Vector3(this.Position.X + this.Radius, this.Position.Y, this.Position.Z);
                }
                if (this.Position.Z - this.Radius < -94)
                {
                    this.Velocity.Z =   -this.Velocity.Z;
                    this.Position.Z =   -94 + this.Radius;
                    this.Collision =    true;
                    this.CollisionPosition= new Vector3(this.Position.X, this.Position.Y, this.Position.Z - this.Radius);
                }
                if (this.Position.Z + this.Radius > 94)
                {
                    this.Velocity.Z =   -this.Velocity.Z;
                    this.Position.Z =   94 - this.Radius;
                    this.Collision =    true;
                    this.CollisionPosition= new Vector3(this.Position.X, this.Position.Y, this.Position.Z + this.Radius);
                }
                this.Position +=        this.Velocity * Elapsed;
                // Right and Up are rebuilt from Direction and the old Up into an orthonormal
                // basis, so drift from repeated rotations does not build up.
                this.Direction.Normalize();
                this.Right =            Vector3.Cross(this.Direction, this.Up);
                this.Right.Normalize();
                this.Up =               Vector3.Cross(this.Right, this.Direction) ;
                this.Up.Normalize();
                this.World =            Matrix.Identity;
                // World takes the negated basis vectors as its axes and the position as its
                // translation.
                this.World.Forward =    Vector3.Zero - this.Direction;
                this.World.Up =         Vector3.Zero - this.Up;
                this.World.Right =      Vector3.Zero - this.Right;
                this.World.Translation= this.Position;
                // Only a moving piece runs this check, so a piece at rest reacts only when a
                // moving piece reaches it.
                foreach (CarrumMan m in Men)
                {
                    if (m != this)
                    {
                        if (this.Colliding(m))
                        {
                            this.ResolveCollision(m, Men, Elapsed);
                        }
                    }
                }
            }
        }
    }
}
