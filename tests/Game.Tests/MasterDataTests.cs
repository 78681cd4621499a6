using System;
using System.IO;
using LitJson;
using Xunit;

public class MasterDataTests
{
    [Fact]
    public void MasterRowsAreWrittenAndReadThroughSqlite()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N")));
        SqlDBInstance.getInstance("m").ExecuteNonQuery("create table m_first_name (id integer primary key, name text)");
        var names = new ModMasterFirstName();
        names.AddAll(JsonMapper.ToObject("[{\"id\":1,\"name\":\"Ann\"},{\"id\":2,\"name\":\"O'Neil\"}]"));

        Assert.Equal("O'Neil", names.FindByPK(2).name);
        Assert.Equal(2, names.FindAll().Count);
        SqlDBInstance.closeAllDB();
    }
}
