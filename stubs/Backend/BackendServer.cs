// Stands in for the app's REST backend: every route of the Refit interfaces, answered from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class BackendServer
{
    /// <summary>
    /// Loads data.json from the output folder, maps the routes and starts listening on 127.0.0.1
    /// at the port of url. The caller stops the returned app.
    /// </summary>
    public static WebApplication Start(string url)
    {
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
        var lawCategories = data["lawCategories"].AsArray();
        var judgmentCategories = data["judgmentCategories"].AsArray();
        var volumes = data["volumes"].AsArray();
        var laws = Expand(data["laws"], "lawId", "lawDetails", "lawDetailId", "parentLawDetailId");
        var judgments = Expand(data["judgments"], "judgmentId", "judgmentDetails", "judgmentDetailId", "parentJudgmentDetailId");

        JsonNode LawCategory(int id) => lawCategories.First(c => (int)c["lawCategoryId"] == id);
        JsonNode JudgmentCategory(int id) => judgmentCategories.First(c => (int)c["judgmentCategoryId"] == id);

        JsonObject LawCategoryOut(JsonNode c, bool withChildren)
        {
            var id = (int)c["lawCategoryId"];
            var own = laws.Where(l => (int)l["categoryId"] == id).ToList();
            return new JsonObject
            {
                ["lawCategoryId"] = id,
                ["categoryName"] = (string)c["categoryName"],
                ["isCodifiedLaw"] = (bool?)c["isCodifiedLaw"] ?? false,
                ["isRoot"] = c["parentId"] == null,
                ["lawsCount"] = own.Count,
                ["years"] = new JsonArray(own.Select(l => (int)l["year"]).Distinct().Order().Select(y => (JsonNode)y).ToArray()),
                ["childLawCategories"] = withChildren ? new JsonArray(lawCategories.Where(ch => (int?)ch["parentId"] == id).Select(ch => (JsonNode)LawCategoryOut(ch, true)).ToArray()) : null
            };
        }

        IEnumerable<JsonObject> JudgmentsIn(int id) => judgments.Where(j => (int)j["judgmentCategoryId"] == id || (int?)JudgmentCategory((int)j["judgmentCategoryId"])["parentId"] == id);

        JsonObject JudgmentCategoryOut(JsonNode c, bool withChildren)
        {
            var id = (int)c["judgmentCategoryId"];
            return new JsonObject
            {
                ["judgmentCategoryId"] = id,
                ["categoryName"] = (string)c["categoryName"],
                ["judgmentsCount"] = JudgmentsIn(id).Count(),
                ["isRoot"] = c["parentId"] == null,
                ["childJudgmentCategories"] = withChildren ? new JsonArray(judgmentCategories.Where(ch => (int?)ch["parentId"] == id).Select(ch => (JsonNode)JudgmentCategoryOut(ch, true)).ToArray()) : null
            };
        }

        JsonNode LawOut(JsonObject law, bool withDetails)
        {
            var o = law.DeepClone();
            var category = LawCategoryOut(LawCategory((int)law["categoryId"]), false);
            o["category"] = category;
            o["isCodifiedLaw"] = (bool)category["isCodifiedLaw"];
            o["lawDetails"] = withDetails ? law["lawDetails"]?.DeepClone() ?? new JsonArray() : null;
            return o;
        }

        JsonNode JudgmentOut(JsonObject judgment, bool withDetails)
        {
            var o = judgment.DeepClone();
            o["judgmentCategory"] = JudgmentCategoryOut(JudgmentCategory((int)judgment["judgmentCategoryId"]), false);
            o["volume"] = volumes.First(v => (int)v["judgmentVolumeId"] == (int)judgment["volumeId"]).DeepClone();
            o["judgmentDetails"] = withDetails ? judgment["judgmentDetails"]?.DeepClone() ?? new JsonArray() : null;
            return o;
        }

        IEnumerable<JsonObject> LawsOf(int categoryId, int[] hierarchyTypes, int[] years) => laws
            .Where(l => (int)l["categoryId"] == categoryId
                && (hierarchyTypes.Length == 0 || hierarchyTypes.Contains((int)l["hierarchyType"]))
                && (years.Length == 0 || years.Contains((int)l["year"])));
        IEnumerable<JsonObject> JudgmentsOf(int categoryId, int subCategoryId) => judgments
            .Where(j => (int)j["judgmentCategoryId"] == subCategoryId && (int?)JudgmentCategory(subCategoryId)["parentId"] == categoryId);
        IEnumerable<JsonObject> Search(List<JsonObject> items, string searchText) => items.Where(i => Contains(i, searchText ?? string.Empty));
        JsonObject Law(int lawId) => laws.FirstOrDefault(l => (int)l["lawId"] == lawId);
        JsonObject Judgment(int judgmentId) => judgments.FirstOrDefault(j => (int)j["judgmentId"] == judgmentId);
        IResult LawResult(int lawId) => Law(lawId) is JsonObject law ? Results.Ok(LawOut(law, true)) : Results.NotFound();
        IResult JudgmentResult(int judgmentId) => Judgment(judgmentId) is JsonObject judgment ? Results.Ok(JudgmentOut(judgment, true)) : Results.NotFound();

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, new Uri(url).Port));
        var app = builder.Build();

        app.MapGet("/lawcategories", (bool isCodifiedLaw) =>
            lawCategories.Where(c => c["parentId"] == null && ((bool?)c["isCodifiedLaw"] ?? false) == isCodifiedLaw).Select(c => LawCategoryOut(c, true)));
        app.MapGet("/laws", (int skip, int size, int categoryId, int[] hierarchyTypes, int[] years) =>
            LawsOf(categoryId, hierarchyTypes, years).Skip(skip).Take(size).Select(l => LawOut(l, false)));
        app.MapGet("/laws/count", (int categoryId, int[] hierarchyTypes, int[] years) => LawsOf(categoryId, hierarchyTypes, years).Count());
        app.MapGet("/laws/search", (int skip, int size, string searchText) => Search(laws, searchText).Skip(skip).Take(size).Select(l => LawOut(l, false)));
        app.MapGet("/laws/searchcount", (string searchText) => Search(laws, searchText).Count());
        app.MapGet("/laws/{lawId:int}", (int lawId) => LawResult(lawId));

        app.MapGet("/judgmentcategories", () => judgmentCategories.Where(c => c["parentId"] == null).Select(c => JudgmentCategoryOut(c, true)));
        app.MapGet("/judgments", (int skip, int size, int judgmentCategoryId, int judgmentSubCategoryId) =>
            JudgmentsOf(judgmentCategoryId, judgmentSubCategoryId).Skip(skip).Take(size).Select(j => JudgmentOut(j, false)));
        app.MapGet("/judgments/count", (int judgmentCategoryId, int judgmentSubCategoryId) => JudgmentsOf(judgmentCategoryId, judgmentSubCategoryId).Count());
        app.MapGet("/judgments/search", (int skip, int size, string searchText) => Search(judgments, searchText).Skip(skip).Take(size).Select(j => JudgmentOut(j, false)));
        app.MapGet("/judgments/searchcount", (string searchText) => Search(judgments, searchText).Count());
        app.MapGet("/judgments/{judgmentId:int}", (int judgmentId) => JudgmentResult(judgmentId));

        app.MapPost("/v1/laws/{lawId:int}", (int lawId) => LawResult(lawId));
        app.MapPost("/v1/articles/{lawId:int}/{articleId:int}", (int lawId, int articleId) =>
            Law(lawId)?["lawDetails"]?.AsArray().FirstOrDefault(d => (int)d["lawDetailId"] == articleId) is JsonNode detail ? Results.Ok(detail.DeepClone()) : Results.NotFound());
        app.MapPost("/v1/articles/{compositeKey:int}", (int compositeKey) => JudgmentResult(compositeKey));
        app.MapPost("/v1/index", () => new JsonObject
        {
            ["lawCategories"] = new JsonArray(lawCategories.Where(c => c["parentId"] == null).Select(c => (JsonNode)LawCategoryOut(c, true)).ToArray()),
            ["laws"] = new JsonArray(laws.OrderByDescending(l => (int)l["year"]).ThenByDescending(l => (int)l["lawId"]).Take(5).Select(l => LawOut(l, false)).ToArray()),
            ["judgments"] = new JsonArray(judgments.OrderByDescending(j => (int)j["judgmentId"]).Take(5).Select(j => JudgmentOut(j, false)).ToArray())
        });

        app.Start();
        return app;
    }

    /// <summary>
    /// Turns the file's entries into items: an entry with "copies": N gives N items with ids id,
    /// id + 1, ... (sorted by id), "{n}" in its text replaced by each item's id, and each "cycle" property taking
    /// its values in turn. Detail ids become itemId * 100 + the id written in the file.
    /// </summary>
    static List<JsonObject> Expand(JsonNode entries, string idName, string detailsName, string detailIdName, string parentIdName)
    {
        var items = new List<JsonObject>();
        foreach (var entry in entries.AsArray())
        {
            for (var k = 0; k < ((int?)entry["copies"] ?? 1); k++)
            {
                var id = (int)entry[idName] + k;
                var item = JsonNode.Parse(entry.ToJsonString().Replace("{n}", id.ToString())).AsObject();
                item[idName] = id;
                foreach (var cycle in item["cycle"]?.AsObject() ?? new JsonObject())
                {
                    item[cycle.Key] = cycle.Value[k % cycle.Value.AsArray().Count].DeepClone();
                }
                item.Remove("cycle");
                item.Remove("copies");
                foreach (var detail in item[detailsName]?.AsArray() ?? new JsonArray())
                {
                    detail[idName] = id;
                    detail[detailIdName] = id * 100 + (int)detail[detailIdName];
                    if (detail[parentIdName] != null)
                    {
                        detail[parentIdName] = id * 100 + (int)detail[parentIdName];
                    }
                }
                items.Add(item);
            }
        }
        return items.OrderBy(i => (int)i[idName]).ToList();
    }

    /// <summary>
    /// Whether any text of the item (its own fields, details and tags) holds searchText, ignoring case.
    /// </summary>
    static bool Contains(JsonNode node, string searchText) => node switch
    {
        JsonObject o => o.Any(p => Contains(p.Value, searchText)),
        JsonArray a => a.Any(n => Contains(n, searchText)),
        JsonValue v => v.GetValueKind() == JsonValueKind.String && v.GetValue<string>().Contains(searchText, StringComparison.OrdinalIgnoreCase),
        _ => false
    };
}
