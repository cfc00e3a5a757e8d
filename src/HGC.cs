/// <summary>
/// The game's shared enums. Numbers matter where the code casts, indexes or compares them;
/// enum fields of assets hold the number, and some names are saved or used as translation keys.
/// </summary>
namespace HGC
{
    public enum AbnormalStatus { }
    public enum AchievementCategory { }
    public enum AchievementCompletionMode { ProgressReset }
    public enum AchievementProgressMode { Incremental, IncrementalClamp, Decremental, CopyValue }
    public enum AchievementSeason { All, Daily }
    public enum AchievementTargetDisplayMode { }
    public enum AchievementType { Quest }

    /// <summary>
    /// How a bonus adds to an attribute. Names are saved in inventory strings.
    /// </summary>
    public enum AdditionalType { Number, Percentage, PercentageFrom }

    public enum BuildingType { House, Farm, Door, Others }
    public enum DialogLayout { StatusError, WarningYesNoExit }
    public enum DialogType { Confirm, TwoButtons }

    /// <summary>
    /// Index into a character's two equipment slots.
    /// </summary>
    public enum EquipmentCategory { Weapon = 0, Armor = 1 }

    public enum Expressions { }
    public enum GachaCategory { }
    public enum GachaRarity { }
    public enum GameEndType { SOLVED, OUT_OF_MOVES, STUCK, TIMES_UP, GIVE_UP }
    public enum GameMode { Adventure2048 }

    /// <summary>
    /// The value is also the tile type of the mission preview tile (CollectDiamonds = Diamond).
    /// </summary>
    public enum GoalType { Score2048 = 0, Obstacles = 2, GatherResource, DefeatBoss, CollectDiamonds = 5 }

    /// <summary>
    /// Ascending rarity. Runes start at 2; names are saved and are translation keys.
    /// </summary>
    public enum GradeTier { None = 0, Common = 1, Uncommon = 2, Rare = 3, Epic = 4, Legendary = 5 }

    /// <summary>
    /// Index into the hero info menu's tabs.
    /// </summary>
    public enum HeroMenuInfo { Information = 0, Status, Skill, Equipment, Runes, Reborn }

    public enum InventorySort { All, Name, Category, Rarity, Quantity }
    public enum ItemCategory { All, Equipment, VirtualCurrency }
    public enum ItemEffect { None }
    public enum ItemSource { Shop }
    public enum ItemSubCategory { All, Weapon, Armor, Headgear, Golds, Diamonds, Energy, VIP, InAppPurchase }

    /// <summary>
    /// World id is the value + 1. Names are saved.
    /// </summary>
    public enum LevelDifficulty { EASY = 0, MEDIUM = 1, HARD = 2 }

    /// <summary>
    /// Exactly four directions, numbered 0 to 3.
    /// </summary>
    public enum LevelMovementDirection { Up = 0, Down = 1, Right = 2, Left = 3 }

    /// <summary>
    /// The value is the index of the obstacle prefab and the number in level data (0 = none).
    /// Any matches every obstacle.
    /// </summary>
    public enum LevelObstacle { Any = -1, None = 0, Cell = 1, Tape = 2, TopWall = 3, BottomWall = 4, LeftWall = 5, RightWall = 6 }

    public enum LevelSpawnMode { RandomDefaultTilesOnly, RandomDiamondTilesOnly, Sequence, SequenceDiamond }

    /// <summary>
    /// Tile type, also the tile sprite index and the number in level data. 7 is unused.
    /// Any matches every tile type.
    /// </summary>
    public enum LevelTileTypeCombo
    {
        Any = -1,
        Normal = 0, Vertical = 1, Horizontal = 2, Cross = 3, Hammer = 4, Diamond = 5, Star = 6,
        HammerVertical = 8, HammerHorizontal = 9, HammerCross = 10,
        Rainbow = 11, RainbowVertical = 12, RainbowHorizontal = 13, RainbowCross = 14, RainbowStar = 15,
        RainbowHammer = 16, RainbowHammerVertical = 17, RainbowHammerHorizontal = 18, RainbowHammerCross = 19
    }

    public enum ObstacleSpreadMode { None, Plus, Cross, HorizontalOnly, VerticalOnly }
    public enum Personality { }
    public enum RandomTalkMode { BuildingHit }

    /// <summary>
    /// Names are saved with mail and shown with '_' as a space.
    /// </summary>
    public enum RewardSource { Daily_Login, VIP, SVIP }

    public enum RewardType { }
    public enum ShopCategory { Market }
    public enum ShopSource { }

    /// <summary>
    /// Index into the shop menu's tabs.
    /// </summary>
    public enum ShopSubCategory { Shops = 0, Decor = 1, Free = 2 }

    public enum Skill2048Category { Active, Passive }
    public enum Skill2048ExecuteMode { Auto, Manual, WithChoice }
    public enum Skill2048FieldType { ShuffleTiles, ReArrangeTiles, SwapAnyDesirableTiles }
    public enum Skill2048TileType { Any, SpawnTile, MultipleTheSmallestTile }
    public enum Skill2048Time { PreGame, PostGame, GameStuck }
    public enum Skill2048Type { SpawnTile, DestroyObstacle, Field, Movement, Score, Gold }
    public enum SkillCastDelay { }
    public enum SkillDelivery { Projectile }
    public enum SkillImpact { AbnormalStatusOnly, DamageAndAbnormalStatus }
    public enum SkillMode { Buff, Debuff, DamageOverTime, ContinuousDamage }
    public enum SkillTarget { }
    public enum SkillTargetMode { }
    public enum SkillType { Active, Passive }

    /// <summary>
    /// Stored as the "gameTutorial" pref, where 0 is done.
    /// </summary>
    public enum TutorialFlag { COMPLETED = 0 }

    public enum UnitAttackType { Physical, PhysicalRange, Magic, MagicMelee }

    /// <summary>
    /// Numbered 0 to N-1: a unit's base attributes are indexed by it. Names are saved and are
    /// translation keys.
    /// </summary>
    public enum UnitAttributes { HP, Attack, Defense, Magic, Speed }

    /// <summary>
    /// NONE: an item any class may use.
    /// </summary>
    public enum UnitClass { NONE, Warrior, Archer, Mage, Healer, Lancer, Gunslinger, Merchant }

    public enum UnitGender { }

    /// <summary>
    /// Names are the unit's animation names.
    /// </summary>
    public enum UnitState { idle, walk }

    /// <summary>
    /// The save keeps the number: 1 = VIP, 2 = SVIP.
    /// </summary>
    public enum VIPType { None = 0, VIP = 1, SVIP = 2, LIFETIME = 3 }

    public enum WeaponCategory { }
}
