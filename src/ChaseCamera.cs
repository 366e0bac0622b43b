using System;
using Microsoft.Xna.Framework;

namespace Carrum
{
    /// <summary>
    /// A camera that follows a chased point. It springs (Stiffness) toward the chased position plus
    /// DesiredPositionOffset, looks at the chased position plus LookAtOffset, and gives the view and
    /// projection matrices. Both offsets are taken in the chased point's frame, built from
    /// ChaseDirection and Up.
    /// </summary>
    public class ChaseCamera
    {
        public Vector3 ChasePosition;
        public Vector3 ChaseDirection = Vector3.Forward;
        public Vector3 Up = Vector3.Up;

        public Vector3 DesiredPositionOffset;
        public Vector3 LookAtOffset;

        public float NearPlaneDistance = 1.0f;
        public float FarPlaneDistance = 10000.0f;
        const float FieldOfView = MathHelper.PiOver4;
        // The back buffer is 1280 x 1200.
        const float AspectRatio = 1280.0f / 1200.0f;

        /// <summary>Spring constant toward the desired position; Damping and Mass slow the swing.</summary>
        public float Stiffness = 1800.0f;
        const float Damping = 600.0f;
        const float Mass = 50.0f;

        Vector3 Position;
        Vector3 Velocity;

        public Matrix View;
        public Matrix Projection;

        bool placed;

        public void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            Matrix frame = Matrix.Identity;
            frame.Forward = Vector3.Normalize(ChaseDirection);
            frame.Up = Vector3.Normalize(Up);
            frame.Right = Vector3.Normalize(Vector3.Cross(frame.Forward, frame.Up));

            Vector3 desiredPosition = ChasePosition + Vector3.TransformNormal(DesiredPositionOffset, frame);
            Vector3 lookAt = ChasePosition + Vector3.TransformNormal(LookAtOffset, frame);

            // The first update puts the camera straight on its spot; after that it springs there.
            if (!placed)
            {
                Position = desiredPosition;
                placed = true;
            }
            Vector3 force = -Stiffness * (Position - desiredPosition) - Damping * Velocity;
            Velocity += force / Mass * elapsed;
            Position += Velocity * elapsed;

            View = Matrix.CreateLookAt(Position, lookAt, frame.Up);
            Projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, NearPlaneDistance, FarPlaneDistance);
        }
    }
}
