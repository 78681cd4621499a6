using System;
using System.IO;
using LitJson;
using Xunit;

public class MasterDataTests
{
    [Fact]
    public void MasterRowsAreWrittenAndReadThroughSqlite()
    {
        string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        SqlDBInstance.closeAllDB();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N")));
        try
        {
            var names = new ModMasterFirstName();
            names.AddAll(JsonMapper.ToObject("[{\"id\":1,\"name\":\"Ann\"},{\"id\":2,\"name\":\"O'Neil\"}]"));

            Assert.Equal("O'Neil", names.FindByPK(2).name);
            Assert.Equal(2, names.FindAll().Count);
        }
        finally
        {
            SqlDBInstance.closeAllDB();
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        }
    }
}
