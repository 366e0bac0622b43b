// Replacement for the XNA 3.1 drawing surface that MonoGame (XNA 4 API) no longer has:
// SpriteBlendMode, SaveStateMode, SpriteBatch.Begin(SpriteBlendMode, SpriteSortMode, SaveStateMode)
// and GraphicsDevice.RenderState, mapped onto MonoGame's state objects with C# 14 extension members.
using System.Runtime.CompilerServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    public enum SaveStateMode { None, SaveState }

    /// <summary>
    /// The device state the game sets through GraphicsDevice.RenderState. Every change reaches the
    /// device at once as MonoGame blend and depth-stencil states.
    /// </summary>
    public class RenderState
    {
        readonly GraphicsDevice device;
        bool alphaBlendEnable, depthBufferEnable = true;
        Blend sourceBlend = Blend.One, destinationBlend = Blend.Zero, alphaSourceBlend = Blend.One, alphaDestinationBlend = Blend.Zero;
        BlendFunction blendFunction = BlendFunction.Add;

        internal RenderState(GraphicsDevice device) { this.device = device; }

        public bool AlphaBlendEnable { get => alphaBlendEnable; set { alphaBlendEnable = value; Apply(); } }
        public Blend SourceBlend { get => sourceBlend; set { sourceBlend = value; Apply(); } }
        public Blend DestinationBlend { get => destinationBlend; set { destinationBlend = value; Apply(); } }
        public Blend AlphaSourceBlend { get => alphaSourceBlend; set { alphaSourceBlend = value; Apply(); } }
        public Blend AlphaDestinationBlend { get => alphaDestinationBlend; set { alphaDestinationBlend = value; Apply(); } }
        public BlendFunction BlendFunction { get => blendFunction; set { blendFunction = value; Apply(); } }
        public bool DepthBufferEnable { get => depthBufferEnable; set { depthBufferEnable = value; Apply(); } }

        internal BlendState SavedBlend { get; private set; } = BlendState.Opaque;
        internal DepthStencilState SavedDepthStencil { get; private set; } = DepthStencilState.Default;

        void Apply()
        {
            SavedBlend = !alphaBlendEnable ? BlendState.Opaque : new BlendState
            {
                ColorSourceBlend = sourceBlend,
                ColorDestinationBlend = destinationBlend,
                AlphaSourceBlend = alphaSourceBlend,
                AlphaDestinationBlend = alphaDestinationBlend,
                ColorBlendFunction = blendFunction,
                AlphaBlendFunction = blendFunction,
            };
            SavedDepthStencil = depthBufferEnable ? DepthStencilState.Default : DepthStencilState.None;
            device.BlendState = SavedBlend;
            device.DepthStencilState = SavedDepthStencil;
        }
    }

    public static class Xna31GraphicsExtensions
    {
        static readonly ConditionalWeakTable<GraphicsDevice, RenderState> renderStates = new ConditionalWeakTable<GraphicsDevice, RenderState>();

        extension(GraphicsDevice device)
        {
            public RenderState RenderState => renderStates.GetValue(device, d => new RenderState(d));
        }

        extension(SpriteBatch batch)
        {
            /// <summary>
            /// AlphaBlend blends by source alpha as XNA 3.1 did (MonoGame's NonPremultiplied, or the
            /// game's own alpha blend when it set one), Additive adds. With SaveState the batch draws
            /// under the depth state the game set through RenderState, and an alpha blended batch
            /// under its blend state, so what the batch leaves on the device is that saved state;
            /// the sprites lie at the near plane, so the depth test never hides them.
            /// </summary>
            public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
            {
                RenderState saved = batch.GraphicsDevice.RenderState;
                BlendState blend = BlendState.Opaque;
                if (blendMode == SpriteBlendMode.AlphaBlend)
                    blend = stateMode == SaveStateMode.SaveState && saved.AlphaBlendEnable ? saved.SavedBlend : BlendState.NonPremultiplied;
                if (blendMode == SpriteBlendMode.Additive)
                    blend = BlendState.Additive;
                DepthStencilState depth = stateMode == SaveStateMode.SaveState ? saved.SavedDepthStencil : DepthStencilState.None;
                batch.Begin(sortMode, blend, SamplerState.LinearClamp, depth, RasterizerState.CullCounterClockwise);
            }
        }
    }
}
