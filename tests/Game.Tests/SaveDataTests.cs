using System.IO;
using System.Xml;
using IxveVel.InternalGameCode;
using IxveVel.InternalGameCode.Serialization;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void FloorSaveDataWithItsExtraDataBagRoundTripsThroughTheGameSerializer()
    {
        var floor = new FloorManager();
        floor.LoadFloor("Map03");
        floor.StoreData("Name", "sector19");
        floor.StoreData("Turn", 12);
        floor.StoreData("Found", true);
        floor.StoreData("Ratio", 0.5f);
        floor.StoreData("Played", new List<string> { "ExplorationMob" });
        floor.VisitBeforeSerialization(new GameObjectsGatherer(SerializationType.SaveGame), SerializationType.SaveGame);
        var text = new StringWriter();
        using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
        {
            floor.Serialize(writer, SerializationType.SaveGame);
        }

        var loaded = new FloorManager();
        loaded.Deserialize(new StringReader(text.ToString()), 5, SerializationType.SaveGame);
        loaded.VisitAfterDeserialization(new GameObjectsGatherer(SerializationType.SaveGame), SerializationType.SaveGame);

        Assert.Equal("Map03", loaded.MapName);
        Assert.Equal("sector19", loaded.GetData("Name", null));
        Assert.Equal(12, loaded.GetData("Turn", 0));
        Assert.True((bool)loaded.GetData("Found", false));
        Assert.Equal(0.5f, loaded.GetData("Ratio", 0f));
        Assert.Equal(new List<string> { "ExplorationMob" }, (List<string>)loaded.GetData("Played", null));
        Assert.IsType<DefaultSpawner>(Assert.Single(loaded.DefaultSpawners));
    }
}
