/*
 * Checks the JSON layer used to read server replies and build requests. Json.Decode turns text
 * into an IJsonResult, and ToObject turns that into a JsonObject whose typed getters read nested
 * values. JsonTable builds a request that ToJson writes out. The last test decodes what a table
 * wrote, so both directions are checked together.
 */
using System.Collections.Generic;
using JsonParser;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Reading the server's replies and writing requests, as every callback relies on.</summary>
public class JsonTests
{
    [Fact]
    public void DecodeReadsNestedObjectsArraysAndNumbers()
    {
        JsonObject reply = Json.Decode("{\"money\": 1500, \"ratio\": 0.25, \"ok\": true, \"name\": \"Anna\","
            + " \"silo\": {\"items\": [{\"itemID\": 3, \"amount\": 7}], \"maxAmount\": 50}, \"ids\": [4, 5]}").ToObject();

        Assert.Equal(1500, reply.GetInt("money"));
        Assert.Equal(0.25, reply.GetDouble("ratio"));
        // GetDouble also reads a value written as an integer, so 1500 comes back as 1500.0.
        Assert.Equal(1500.0, reply.GetDouble("money"));
        Assert.True(reply.GetBool("ok"));
        Assert.Equal("Anna", reply.GetString("name"));
        JsonObject silo = reply.GetObject("silo");
        Assert.Equal(50, silo.GetInt("maxAmount"));
        // Array elements come back untyped and must be cast to JsonObject; GetInt on an array
        // reads by index, so GetInt(1) is the second id, 5.
        JsonObject first = (JsonObject)silo.GetArray("items")[0];
        Assert.Equal(7, first.GetInt("amount"));
        Assert.Equal(5, reply.GetArray("ids").GetInt(1));
    }

    [Fact]
    public void MissingKeysReadAsNull()
    {
        JsonObject reply = Json.Decode("{\"a\": 1}").ToObject();

        Assert.False(reply.ContainsKey("b"));
        // Each getter returns null for an absent key instead of throwing, so the typed results are
        // nullable.
        Assert.Null(reply.GetInt("b"));
        Assert.Null(reply.GetString("b"));
        Assert.Null(reply.GetBool("b"));
        Assert.Null(reply.GetArray("b"));
    }

    [Fact]
    public void AnArrayReplyIsNoObject()
    {
        IJsonResult result = Json.Decode("[1, 2]");

        Assert.IsType<JsonArray>(result);
        // ToObject on an array reply throws InvalidCastException, so code that expects an object
        // fails at this call.
        Assert.Throws<System.InvalidCastException>(() => result.ToObject());
    }

    [Fact]
    public void TableWritesNestedValuesThatDecodeBack()
    {
        // Table values here are a string, a List<int>, a bool and, in the outer table, another
        // table, which is written as a JSON object under data.
        JsonTable parameters = new JsonTable { { "ssid", "abc" }, { "ids", new List<int> { 1, 2 } }, { "flag", true } };
        JsonTable request = new JsonTable { { "request", "message__deleteMultipleMessages" }, { "data", parameters } };

        JsonObject decoded = Json.Decode(request.ToJson()).ToObject();

        Assert.Equal("message__deleteMultipleMessages", decoded.GetString("request"));
        JsonObject data = decoded.GetObject("data");
        Assert.Equal("abc", data.GetString("ssid"));
        Assert.Equal(2, data.GetArray("ids").GetInt(1));
        Assert.True(data.GetBool("flag"));
    }
}
