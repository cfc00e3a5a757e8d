/// <summary>
/// One stage of the 2048 battle: board layout, goal, moves, spawning, star scores and loots.
/// </summary>
public struct BelviriaLevelData
{
	/// <summary>
	/// What the stage asks for: reach tileValue (Score2048), collect count diamonds, or
	/// clear count obstacles of obstacleType.
	/// </summary>
	public struct GoalData
	{
		public HGC.GoalType goalType;
		public HGC.LevelObstacle obstacleType;
		public int tileValue;
		public int count;
	}

	public string levelID;
	public GoalData goalData;
	public BelviriaMaterialLootsData[] loots;
	// Scores for one, two and three stars, lowest first.
	public int[] starScores;
	public int totalMove;
	public int totalSpawnRandomTile;
	public HGC.LevelSpawnMode spawnMode;
	public int minSpawnModeSequence;
	public int maxSpawnModeSequence;
	// Board layout: grid rows joined by '~' (cells by ',', 0 = hole); tile and obstacle rows
	// joined by '^', cells by ','; a tile cell is "value~type", an obstacle cell "type[:health]".
	public string mapGridData;
	public string mapTileData;
	public string mapObstacleData;
}
