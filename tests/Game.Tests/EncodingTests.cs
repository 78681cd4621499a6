using Xunit;

public class EncodingTests
{
    [Fact]
    public void SaveFilesReadBackWithTheirKeysOnly()
    {
        TestGame.Boot();
        var saved = new ProfileCtrl();
        saved.Clear();
        saved.Profile.first_name = "花子";
        Assert.True(saved.Save());
        var loaded = new ProfileCtrl();
        Assert.True(loaded.Load());
        Assert.Equal("花子", loaded.Profile.first_name);
        Assert.Null(loaded.LoadString("other", "keys"));
    }
}
