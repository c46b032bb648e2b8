/*
 * Tests the CSV-backed Language lookup, the LocalizeText component and CSV.ParseLine against a
 * small CSV written to the temp folder. Each test calls Host.Reset first, then loads a language
 * with an explicit path or switches language on the file already loaded.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests;

public class LocalisationTests
{
    /// <summary>
    /// Every call overwrites the same temp file. The rows cover a quoted comma, a doubled quote, a
    /// blank key, and a row with no DE cell.
    /// </summary>
    static string WriteCsv()
    {
        string path = Path.Combine(Path.GetTempPath(), "utils-language.csv");
        File.WriteAllText(path, "Key,EN,DE\ngreeting,\"Hello, world\",\"Hallo, Welt\"\n"
            + "quote,\"Say \"\"hi\"\"\",Sag hallo\n,blank key,ignored\nshort,Only English\n");
        return path;
    }

    [Fact]
    public void Language_LoadsCsvWithQuotedFields_AndAnswersEachLanguage()
    {
        Host.Reset();
        Language.LoadLanguage("en", WriteCsv());
        // Languages come from the header columns after Key, in file order.
        Assert.Equal(new[] { "EN", "DE" }, Language.SupportedLanguages);
        Assert.Equal("Hello, world", Language.Get("greeting"));
        // Keys are matched after trimming and without regard to case.
        Assert.Equal("Say \"hi\"", Language.Get(" Quote "));
        // Switching without a path reuses the file loaded above, and the language name is matched
        // without regard to case.
        Language.LoadLanguage("De");
        Assert.Equal("Hallo, Welt", Language.Get("GREETING"));
        // The short row has no DE cell, so its key reports as missing, upper-cased in the message.
        Assert.Equal("Localization not found: SHORT", Language.Get("short"));
    }

    [Fact]
    public void LocalizeText_ShowsTheShippedLabel()
    {
        Host.Reset();
        Language.LanguageFilePath = Application.streamingAssetsPath + "/Language.csv";
        Language.UnloadLanguage();
        Host.RegisterScene("Label", () =>
        {
            var go = new GameObject("Play");
            go.AddComponent<Text>().text = "authored";
            Host.Set(go.AddComponent<LocalizeText>(), "_key", "play");
        });
        Host.LoadScene("Label");
        // The authored text is replaced on load, so the shipped file must map play to Play.
        Assert.Equal("Play", Host.Roots[0].GetComponent<Text>().text);
    }

    [Fact]
    public void Language_ReportsWhatIsMissing_AndFallsBackToEnglish()
    {
        Host.Reset();
        var log = new List<string>();
        Host.Output = log.Add;
        string path = WriteCsv();
        Language.LoadLanguage("DE", path);
        Assert.Equal("Localization not found: NOPE", Language.Get("nope"));
        Assert.Equal(new[] { "Error: Localization not found: NOPE" }, log);
        // FR is not a column of the file, so loading it throws.
        Assert.Throws<UnityException>(() => Language.LoadLanguage("FR"));
        Assert.Throws<UnityException>(() => Language.LanguageFilePath = path + ".missing");
        // A failed path change leaves the earlier path in place.
        Assert.Equal(path, Language.LanguageFilePath);

        Language.UnloadLanguage();
        // After unloading, Get loads English again on demand.
        Assert.Equal("Hello, world", Language.Get("greeting"));
        Assert.Equal("EN", Language.LoadedLanguage);
    }

    [Fact]
    public void CsvParseLine_SplitsOutsideQuotes_AndKeepsAShortRowShort()
    {
        // A doubled quote inside quotes becomes one, and the trailing comma gives a final empty
        // field.
        Assert.Equal(new[] { "a", "b,c", "", "x\"y", "" }, CSV.ParseLine("a,\"b,c\",,\"x\"\"y\","));
        // The count argument does not pad a row that has fewer fields.
        Assert.Equal(new[] { "k" }, CSV.ParseLine("k", 3));
    }
}
