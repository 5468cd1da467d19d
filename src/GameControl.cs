/// <summary>
/// The run's shared state: the chosen bike, score, coins, boost and speed limits, the traffic
/// distances and the pref keys. Speed is the bike's limit; traffic is placed from 100 on.
/// </summary>
public class GameControl {

    public static string PlayerBike = "HayabusaBike";
    public static bool isBoosted;
    public static int score;
    public static int coins;
    public static float Speed = StartSpeed;
    public static float aiSpeedLimit = 60;
    public static float distanceToCover = 100;
    public static float destroyAfterDistance = 30;
    public static string ActiveTrack = "HighwayTile1";
    public static string BEST_SCORE_KEY = "BestScore";
    public static string COINS_KEY = "TotalCoins";

    private const float StartSpeed = 130;
    // Below 240, where the fastest traffic band of PlayerBike_Script starts.
    private const float TopSpeed = 220;
    private static GameControl instance;
    public bool isCrashed;

    public static GameControl GetInstance()
    {
        if (instance == null)
            instance = new GameControl();
        return instance;
    }

    public virtual void AddScore()
    {
        score++;
    }

    public virtual void AddCoins(int amount)
    {
        coins += amount;
    }

    public static void SetSpeedLimits(float amount)
    {
        Speed = System.Math.Min(Speed + amount, TopSpeed);
    }

    public static void ResetGameData()
    {
        isBoosted = false;
        score = 0;
        coins = 0;
        Speed = StartSpeed;
        ActiveTrack = "HighwayTile1";
    }
}
