/*
 * Launches the scene under three UI cultures and checks the loading text, the main-menu text, a
 * saved pref and the contest seed. It then switches the language at run time through Root.TXT.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The launch and the language switch.
/// </summary>
public class LaunchTests : GameTest
{
	[Theory]
	[InlineData("en-US", "Multiplayer sync ...", "Daily Contest")]
	[InlineData("fr-FR", "Synchro Multijoueurs ...", "Compétition du Jour")]
	[InlineData("zh-CN", "同步多人游戏 ...", "今日赛局")]
	public void LaunchShowsLoadingInTheSystemLanguageThenTheMainMenu(string culture, string syncing, string contest)
	{
		CultureInfo before = CultureInfo.CurrentUICulture;
		// The culture is set before Scene.Build so that the texts are chosen from it. The finally
		// block puts the old culture back for the tests that follow.
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		try
		{
			Gui = Scene.Build();
			// After a single frame the loading menu must already show and the main menu must not.
			EngineLoop.Frame();
			Assert.True(Shows("LoadingMenu"));
			Assert.False(Shows("MainMenu"));
			Assert.Equal(syncing, TextOf("LMTT"));
			RunUntil(() => Shows("MainMenu"));
			Assert.False(Shows("LoadingMenu"));
			Assert.Equal(contest, TextOf("MMEndlessNormalTT"));
			Assert.Equal(1, PlayerPrefs.GetInt("plr_rgtrd"));
			// Contest n is the n-th day since the Unix epoch.
			Assert.Equal(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 + 1, Root.Game.LevelSeed);
		}
		finally
		{
			CultureInfo.CurrentUICulture = before;
		}
	}

	[Fact]
	public void SwitchingToChineseShrinksTheFontsOnceAndUnknownCodesFallBackToEnglish()
	{
		Launch();
		Text title = GameObject.Find("MMEndlessNormalTT").GetComponent<Text>();
		// Starting from 20 makes the shrink visible: Chinese sets 15, three quarters of 20.
		title.fontSize = 20;
		Root.TXT.setCurrentLn("CN");
		Assert.Equal("今日赛局", title.text);
		Assert.Equal(15, title.fontSize);
		Root.TXT.setCurrentLn("FR");
		Assert.Equal("Compétition du Jour", title.text);
		// An unknown code leaves "US" as the current language and the English text.
		Root.TXT.setCurrentLn("XX");
		Assert.Equal("US", Root.TXT.getCurrentLn());
		Assert.Equal("Daily Contest", title.text);
	}
}
