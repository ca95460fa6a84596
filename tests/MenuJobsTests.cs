// Jobs of pieces that scenes hold: the file explorer (built by hand, as no scene builder holds it yet) and the workshop's sky.
using System;
using System.IO;
using System.Linq;
using PCBS.FileExplorer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class MenuJobsTests
    {
        [Fact]
        public void FileExplorerWalksFoldersAndPicksAFile()
        {
            using Game game = new Game(false);
            string dir = Path.Combine(Path.GetTempPath(), "explorer" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Path.Combine(dir, "sub"));
            System.IO.File.WriteAllText(Path.Combine(dir, "sub", "wall.png"), "");
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);
            GameObject rowPrefab = new GameObject("Row", typeof(RectTransform));
            rowPrefab.transform.SetParent(prefabs.transform);
            FileExplorerRow row = rowPrefab.AddComponent<FileExplorerRow>();
            Game.Set(row, "m_button", rowPrefab.AddComponent<Button>());
            Game.Set(row, "m_rowName", rowPrefab.AddComponent<Text>());
            GameObject panel = new GameObject("Explorer", typeof(RectTransform));
            FileExplorer explorer = panel.AddComponent<FileExplorer>();
            Game.Set(explorer, "m_rowPrefab", row);
            Game.Set(explorer, "m_container", panel.transform);
            Game.Set(explorer, "m_fileFilters", new[] { "*.png" });
            int picked = 0;
            explorer.FileSelectedEvent += (s, e) => picked++;
            game.Do("wait 1");

            Func<string, Button> rowNamed = n => panel.GetComponentsInChildren<Text>().First(t => t.text == n).GetComponent<Button>();
            explorer.CreateDirectoryRow(dir).OnClick();
            rowNamed("/sub").onClick.Invoke();
            rowNamed("wall.png").onClick.Invoke();

            Assert.Equal(1, picked);
            Assert.Equal("wall.png", explorer.GetSelectedFileName());
        }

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
