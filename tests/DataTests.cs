/*
 * Checks the CSV-backed tables. The first test loads each DB class and spot-checks one parsed
 * value per table, including a null field and a nested spec field. The second writes two loaded
 * tables back out with CSVLoader.ToCSV into a temporary folder, points Resources.root there and
 * reads them back. The try/finally restores Resources.root so later tests read the shipped data
 * again.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The data tables load through the game's DB classes, and CSVLoader.ToCSV is their inverse.
public class DataTests : GameTest
{
    [Fact]
    public void EveryTableLoadsThroughItsDBClass()
    {
        WeaponDB.Load();
        AttackDB.Load();
        MonsterDB.Load();
        ConsumableDB.Load();
        AccessoryDB.Load();
        FloorDB.Load();
        ShopDB.Load();
        EnemySpawnDB.Load();
        DialogueDB.Load();
        ItemDescriptionDB.Load();

        // Each assert reads one value from a known row. The missing left-hand model must parse as
        // null.
        Assert.Equal("giantSword", WeaponDB.dictionary["sword"].weaponType);
        Assert.Null(WeaponDB.dictionary["sword"].leftHandModel);
        Assert.Equal(3f, AttackDB.dictionary["basic"].knockBack);
        Assert.Equal(60f, MonsterDB.dictionary["skeleton"].maxHP);
        Assert.Equal(20f, MonsterDB.dictionary["sword0"].damage);
        Assert.Equal("Potion", ConsumableDB.dictionary["potion"].type);
        Assert.Equal(2f, AccessoryDB.dictionary["belt"].spec.damage);
        Assert.Equal(new[] { 2, 2 }, FloorDB.list[1].roomCountPerZone);
        Assert.Equal(0.5f, ShopDB.dictionary["dungeon"][1].rate);
        Assert.Contains(EnemySpawnDB.list, s => s.floor == "dungeon" && s.name == "skeleton" && s.max == 4);
        Assert.True(DialogueDB.list.Count(d => d.key == "intro") >= 2);
        Assert.Equal("Sword", ItemDescriptionDB.dictionary["sword"].name);
        // LangDB and SkillTextDB are read here without a Load call of their own.
        Assert.Equal("<quad class=\"btn_use\"> Go down the stairs", LangDB.dictionary["toNextFloor"]);
        Assert.Equal("Survive a deadly blow once.", SkillTextDB.dictionary["StrongWill"].text);
    }

    [Fact]
    public void ToCSVWritesATableThatLoadsBackTheSame()
    {
        // One table has a row type and the other string values, so both kinds of column mapping go
        // through the round trip.
        var weapons = CSVLoader.LoadDictionary<WeaponData>("Data/WeaponSheet");
        var words = CSVLoader.LoadDictionary<string>("Data/Lang/word_En");
        string root = Resources.root;
        // The folder is the same on every run, and the files are overwritten each time.
        string copy = Path.Combine(Path.GetTempPath(), "game-tests", "csv");
        Directory.CreateDirectory(Path.Combine(copy, "Data"));
        File.WriteAllText(Path.Combine(copy, "Data", "Weapons.csv"), CSVLoader.ToCSV<WeaponData>(weapons));
        File.WriteAllText(Path.Combine(copy, "Data", "Words.csv"), CSVLoader.ToCSV(words));
        try
        {
            Resources.root = copy;
            // Assert.Equal compares the dictionaries key by key, so any field ToCSV drops or
            // changes fails here.
            Assert.Equal(weapons, CSVLoader.LoadDictionary<WeaponData>("Data/Weapons"));
            Assert.Equal(words, CSVLoader.LoadDictionary<string>("Data/Words"));
        }
        finally
        {
            Resources.root = root;
        }
    }
}
