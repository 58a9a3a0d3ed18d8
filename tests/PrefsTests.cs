/*
 * Checks that PlayerPrefsExt keeps typed values and arrays through a save and reload of the prefs
 * file. It also checks that reading a missing key stores the default and reports it through
 * onPrefChanged, and that a reload reports every stored value again. ReloadPrefsFile carries out
 * the save and reload, and the order of its calls matters. Each test starts with TestHost.Boot,
 * which deletes the prefs file unless keepPrefs is set, so keys from earlier tests are absent.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Key = PlayerPrefsExt.PrefKeys;

namespace Game.Tests
{
	public class PrefsTests
	{
		/// <summary>
		/// Save runs first so the values just set are in the file that Reload reads. LoadPrefs runs
		/// last so that PlayerPrefsExt's values, and the announcements the second test counts, come
		/// from the reloaded file.
		/// </summary>
		static void ReloadPrefsFile()
		{
			PlayerPrefs.Save();
			PlayerPrefs.Reload();
			PlayerPrefsExt.LoadPrefs();
		}

		[Fact]
		public void TypedValuesAndArraysAreKeptAcrossAReloadOfThePrefsFile()
		{
			TestHost.Boot();
			PlayerPrefsExt.SetInt(Key.XP, 42);
			PlayerPrefsExt.SetFloat(Key.EnergyAmount, 2.75f);
			// 17000000001234 is far above the int limit of 2147483647, so only a full 64-bit round
			// trip gives this value back.
			PlayerPrefsExt.SetLong(Key.EnergyTime, 17000000001234L);
			PlayerPrefsExt.SetBool(Key.Music, false);
			PlayerPrefsExt.Set(Key.Achievement20, 12.5);
			PlayerPrefsExt.SetEnumArray(Key.Abilities, new[] { GameManager.PlayerAbilities.Nothing, GameManager.PlayerAbilities.Canister3 });
			PlayerPrefsExt.SetEnumArray(Key.Achievement21, new[] { 3, 1, 4 });
			// Empty arrays of both kinds are stored too, so the reads below can show they come
			// back empty rather than null.
			PlayerPrefsExt.SetEnumArray(Key.Achievement23, new GameManager.PlayerAbilities[0]);
			PlayerPrefsExt.SetEnumArray(Key.Achievement24, new int[0]);

			ReloadPrefsFile();

			Assert.Equal(42, PlayerPrefsExt.GetInt(Key.XP, 0));
			Assert.Equal(2.75f, PlayerPrefsExt.GetFloat(Key.EnergyAmount, 0f));
			Assert.Equal(17000000001234L, PlayerPrefsExt.GetLong(Key.EnergyTime, 0L));
			Assert.False(PlayerPrefsExt.GetBool(Key.Music, true));
			Assert.Equal(12.5, PlayerPrefsExt.Get(Key.Achievement20, 0.0));
			Assert.Equal(new[] { GameManager.PlayerAbilities.Nothing, GameManager.PlayerAbilities.Canister3 },
				PlayerPrefsExt.GetEnumArray<GameManager.PlayerAbilities>(Key.Abilities));
			// The int array was written through SetEnumArray and is read back through
			// GetArray<int>, so the two calls must agree on the stored form.
			Assert.Equal(new[] { 3, 1, 4 }, PlayerPrefsExt.GetArray<int>(Key.Achievement21));
			Assert.Empty(PlayerPrefsExt.GetEnumArray<GameManager.PlayerAbilities>(Key.Achievement23));
			Assert.Empty(PlayerPrefsExt.GetArray<int>(Key.Achievement24));
			// A value that no longer parses gives the default instead of failing.
			PlayerPrefsExt.Set(Key.Achievement22, "not a bool");
			// Neither GetBool nor the double Get can parse the stored text, so each returns the
			// default it was given: true and 7.5.
			Assert.True(PlayerPrefsExt.GetBool(Key.Achievement22, true));
			Assert.Equal(7.5, PlayerPrefsExt.Get(Key.Achievement22, 7.5));
		}

		[Fact]
		public void AMissingKeySavesItsDefaultAndEveryStoredOrLoadedValueIsAnnounced()
		{
			TestHost.Boot();
			var changes = new List<string>();
			// The handler is kept in a variable so the finally block can remove it. onPrefChanged
			// is reached through the type, so a handler left on it would keep adding to this list
			// during later tests.
			PlayerPrefsExt.PrefChanged record = (key, value) => changes.Add(key + "=" + value);
			PlayerPrefsExt.onPrefChanged += record;
			try
			{
				// Boot deleted the prefs file, so the key is absent and the read below must fall
				// back to its default.
				Assert.False(PlayerPrefs.HasKey("Achievement20"));
				// Reading the missing key returns 7, saves it, and raises exactly one change,
				// "Achievement20=7".
				Assert.Equal(7, PlayerPrefsExt.GetInt(Key.Achievement20, 7));
				Assert.Equal(new[] { "Achievement20=7" }, changes);
				// The saved default wins over a later default, and reading it announces nothing.
				Assert.Equal(7, PlayerPrefsExt.GetInt(Key.Achievement20, 9));
				Assert.Single(changes);
				Assert.Equal(1.5f, PlayerPrefsExt.GetFloat(Key.Achievement21, 1.5f));
				Assert.Equal("x", PlayerPrefsExt.Get(Key.Achievement22, "x"));

				// Arrays have no default: nothing is saved for them.
				Assert.Null(PlayerPrefsExt.GetArray<int>(Key.Achievement23));
				Assert.Empty(PlayerPrefsExt.GetEnumArray<GameManager.PlayerAbilities>(Key.Achievement24));
				// Missing arrays read as null from GetArray and as empty from GetEnumArray, and
				// neither read writes a key.
				Assert.False(PlayerPrefs.HasKey("Achievement23") || PlayerPrefs.HasKey("Achievement24"));

				changes.Clear();
				// After the reload, every key saved above is announced again, including defaults
				// that were only read. Contains is used because the reload may also announce other
				// keys.
				ReloadPrefsFile();
				Assert.Contains("Achievement20=7", changes);
				Assert.Contains("Achievement21=1.5", changes);
				Assert.Contains("Achievement22=x", changes);
				Assert.DoesNotContain(changes, c => c.StartsWith("Achievement23") || c.StartsWith("Achievement24"));
			}
			finally { PlayerPrefsExt.onPrefChanged -= record; }
		}
	}
}
