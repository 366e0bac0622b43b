using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Carrum
{
    /// <summary>
    /// Makes the bright parts of the drawn frame glow. While visible it points the device at its own
    /// scene target before the game draws (in Update, which runs before every Draw); its Draw then
    /// keeps what lies above the threshold, blurs it at quarter size and adds it over the frame on the
    /// back buffer. It works with render targets, SpriteBatch and blend states only, and leaves the
    /// device states as it found them.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        public BloomSettings Settings = BloomSettings.PresetSettings[0];

        SpriteBatch spriteBatch;
        RenderTarget2D sceneTarget, brightTarget, blurTarget1, blurTarget2;

        // dest is cleared to the threshold, so this leaves max(scene - threshold, 0).
        readonly BlendState SubtractThreshold = new BlendState
        {
            ColorSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            ColorBlendFunction = BlendFunction.Subtract,
            AlphaSourceBlend = Blend.One,
            AlphaDestinationBlend = Blend.Zero,
        };

        // Adds the source as it is, so the weighted taps of the blur sum up.
        readonly BlendState AddAll = new BlendState
        {
            ColorSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            AlphaDestinationBlend = Blend.One,
        };

        public BloomComponent(Game game) : base(game)
        {
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            sceneTarget = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false,
                pp.BackBufferFormat, pp.DepthStencilFormat, pp.MultiSampleCount, RenderTargetUsage.DiscardContents);
            int width = pp.BackBufferWidth / 4, height = pp.BackBufferHeight / 4;
            brightTarget = new RenderTarget2D(GraphicsDevice, width, height);
            blurTarget1 = new RenderTarget2D(GraphicsDevice, width, height);
            blurTarget2 = new RenderTarget2D(GraphicsDevice, width, height);
        }

        public override void Update(GameTime gameTime)
        {
            if (Visible)
                GraphicsDevice.SetRenderTarget(sceneTarget);
        }

        public override void Draw(GameTime gameTime)
        {
            RenderTargetBinding[] targets = GraphicsDevice.GetRenderTargets();
            if (targets.Length == 0 || targets[0].RenderTarget != sceneTarget)
                return;

            BlendState blend = GraphicsDevice.BlendState;
            DepthStencilState depth = GraphicsDevice.DepthStencilState;
            RasterizerState rasterizer = GraphicsDevice.RasterizerState;
            SamplerState sampler = GraphicsDevice.SamplerStates[0];

            // Keep only what is brighter than the threshold.
            float threshold = Settings.BloomThreshold;
            GraphicsDevice.SetRenderTarget(brightTarget);
            GraphicsDevice.Clear(new Color(threshold, threshold, threshold, 0));
            DrawFull(sceneTarget, brightTarget, SubtractThreshold, Color.White, Vector2.Zero);

            // Blur it across, then down, as an even average of the neighbouring pixels.
            int reach = (int)Settings.BlurAmount;
            Color weight = Color.White * (1.0f / (2 * reach + 1));
            GraphicsDevice.SetRenderTarget(blurTarget1);
            GraphicsDevice.Clear(Color.Transparent);
            for (int i = -reach; i <= reach; i++)
                DrawFull(brightTarget, blurTarget1, AddAll, weight, new Vector2(i, 0));
            GraphicsDevice.SetRenderTarget(blurTarget2);
            GraphicsDevice.Clear(Color.Transparent);
            for (int i = -reach; i <= reach; i++)
                DrawFull(blurTarget1, blurTarget2, AddAll, weight, new Vector2(0, i));

            // The frame, then the glow added over it.
            GraphicsDevice.SetRenderTarget(null);
            Viewport screen = GraphicsDevice.Viewport;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone);
            spriteBatch.Draw(sceneTarget, screen.Bounds, Color.White * Settings.BaseIntensity);
            spriteBatch.End();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Additive, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone);
            spriteBatch.Draw(blurTarget2, screen.Bounds, Color.White * Settings.BloomIntensity);
            spriteBatch.End();

            GraphicsDevice.BlendState = blend;
            GraphicsDevice.DepthStencilState = depth;
            GraphicsDevice.RasterizerState = rasterizer;
            GraphicsDevice.SamplerStates[0] = sampler;
        }

        void DrawFull(Texture2D source, RenderTarget2D target, BlendState blendState, Color colour, Vector2 offset)
        {
            spriteBatch.Begin(SpriteSortMode.Immediate, blendState, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone);
            spriteBatch.Draw(source, new Rectangle((int)offset.X, (int)offset.Y, target.Width, target.Height), colour);
            spriteBatch.End();
        }
    }
}
