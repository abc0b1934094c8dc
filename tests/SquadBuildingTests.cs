/*
 * Exercises squad-building challenges: opening the STARTING XI challenge, placing cards into
 * formation slots, submitting against each requirement, and the reward and completion marks that
 * survive a restart. StartWithCards saves a card collection and restarts on the same folder,
 * because the squad screens work from the saved collection. Submit drives SquadManager directly
 * rather than by clicks, and counts the rejection toast, so each assertion checks one rule. Tile
 * finds a challenge tile by name in the squad grid.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

public class SquadBuildingTests
{
    /// <summary>
    /// Slot names of formation 0 in placement order; card i of a squad list goes to Slots[i].
    /// </summary>
    static readonly string[] Slots = { "GK", "LB", "LCB", "RCB", "RB", "LM", "LCM", "RCM", "RM", "LST", "RST" };

    /// <summary>A collection of the given cards, saved, then a restart on it.</summary>
    static string StartWithCards(IEnumerable<RoundData> cards)
    {
        string folder = Game.Start();
        // The cards are saved first; Game.Start(folder) then restarts on the same folder so the
        // saved file is the one loaded.
        SaveLoadCards.instance.cardToSave.AddRange(cards);
        SaveLoadCards.instance.Save();
        return Game.Start(folder);
    }

    static GameObject Tile(string name) => SquadManager.instance.squad_grid.transform.Find(name).gameObject;

    [Fact]
    public void StartingElevenIsCompletedAndPaysItsPack()
    {
        Game.Start();
        // With no saved cards, opening STARTING XI is refused with the 11-player toast.
        Assert.Contains("[toast] You need to have atleast 11 players saved.", Game.Play("call MainMenyManager.OpenSquadBuilding", "click UIRoot/squad_building/squad_grid/STARTING XI"));

        // Twelve cards are saved so eleven can fill the squad and one is left over for the My
        // Cards check.
        string folder = StartWithCards(PlayerGenerator.instance.allRoundData.Take(12));
        RoundData[] eleven = SaveLoadCards.instance.cardToSave.ToArray();
        Game.Play("call MainMenyManager.OpenSquadBuilding", "click UIRoot/squad_building/squad_grid/STARTING XI", "wait 1",
            "click UIRoot/squadDraft/4-4-2(Clone)/GK", "wait 1", "click UIRoot/myCards/playerGrid/" + eleven[0].Id, "wait 1");
        // Placing the keeper fills the challenge's requirement list and the rating label.
        Assert.Equal(" - Min. Team Chemistry : 80", SquadManager.instance.req_grid.transform.GetChild(0).GetComponent<UILabel>().text);
        Assert.Equal("84", SquadManager.instance.ratingLabel.text);

        // Switching the placed keeper lists him once; going back without a pick keeps him.
        Game.Play("click UIRoot/squadDraft/4-4-2(Clone)/GK#1", "wait 1");
        // Clicking a filled slot opens My Cards, and the placed keeper is listed there only once.
        Assert.True(MainMenyManager.instance.myCards.activeSelf);
        Assert.Single(FilterManager.instance.data, c => c.Id == eleven[0].Id);
        Game.Play("call MainMenyManager.SquadDraftFromMyCards", "call SquadManager.BackWithActiveDataSet");
        Assert.Single(SquadManager.instance.dataList);
        // Picking him again ends the switch; an empty slot opened and left adds nothing.
        Game.Play("click UIRoot/squadDraft/4-4-2(Clone)/GK#1", "wait 1", "click UIRoot/myCards/playerGrid/" + eleven[0].Id, "wait 1",
            "click UIRoot/squadDraft/4-4-2(Clone)/LB", "wait 1", "call MainMenyManager.SquadDraftFromMyCards", "call SquadManager.BackWithActiveDataSet");
        // Re-picking the keeper and leaving the empty LB slot still leaves one card in the draft.
        Assert.Single(SquadManager.instance.dataList);

        List<string> lines = new List<string>();
        // Fills slots 1-10 (LB to RST) with cards 1-10; each wait lets the screen change finish
        // before the next click.
        for (int i = 1; i < 11; i++)
            lines.AddRange(new[] { "click UIRoot/squadDraft/4-4-2(Clone)/" + Slots[i], "wait 1", "click UIRoot/myCards/playerGrid/" + eleven[i].Id, "wait 1" });
        // Submits, waits for the reward window and presses its continue button.
        lines.AddRange(new[] { "call SquadManager.Submit", "wait 3", "click UIRoot/squad_building/rewardWindow/rewardButtons/continue" });
        string shown = Game.Play(lines.ToArray());

        // No "hasn't met" toast means the squad was accepted.
        Assert.DoesNotContain("hasn't met", shown);
        Assert.Equal("100", SquadManager.instance.chemistryLabel.text);
        Assert.True(MainMenyManager.instance.packsPage.activeSelf);
        // The reward opens the packs page with a gold pack first. The tile's collider is turned
        // off so the finished challenge cannot be entered again.
        Assert.Equal("goldpack", PackManager.instance.pack_grid.transform.GetChild(0).GetComponent<UISprite>().spriteName);
        Assert.False(Tile("STARTING XI").GetComponent<BoxCollider>().enabled);

        // My Club's My Cards lists the collection less the squad's cards: the twelfth alone.
        Game.Play("call MainMenyManager.MyClub", "call MainMenyManager.MyCards", "call FilterManager.Load_PlayerData", "wait 1");
        Assert.Equal(new[] { eleven[11].Id }, SaveLoadCards.instance.dataObjects.Where(o => o.activeSelf).Select(o => o.name));

        // After a restart the tile shows its finished mark and stays disabled, while THE PUZZLER
        // is enabled.
        Game.Start(folder);
        Assert.True(Tile("STARTING XI").transform.Find("finished").gameObject.activeSelf);
        Assert.False(Tile("STARTING XI").GetComponent<BoxCollider>().enabled);
        Assert.True(Tile("THE PUZZLER").GetComponent<BoxCollider>().enabled);

        // A later challenge saved as finished too: after a restart both tiles are marked.
        SquadManager.instance.challenges[4].Finished = true;
        using (StreamWriter saved = new StreamWriter(Path.Combine(folder, "data_squad_challenge.txt")))
            new XmlSerializer(typeof(List<Challenge>)).Serialize(saved, SquadManager.instance.challenges);
        Game.Start(folder);
        Assert.All(new[] { "STARTING XI", "HYBRID MASTER" }, n => Assert.False(Tile(n).GetComponent<BoxCollider>().enabled));
    }

    /// <summary>
    /// Defaults that any eleven cards meet: rating and chemistry 0, at most 11 per nation and per
    /// league, and -1 distinct counts. Each call overrides one field to test one rule. The reward
    /// is 500 coins and a gold pack.
    /// </summary>
    static Challenge Rules(int rating = 0, int chemistry = 0, int players = 11, int nationCap = 11, int leagueCap = 11, int nations = -1, int leagues = -1)
        => new Challenge { RequirementsInfo = new string[0], min_TeamRating = rating, min_TeamChemistry = chemistry, players_in_squad = players,
            max_nation_same = nationCap, max_league_same = leagueCap, different_nations = nations, different_league = leagues,
            gold_reward = 500, sprite_name = "rules", pack_sprite_name = "goldpack", pack_id_func = "OpenGoldPackRegular" };

    /// <summary>Opens the draft for c, places the cards in formation 0's slots, submits; true when accepted.</summary>
    static bool Submit(Challenge c, IList<RoundData> squad)
    {
        // LoadDraft sets up the draft for c. SetActivePosition then picks a slot, and
        // SetPlayerSlot places the card in it.
        SquadManager.instance.LoadDraft(c);
        for (int i = 0; i < squad.Count; i++)
        {
            SquadManager.instance.SetActivePosition(Slots[i]);
            SquadManager.instance.SetPlayerSlot(squad[i]);
        }
        string shown = Game.Play("call SquadManager.Submit");
        // A rejected submit prints the toast exactly once and an accepted one not at all; Split's
        // piece count minus one counts occurrences.
        Assert.Equal(c.Finished ? 0 : 1, shown.Split("[toast] Your squad hasn't met all requirements.").Length - 1);
        return c.Finished;
    }

    [Fact]
    public void SubmitChecksEveryRequirement()
    {
        Game.Start();
        RoundData[] pool = PlayerGenerator.instance.allRoundData;
        // Ten of one club (England, Northmoor League, rated 84 on average) and one from another nation and league.
        RoundData other = pool.First(r => r.Nationality != "England" && r.League != "Northmoor League" && r.Club_Position == "ST");
        List<RoundData> squad = pool.Take(10).Append(other).ToList();
        string folder = StartWithCards(squad);
        // The squad is re-read from the saved collection, so the card objects are the ones the
        // game holds.
        squad = SaveLoadCards.instance.cardToSave.ToList();
        // Integer average rating; rating + 1 is the lowest minimum this squad misses.
        int rating = squad.Sum(r => r.Rating) / 11;

        // A playmaker at central midfield (a possible position, yellow), linked to a countryman on
        // the left, keeps the base chemistry 3.
        RoundData winger = squad.First(r => r.Club_Position == "LM");
        RoundData playmaker = pool.First(r => r.Nationality == winger.Nationality && r.League != winger.League && r.Club_Position == "CAM");
        SquadManager.instance.LoadDraft(Rules());
        SquadManager.instance.SetActivePosition("LM");
        SquadManager.instance.SetPlayerSlot(winger);
        SquadManager.instance.SetActivePosition("LCM");
        SquadManager.instance.SetPlayerSlot(playmaker);
        // (1, 0.92, 0.016, 1) is Unity's Color.yellow, the colour the LCM slot's label takes.
        Assert.Equal(new Color(1f, 0.92f, 0.016f, 1f), SquadManager.instance.formationList.First(s => s.name == "LCM").transform.GetChild(0).GetChild(0).GetComponent<UILabel>().color);
        Assert.Equal(3, playmaker.Chemistry);

        // Ten cards fail players_in_squad = 11.
        Assert.False(Submit(Rules(), squad.Take(10).ToList()));
        Assert.False(Submit(Rules(rating: rating + 1), squad));
        Assert.False(Submit(Rules(chemistry: 101), squad));
        // Ten cards share England, so a cap of 9 fails; the league cap below fails the same way.
        Assert.False(Submit(Rules(nationCap: 9), squad));
        Assert.False(Submit(Rules(leagueCap: 9), squad));
        // The squad has 2 nations and 2 leagues. Asking for 3 nations fails, and so does asking
        // for 1 league; the met challenge below asks for 2 and 2.
        Assert.False(Submit(Rules(nations: 3, leagues: 2), squad));
        Assert.False(Submit(Rules(nations: 2, leagues: 1), squad));
        // Caps of 10 admit the ten shared cards, and the rating minimum equals the squad's
        // average.
        Challenge met = Rules(rating: rating, nationCap: 10, leagueCap: 10, nations: 2, leagues: 2);
        Assert.True(Submit(met, squad));

        Game.Play("wait 3", "click UIRoot/squad_building/rewardWindow/rewardButtons/continue");
        Game.Start(folder);
        // The restart shows the challenge's 500-coin reward was saved.
        Assert.Equal(500, PlayerManager.instance.gold);
    }
}
