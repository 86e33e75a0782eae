/*
 * Checks the rules beneath the jobs: label sizes by digit count, pop counters, the CSV reader and
 * SQL formatter, the data layer's refusals, poster order, and stage timing. Most tests boot the
 * game and read prefs, labels or printed lines. Others call the parser and formatter directly,
 * with no engine state.
 */
using System;
using System.Collections.Generic;
using Stubs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : GameTest
{
	const string AllPromoGames = "com.example.gameone,com.example.gametwo,com.example.gamethree";

	static List<string> L(params string[] items)
	{
		return new List<string>(items);
	}

	/// <summary>
	/// Steps one frame at a time, stopping at 4000 frames so a score that never arrives fails the
	/// assertion instead of looping.
	/// </summary>
	static void FramesUntilScore(string score)
	{
		for (int i = 0; i < 4000 && Find<Text>("ScoreLabel").text != score; i++) {
			Run("frames 1");
		}
		Assert.Equal(score, Find<Text>("ScoreLabel").text);
	}

	[Fact]
	public void MenuSizesTheBestScoreByItsDigitsAndGatesRemoveAdsAndThePromoButton()
	{
		Boot();
		// A one-digit best score uses size 150. Three digits use 120, and four use 100.
		Assert.Equal(150, Find<Text>("HighScoreLabel").fontSize);
		Assert.True(Printed("[Animator] MainMenu NoSoda"));
		// With nothing installed, the promo button offers game one or two, never three, and its
		// sprite name starts with the bundle ID.
		Assert.Contains(Find<OpenGameScript>("PromoGame").bundleID, new[] { "com.example.gameone", "com.example.gametwo" });
		Assert.StartsWith(Find<OpenGameScript>("PromoGame").bundleID, Find<Image>("PromoGame").sprite.name);
		Assert.True(Find<Button>("RemoveAds").interactable);
		SetPref("HighScore", 100);
		Restart();
		Assert.Equal(120, Find<Text>("HighScoreLabel").fontSize);
		SetPref("HighScore", 1000);
		// Ads-free disables RemoveAds and plays the Soda trigger. With every game installed, the
		// promo button has no sprite.
		SetPref("AdsFree", 1);
		Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", AllPromoGames);
		Restart();
		Assert.Equal("1000", Find<Text>("HighScoreLabel").text);
		Assert.Equal(100, Find<Text>("HighScoreLabel").fontSize);
		Assert.False(Find<Button>("RemoveAds").interactable);
		Assert.True(Printed("[Animator] MainMenu Soda"));
		Assert.Null(Find<Image>("PromoGame").sprite);
	}

	[Fact]
	public void PopsCountToTheirIntervalAndReturnsCausedByAnAdAreNotCounted()
	{
		Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", AllPromoGames);
		Boot();
		AdsManager ads = Find<AdsManager>("AdsManager");
		for (int i = 1; i <= 3; i++) {
			// The first three calls count C up to 3. The fourth shows the interstitial and resets
			// C to 0.
			ads.ShowInterstitial(AdsManager.POPs.C);
			Assert.Equal(i, GetPref("C"));
		}
		Assert.False(Printed("Call for Promotion C"));
		ads.ShowInterstitial(AdsManager.POPs.C);
		Assert.True(Printed("[Flurry] Call for Promotion C"));
		Assert.True(Printed("[Heyzap] interstitial show"));
		Assert.Equal(0, GetPref("C"));
		Run("frames 2");
		// The return from the ad is absorbed; the next one counts.
		Run("pause", "resume", "frames 40");
		Assert.Equal(0, GetPref("B"));
		Run("pause", "resume", "frames 40");
		Assert.Equal(1, GetPref("B"));
		// A set leave-app flag is cleared instead of counting the pop.
		SetPref("OutFromAppForActions", 1);
		ads.ShowInterstitial(AdsManager.POPs.C);
		Assert.Equal(0, GetPref("OutFromAppForActions"));
		Assert.Equal(0, GetPref("C"));
		// Ads-free stops the pop from counting.
		SetPref("AdsFree", 1);
		ads.ShowInterstitial(AdsManager.POPs.C);
		Assert.Equal(0, GetPref("C"));
	}

	[Fact]
	public void APriorityThatIsNotANumberOrAnUnknownProviderFallsBack()
	{
		Boot();
		GameObject ads = Engine.Find("AdsManager");
		foreach (string csv in new[] { "Provider,Priority\nInMobi,first", "Provider,Priority\nAdMob,1" }) {
			// Cleared so the check sees only this read's output. Toggling the object makes it read
			// the priorities again.
			Engine.Lines.Clear();
			Assert.Equal(0, LoadCsvToDB.ParseAndInsert(csv, "InterstitialPriority"));
			ads.SetActive(false);
			ads.SetActive(true);
			Assert.True(Printed("[LogError] Priority parsing for interstitial failed"));
		}
	}

	[Fact]
	public void CsvLinesSplitOutsideQuotesIntoSqlLiterals()
	{
		List<List<string>> lines = new List<List<string>>();
		IEnumerator<List<string>> csv = CSVReader.CsvEnumerat("name,1.5,null,\"a, b\"\r\n\"q\"\tNULLABLE,x\r\n\r\nlast");
		while (csv.MoveNext()) {
			lines.Add(csv.Current);
		}
		// Text is quoted and numbers stay bare. A tab also splits fields, null and NULLABLE become
		// null, a comma inside quotes stays in the field, and an empty line gives an empty list.
		Assert.Equal(L("\"name\"", "1.5", "null", "\"a, b\""), lines[0]);
		Assert.Equal(L("\"q\"", "null", "\"x\""), lines[1]);
		Assert.Empty(lines[2]);
		Assert.Equal(L("\"last\""), lines[3]);
		// A lone carriage return also ends a line, so the second line is b.
		csv = CSVReader.CsvEnumerat("a\rb");
		Assert.True(csv.MoveNext() && csv.MoveNext());
		Assert.Equal(L("\"b\""), csv.Current);
	}

	[Fact]
	public void FormaterPlacesNamesAndLiteralsAsGiven()
	{
		SQLFormater table = new SQLFormater("T");
		Assert.Equal("PRAGMA table_info(T)", table.FormatPragma());
		Assert.Equal("SELECT * FROM T", table.FormatSelect());
		// With no values, FormatInsert returns empty. With a value count that differs from the
		// header count, both insert and update return empty.
		Assert.Equal(string.Empty, table.FormatInsert());
		Assert.Equal(string.Empty, table.FormatCreateTable());
		table._values = L("\"a\"", "1");
		Assert.Equal("INSERT INTO T VALUES (\"a\", 1)", table.FormatInsert());
		table._columnHeaders = L("\"Name\"", "Count");
		Assert.Equal("SELECT \"Name\", Count FROM T", table.FormatSelect());
		Assert.Equal("INSERT INTO T (\"Name\", Count) VALUES (\"a\", 1)", table.FormatInsert());
		Assert.Equal("UPDATE T SET \"Name\" = \"a\", Count = 1", table.FormatUpdate());
		Assert.Equal("CREATE TABLE T (\"Name\", Count)", table.FormatCreateTable());
		Assert.Equal("DELETE FROM T", table.FormatDelete());
		Assert.Equal("DROP TABLE T", table.FormatDrop());
		Assert.Equal("ALTER TABLE T RENAME TO U", table.FormatAlterTableName("U"));
		table._values = L("1");
		Assert.Equal(string.Empty, table.FormatInsert());
		Assert.Equal(string.Empty, table.FormatUpdate());
	}

	[Fact]
	public void DalRefusesMissingTablesBadFormatsAndSqlErrors()
	{
		Boot();
		SQLFormater table = new SQLFormater("Scores");
		table._columnHeaders = L("Name");
		table._values = L("\"a\"");
		// Before the table exists, each call returns null or false.
		Assert.Null(DAL.Select(table));
		Assert.Null(DAL.GetTableHeaders(table));
		Assert.False(DAL.Insert(table));
		Assert.False(DAL.Update(table));
		Assert.False(DAL.Delete(table));
		Assert.False(DAL.DropTable(table));
		Assert.False(DAL.AlterTableName(table, "Other"));
		Assert.True(DAL.CreateTable(table));
		// A second create fails because the table already exists.
		Assert.False(DAL.CreateTable(table));
		Assert.Equal(L("Name"), DAL.GetTableHeaders(table));
		Assert.True(DAL.Insert(table));
		SQLFormater wrongColumn = new SQLFormater("Scores");
		wrongColumn._columnHeaders = L("Missing");
		wrongColumn._values = L("1");
		// An unknown column makes the insert return false and log the exception.
		Assert.False(DAL.Insert(wrongColumn));
		Assert.True(Printed("exception caught"));
		table._values = null;
		// Null values fail in formatting, before any SQL runs.
		Assert.False(DAL.Insert(table));
		Assert.True(Printed("Error while formatin Insert"));
		// After the rename, the earlier row is found under the new name.
		Assert.True(DAL.AlterTableName(table, "Renamed"));
		Assert.Equal("a", DAL.FreeSQLQuery("SELECT Name FROM Renamed")[0]["Name"]);
	}

	[Fact]
	public void PosterOrderStartsAgainAfter72HoursAndNothingShowsWhenAllAreInstalled()
	{
		// A stored position of 2 with a reset 71 hours ago continues to game three. At 73 hours
		// the order starts again at game one.
		PlayerPrefs.SetInt("Priority", 2);
		PlayerPrefs.SetString("LastPosterReset", DateTime.UtcNow.AddHours(-71).ToString());
		Boot();
		Find<PosterLoader>("PosterLoader").showInterstitial();
		Assert.Equal("GameThree_v", Find<Image>("Poster").sprite.name);
		PlayerPrefs.SetString("LastPosterReset", DateTime.UtcNow.AddHours(-73).ToString());
		Restart();
		Find<PosterLoader>("PosterLoader").showInterstitial();
		Assert.Equal("GameOne_v", Find<Image>("Poster").sprite.name);
		// With every game installed, no poster is offered and a log line says so.
		Environment.SetEnvironmentVariable("INSTALLED_PACKAGES", AllPromoGames);
		Assert.False(Find<PosterLoader>("PosterLoader").hasInterstitial());
		Assert.True(Printed("[Log] User has all games :)"));
	}

	[Fact]
	public void StagesChangeAtTheirTimesAndTheMarkerFallsOnceTheBestIsBeaten()
	{
		// With a best of 1, the marker stays at height 5 at frame 102 and has fallen by frame 222,
		// once the score passes it.
		SetPref("HighScore", 1);
		Boot();
		Run("send Play PlayBtnClicked", "frames 2");
		LineMovementScript game = Find<LineMovementScript>("Game");
		Transform marker = Engine.Find("HighScoreCanvas").transform;
		Run("frames 100");
		Assert.Equal(5f, marker.position.y);
		Run("frames 120");
		Assert.True(marker.position.y < 5f);
		Run("frames 100");
		// Counting from the click, gate is 1 at frame 322, 2 at 342, 3 at 672, 4 at 1572 and back
		// to 3 at 2472. The label color is set by frame 372.
		Assert.Equal(1, game.gate);
		Run("frames 20");
		Assert.Equal(2, game.gate);
		Run("frames 30");
		Color32 label = Find<Text>("ScoreLabel").color;
		Assert.Equal(new Color32(0, 173, 238, 153), label);
		Run("frames 300");
		Assert.Equal(3, game.gate);
		Run("frames 900");
		Assert.Equal(4, game.gate);
		Run("frames 900");
		Assert.Equal(3, game.gate);
	}

	[Fact]
	public void ScoreLabelShrinksAtThreeDigits()
	{
		Boot();
		Run("send Play PlayBtnClicked", "frames 2");
		FramesUntilScore("99");
		// Two digits use size 250, and three use 200.
		Assert.Equal(250, Find<Text>("ScoreLabel").fontSize);
		FramesUntilScore("100");
		Assert.Equal(200, Find<Text>("ScoreLabel").fontSize);
	}

	[Fact]
	public void TheFifthFinishedGameOpensTheRatePageOnce()
	{
		const string rateUrl = "[OpenURL] https://play.google.com/store/apps/details?id=com.example.game";
		// Starting the counter at 3, the first game makes it 4 without opening the page. The next
		// game opens it and sets -1, and the third does not open it again.
		Prefs.setRateUs(3);
		Boot();
		Run("send Play PlayBtnClicked", "frames 150", "hit", "frames 40");
		Assert.Equal(4, Prefs.getRateUs());
		Assert.False(Printed(rateUrl));
		for (int game = 0; game < 2; game++) {
			Run("send GameOver PlayPressed", "frames 150", "hit", "frames 40");
		}
		Assert.Equal(1, Count(rateUrl));
		Assert.Equal(-1, Prefs.getRateUs());
	}
}
