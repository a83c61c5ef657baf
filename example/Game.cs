// The host's part of the engine: layer names (Unity's Tags and Layers settings), the scene build
// list, and a clean start in the menu.
using StandIn;

public static class Game
{
    public const int GroundLayer = 3, ObstacleLayer = 8, EnemyLayer = 9, IgnoreEnemyLayer = 10, BuldingLayer = 16;

    public static void Boot(string saveFolder = null)
    {
        Engine.Reset();
        if (saveFolder != null) Engine.SetDataPath(saveFolder);
        Engine.SetLayerName(GroundLayer, "Ground");
        Engine.SetLayerName(ObstacleLayer, "Obstacle");
        Engine.SetLayerName(EnemyLayer, "enemy");
        Engine.SetLayerName(IgnoreEnemyLayer, "Ignore Enemy");
        Engine.SetLayerName(BuldingLayer, "Bulding");
        Prefabs.Clear();
        Engine.RegisterScene(0, "Menu", MenuScene.Build);
        Engine.RegisterScene(1, "Level 1", () => LevelScene.Build(1));
        Engine.RegisterScene(2, "Level 2", () => LevelScene.Build(2));
        Engine.RegisterScene(3, "Range", RangeScene.Build);
        Engine.LoadScene(0);
        Engine.Frame();
    }
}
