// Jobs of pieces that scenes hold: the workshop's sky.
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MenuJobsTests
    {
        [Fact]
        public void WorkshopSkyIsLitAtItsTimeOfDayAndTurns()
        {
            using Game game = WorkshopTests.Start();
            Light sun = GameObject.Find("Sun").GetComponent<Light>();
            Material sky = RenderSettings.skybox;
            float turned = sky.GetFloat("_CubemapOrientationY");

            game.Do("wait 2s");

            // The scene's time of day, a quarter into the day, between night and full sun.
            Assert.Equal((0.75f, 0.25f), (sun.intensity, sky.GetFloat("_BlendFactor")));
            Assert.Equal(turned + 1f, sky.GetFloat("_CubemapOrientationY"), 0.01f);
        }
    }
}
