// Jobs of the start and the menus that the built files offer: the what's-new pop-up, links, the file explorer, the sky.
using System;
using System.IO;
using System.Linq;
using I2.Loc;
using PCBS.FileExplorer;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

namespace Tests
{
    public class MenuJobsTests
    {
        [Fact]
        public void WhatsNewShowsOncePerText()
        {
            using Game game = new Game(false);
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            GameObject popup = new GameObject("WhatsNew", typeof(RectTransform));
            popup.SetActive(false);
            GameObject body = new GameObject("Body", typeof(RectTransform));
            body.transform.SetParent(popup.transform);
            TMP_Text text = body.AddComponent<TextMeshProUGUI>();
            body.AddComponent<Localize>().Term = "Menu/WhatsNew";
            WhatsNewPopUp whatsNew = popup.AddComponent<WhatsNewPopUp>();
            Game.Set(whatsNew, "m_body", text);

            whatsNew.ShowWhatsNewIfRequired();
            Assert.True(popup.activeSelf);
            whatsNew.Close();
            whatsNew.ShowWhatsNewIfRequired();
            Assert.False(popup.activeSelf);
        }

        [Fact]
        public void LinksOpenTheirPages()
        {
            using Game game = new Game(false);
            GameObject steam = new GameObject("SteamLink", typeof(RectTransform));
            steam.AddComponent<Button>();
            steam.AddComponent<SteamWebLink>().m_url = "https://example.org/news";
            GameObject text = new GameObject("Credits", typeof(RectTransform));
            text.AddComponent<OpenTMPLinks>();
            text.GetComponent<TextMeshProUGUI>().text = "see <link=\"https://example.org/credits\">us</link>";

            game.Do("click SteamLink", "click Credits");

            Assert.Equal("https://example.org/news", SteamFriends.LastWebPage);
            Assert.Contains("https://example.org/credits", HostScreen.OpenedUrls);
        }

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
