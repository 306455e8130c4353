using System;
using System.IO;
using BaseCampCommon;
using Xunit;

namespace BaseCamp.Tests
{
    public class ClientConfigListTests
    {
        [Fact]
        public void WriteConfigThenLoadFromConfigKeepsEveryField()
        {
            string sPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            ClientConfigList oList = new ClientConfigList();
            ClientConfig oConfig = new ClientConfig();
            oConfig.Location = "\\srv\\clients\\Acme\\ParadigmPlus.exe";
            oConfig.ClientName = "Acme";
            oConfig.UserName = "user";
            oConfig.Password = "p<w>&d";
            oConfig.Version = "2011.1.2.3";
            oConfig.LowVersion = true;
            oConfig.ProcessAutoloadersEnabled = false;
            oConfig.UseBackup = true;
            oList.Add(oConfig);

            oList.WriteConfig(sPath);
            ClientConfigList oLoaded = new ClientConfigList();
            oLoaded.LoadFromConfig(sPath);
            File.Delete(sPath);

            ClientConfig oBack = Assert.Single(oLoaded);
            Assert.Equal(oConfig.Location, oBack.Location);
            Assert.Equal("Acme", oBack.ClientName);
            Assert.Equal("user", oBack.UserName);
            Assert.Equal("p<w>&d", oBack.Password);
            Assert.Equal("2011.1.2.3", oBack.Version);
            Assert.True(oBack.LowVersion);
            Assert.False(oBack.ProcessAutoloadersEnabled);
            Assert.True(oBack.UseBackup);
        }
    }
}
