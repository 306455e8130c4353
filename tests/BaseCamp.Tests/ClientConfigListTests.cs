/*
 * Checks that ClientConfigList keeps every field through its config file, how MergeLists folds a
 * list of found clients into the stored one, how ArrangeList orders and copies entries, and when
 * IsConfigComplete asks for credentials. Only the round-trip test uses the disk. It writes to a
 * fresh temp path and deletes the file before asserting.
 */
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
            // A new GUID under the temp folder gives each run its own file, so concurrent runs do
            // not collide.
            string sPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            ClientConfigList oList = new ClientConfigList();
            ClientConfig oConfig = new ClientConfig();
            oConfig.Location = "\\srv\\clients\\Acme\\ParadigmPlus.exe";
            oConfig.ClientName = "Acme";
            oConfig.UserName = "user";
            // The password holds <, > and &, so the round trip shows such characters come back
            // unchanged.
            oConfig.Password = "p<w>&d";
            oConfig.Version = "2011.1.2.3";
            oConfig.LowVersion = true;
            oConfig.ProcessAutoloadersEnabled = false;
            oConfig.UseBackup = true;
            oList.Add(oConfig);

            oList.WriteConfig(sPath);
            ClientConfigList oLoaded = new ClientConfigList();
            oLoaded.LoadFromConfig(sPath);
            // The file is deleted before the asserts run, so a failing assert does not leave it
            // behind.
            File.Delete(sPath);

            // Assert.Single fails unless exactly one entry was read back, and it returns that
            // entry.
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
    
        /// <summary>
        /// Sets only the fields the merge and arrange tests look at; every other field keeps what
        /// the constructor gives it.
        /// </summary>
        private static ClientConfig Client(string sLocation, bool bLowVersion, string sVersion)
        {
            ClientConfig oConfig = new ClientConfig();
            oConfig.Location = sLocation;
            oConfig.LowVersion = bLowVersion;
            oConfig.Version = sVersion;
            return oConfig;
        }

        [Fact]
        public void MergeListsUpgradesVersionsRemovesOnlyOnFullSearchAndAppendsNew()
        {
            ClientConfig oLow = Client("C:\\A\\ParadigmPlus.exe", true, "1");
            ClientConfig oGone = Client("C:\\B\\ParadigmPlus.exe", false, "2");
            ClientConfigList oMain = new ClientConfigList { oLow, oGone };
            // The found list spells A in lower case, so the merge has to match locations without
            // regard to case. That entry also clears LowVersion and carries version 3.
            ClientConfigList oFound = new ClientConfigList { Client("c:\\a\\paradigmplus.exe", false, "3"), Client("C:\\C\\ParadigmPlus.exe", false, "4") };

            // This is not a full search. A is updated in place, B is kept although it was not
            // found, and C is appended. The call returns true because the list changed.
            Assert.True(ClientConfigList.MergeLists(oMain, oFound, false));
            Assert.False(oLow.LowVersion);
            Assert.Equal("3", oLow.Version);
            // Existing entries keep their order and A keeps its original casing. New entries go at
            // the end.
            Assert.Equal(new[] { "C:\\A\\ParadigmPlus.exe", "C:\\B\\ParadigmPlus.exe", "C:\\C\\ParadigmPlus.exe" }, oMain.ConvertAll(c => c.Location));

            ClientConfigList oFullSearch = new ClientConfigList { Client("C:\\A\\ParadigmPlus.exe", false, "3"), Client("C:\\C\\ParadigmPlus.exe", false, "4") };
            // With the full-search flag, B is removed because it is missing from the found list,
            // which leaves A and C.
            Assert.True(ClientConfigList.MergeLists(oMain, oFullSearch, true));
            Assert.DoesNotContain(oGone, oMain);
            Assert.Equal(2, oMain.Count);

            ClientConfigList oSame = new ClientConfigList { Client("C:\\A\\ParadigmPlus.exe", false, "3") };
            // A found list that matches what is already stored changes nothing, so MergeLists
            // returns false.
            Assert.False(ClientConfigList.MergeLists(oMain, oSame, false));
        }

        [Fact]
        public void ArrangeListPutsLowVersionLastAndMapsClones()
        {
            ClientConfig oA = Client("A", true, "");
            ClientConfig oB = Client("B", false, "");
            ClientConfig oC = Client("C", true, "");
            ClientConfigList oList = new ClientConfigList { oA, oB, oC };
            System.Collections.Generic.Dictionary<ClientConfig, ClientConfig> oMapping;

            oList.ArrangeList(out oMapping);

            // Entries that are not low-version come first. The low-version ones keep their
            // relative order, A before C.
            Assert.Equal(new[] { "B", "A", "C" }, oList.ConvertAll(c => c.Location));
            Assert.Same(oList[0], oMapping[oB]);
            // The list now holds copies rather than the original objects, so code holding old
            // references must look them up through the mapping.
            Assert.NotSame(oB, oList[0]);
        }

        [Fact]
        public void IsConfigCompleteNeedsCredentialsOnlyWhereAutoloadersRun()
        {
            ClientConfig oConfig = Client("A", false, "");
            ClientConfigList oList = new ClientConfigList();
            // An empty list counts as complete.
            Assert.True(oList.IsConfigComplete());

            oList.Add(oConfig);
            // A fresh config, with autoloaders enabled as the later steps show, needs both a user
            // name and a password.
            Assert.False(oList.IsConfigComplete());

            oConfig.UserName = "user";
            Assert.False(oList.IsConfigComplete());

            oConfig.Password = "pwd";
            Assert.True(oList.IsConfigComplete());

            oConfig.Password = string.Empty;
            // With autoloaders off, the missing password no longer makes the list incomplete.
            oConfig.ProcessAutoloadersEnabled = false;
            Assert.True(oList.IsConfigComplete());
        }
    }
}
