// Rules of RaceManager's competitors and positions, and of Combo_Handler's stunt combos.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceManagerRuleTests : GameTest
{
	/// <summary>
	/// The character placed in each competitor slot.
	/// </summary>
	static int[] Characters()
	{
		return Enumerable.Range(0, RaceManager.MAX_COMPETITORS).Select(RaceManager.getCharacterForCompetitor).ToArray();
	}

	[Fact]
	public void PlayerVehicleTakesSlotZeroAndTheOthersAreShuffled()
	{
		PlayerPrefs.SetInt("cached_vehicle_id", 3);
		var orders = new HashSet<string>();
		for (int seed = 1; seed <= 8; seed++)
		{
			// Each seed may shuffle the other characters differently; the player's always stays in
			// slot 0.
			Random.seed = seed;
			RaceManager.resetVehicle();
			int[] characters = Characters();
			Assert.Equal(3, characters[0]);
			// The slots hold 0 to 5 once each.
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, characters.OrderBy(c => c));
			Assert.Equal(0, RaceManager.getCompetitorForCharacter(3));
			orders.Add(string.Join(",", characters));
		}
		Assert.True(orders.Count > 1, "the other characters are always in the same order");

		// A bonus vehicle (past the six racers) takes slot 0; character 0 then sits out and counts as last.
		PlayerPrefs.SetInt("cached_vehicle_id", 7);
		RaceManager.resetVehicle();
		Assert.Equal(7, RaceManager.getCharacterForCompetitor(0));
		// A vehicle past the six racers takes slot 0, so character 0 has no slot and reads as -1.
		Assert.Equal(-1, RaceManager.getCompetitorForCharacter(0));
		Assert.Equal(RaceManager.MAX_COMPETITORS - 1, RaceManager.getPositionForCompetitor(-1));
	}

	[Fact]
	public void PositionsRankByDistanceWithTiesSplit_AndReadAsOrdinals()
	{
		RaceManager.resetVehicle();
		// The two at 20 take positions 0 and 1 in either order, 10 gives 2, 5 gives 3, and the two
		// at 0 take 4 and 5.
		float[] distances = { 10, 20, 20, 5, 0, 0 };
		for (int i = 0; i < distances.Length; i++) RaceManager.registerDistanceForCompetitor(i, distances[i]);
		RaceManager.recalculatePositions();
		int[] p = Enumerable.Range(0, 6).Select(RaceManager.getPositionForCompetitor).ToArray();
		Assert.Equal(new[] { 0, 1 }, new[] { p[1], p[2] }.OrderBy(x => x));
		Assert.Equal(2, p[0]);
		Assert.Equal(3, p[3]);
		Assert.Equal(new[] { 4, 5 }, new[] { p[4], p[5] }.OrderBy(x => x));

		// Positions are zero-based: 0 reads as 1st.
		Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "5th", "6th", "7th", "8th" },
			Enumerable.Range(0, 8).Select(RaceManager.stringFromPosition));
	}
}

public class ComboRuleTests : GameTest
{
	/// <summary>
	/// Made by Build with its two labels, which the tests read.
	/// </summary>
	Combo_Handler combo;

	void Build()
	{
		Scene(() =>
		{
			combo = Make<Combo_Handler>("combo");
			combo.bonusText = Make<UILabel>("bonus_text", combo.transform);
			combo.bonusNumber = Make<UILabel>("bonus_number", combo.transform);
		});
	}

	[Fact]
	public void StuntsBuildTheComboTextAndScore()
	{
		Build();
		// Two backflips and a left roll are added over the wheelie, which stuntFinish closes
		// before the jump starts.
		combo.stuntRegister("Wheelie", 1.5f);
		combo.addBackFlip();
		combo.addBackFlip();
		combo.addLeftRoll();
		combo.stuntFinish();
		combo.stuntRegister("Jump", 2f);
		Engine.Frame();
		Assert.Equal("Backflip x 2 and Left Roll x 1 over Wheelie then\n" + TT.blue("Jump"), combo.bonusText.text);
		// Three tricks at 100 each plus the finished wheelie's 1.5 give 301.50; the running jump's
		// 2.00 is shown after the plus.
		Assert.Equal("301.50 + 2.00", combo.bonusNumber.text);
	}

	[Fact]
	public void ComboEnds2_28SecondsAfterTheLastStunt_AndTheNextStartsFromZero()
	{
		Build();
		combo.stuntRegister("Wheelie", 1f);
		combo.addBackFlip();
		// The front flip at 2 s restarts the combo's timer.
		Engine.Run(2f);
		combo.addFrontFlip();
		Engine.Run(2.25f);
		Assert.True(combo.isComboRunning);
		// At 2.25 s after the last stunt the combo still runs, with two flips counted and the
		// wheelie still running.
		Assert.Equal("200.00 + 1.00", combo.bonusNumber.text);
		Engine.Run(0.05f);
		// By 2.30 s it has ended.
		Assert.False(combo.isComboRunning);

		combo.stuntRegister("Jump", 2f);
		// A hit counts as a 100-point Smash, starting the new combo from zero.
		combo.addHit();
		Engine.Frame();
		Assert.Equal("100.00 + 2.00", combo.bonusNumber.text);
		Assert.Equal("Smash x 1 then\n" + TT.blue("Jump"), combo.bonusText.text);

		Engine.Run(2.5f); // a hit starts the next one, from zero too
		combo.addHit();
		combo.stuntRegister("Jump", 1f);
		Engine.Frame();
		// After the earlier combo ended, a new one counts only its own smash and jump.
		Assert.Equal("100.00 + 1.00", combo.bonusNumber.text);
	}
}
