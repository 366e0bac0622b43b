using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Carrum.Tests
{
    public class TitleAndMenuTests
    {
        [Fact]
        public void TitleTakesAOnAnyPadAndOpensTheMainMenu()
        {
            using (var game = new GameDriver())
            {
                Assert.True(game.Get<bool>("TitleMode"));
                game.ToMainMenu();
                Assert.Equal(Microsoft.Xna.Framework.PlayerIndex.One, game.Get<Microsoft.Xna.Framework.PlayerIndex>("ActiveController"));
                Assert.True(game.Get<BloomComponent>("bloom").Visible);
            }
        }
    }
}
