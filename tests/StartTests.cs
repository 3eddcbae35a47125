/*
 * Checks start-up through GameLoader. Without BehindCheck the signature check refuses and nothing
 * loads; with it the SDK starts, a guest user is created and MainScence builds. A third test
 * counts rank board requests while offline.
 */
using System.Text.RegularExpressions;
using EvriDor.Managers;
using lygame;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void TheSignatureCheckRefusesAndNothingLoads()
    {
        bool mainBuilt = false;
        EngineHost.RegisterScene("MainScence", () => mainBuilt = true);
        // Without BehindCheck the loader shows only the invalid-signature toast and builds no
        // scene.
        new GameObject("GameLoader").AddComponent<GameLoader>();
        EngineHost.Frames(3);

        Assert.Equal(new[] { "签名无效" }, SdkHost.Toasts);
        Assert.False(mainBuilt);
        Assert.Null(EngineHost.ActiveScene);
        Assert.False(SdkHost.Initialized);
    }

    [Fact]
    public void BehindTheCheckInitSetsUpTheUserAndLoadsTheMainScene()
    {
        bool mainBuilt = false;
        EngineHost.RegisterScene("MainScence", () => mainBuilt = true);
        GameLoader loader = BehindCheck();

        Assert.True(SdkHost.Initialized);
        GameUserInfo user = LyGameRank.getSelfInfo(EvriDor.Tools.Tools.mode_id);
        // A guest name is the guest prefix plus four digits; the player starts with 50 of goods
        // 1001 and none of 1002.
        Assert.Matches(new Regex("^游客\\d{4}$"), user.user_name);
        Assert.Equal(50, LyGameRank.getSelfGoods("swjm", 1001, 0));
        Assert.Equal(0, LyGameRank.getSelfGoods("swjm", 1002, 0));
        Assert.True(mainBuilt);
        Assert.Equal("MainScence", EngineHost.ActiveScene);
        Assert.True(loader != null);
        NoScriptErrors();
    }

    [Fact]
    public void OfflineBothRankBoardsAreAskedAgainOnceAMinute()
    {
        SdkHost.Offline = true;
        EngineHost.RegisterScene("MainScence", () => { });
        BehindCheck();
        Assert.Equal(2, SdkHost.RankUpdates);
        // Offline, both boards are asked once at start and again each minute: 181 s in 1 s steps
        // adds three rounds, so 2 + 3 × 2 = 8.
        EngineHost.Run(181f, 1f);
        Assert.Equal(8, SdkHost.RankUpdates);
    }
}
