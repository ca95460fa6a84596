// Jobs whose pieces no scene builder holds yet, with objects built by hand: the file explorer, the sky.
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
        public void SkyTurnsWithTimeOfDay()
        {
            using Game game = new Game(false);
            GameObject sun = new GameObject("Sun");
            Light light = sun.AddComponent<Light>();
            GameObject sky = new GameObject("Sky");
            sky.SetActive(false);
            DayNightCycle cycle = sky.AddComponent<DayNightCycle>();
            Game.Set(cycle, "m_sun", light);
            sky.SetActive(true);

            cycle.TimeOfDay = 0.5f;
            game.Do("wait 30");

            Assert.Equal(0.5f, light.intensity, 3);
            Assert.Equal(0.5f, RenderSettings.skybox.GetFloat("_BlendFactor"), 3);
            Assert.Equal(0.5f, RenderSettings.skybox.GetFloat("_CubemapOrientationY"), 2);
        }
    }
}
