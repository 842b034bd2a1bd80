/*
 * Starting the host reaches the login screen, with the returned Main on MainObject and a new save
 * created.
 */
using UnityEngine;
using Xunit;

public class StartTests : World
{
    [Fact]
    public void FirstSceneReachesLoginWithMainObject()
    {
        Main main = StartGame();

        Assert.NotNull(GameObject.Find("LoginUI_Android/BTN_PLAY"));
        Assert.Same(main, GameObject.Find("MainObject").GetComponent<Main>());
        Assert.Contains("Create PlayerSave Success", Log.ToString());
    }
}
