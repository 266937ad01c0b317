/*
 * Exposes one reference per configuration asset through the scene singleton, giving other code one
 * shared place to read configs.
 */
using UnityEngine;

public class ConfigManager : MonoSingleton<ConfigManager>
{
    public EnemyConfig enemyConfig;
    public WingmanConfig wingmanConfig;
    public LevelConfig levelConfig;
    public BatchConfig batchConfig;
    public SkillConfig skillConfig;
    public PlaneConfig planeConfig;
    public AchievementConfig achievementConfig;
    public TaskConfig taskConfig;
}
