using System.Linq;
using App;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class RecordsTests
    {
        [Fact]
        public void EntryLoader_LoadsFiltersAndGroups()
        {
            var loader = new Records.EntryLoader(JArray.Parse(@"[
                { ""ID"": ""1"", ""Address"": ""a.example.test"", ""Service"": ""Option1"", ""Flag"": ""de"" },
                { ""ID"": ""2"", ""Address"": ""b.example.test"", ""Service"": ""option1"", ""Flag"": ""nl"" },
                { ""ID"": ""3"", ""Address"": ""c.example.test"", ""Service"": ""Option2"", ""Flag"": ""de"" }]"));

            var entries = loader.GetEntries();
            Assert.Equal(new[] { "1", "2", "3" }, entries.Select(e => e.ID));
            Assert.Equal("a.example.test", entries[0].Address);

            Assert.Equal(new[] { "1" }, loader.FilterByService(Records.ServiceKind.Option1).Select(e => e.ID));

            var groups = Records.EntryLoader.GroupByFlag(entries).ToList();
            Assert.Equal(new[] { "de", "nl" }, groups.Select(g => g.Key));
            Assert.Equal(new[] { "1", "3" }, groups[0].Select(e => e.ID));
        }
    }
}
