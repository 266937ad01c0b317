/*
 * Loads the level, batch and enemy configs from rows of strings, as their ReSetData methods take
 * them, and checks two things. A level row's batch list resolves through the batch config in the
 * order the level gives. Decimals written with a dot parse the same under a culture whose decimal
 * separator is a comma.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class ConfigTests
{
    [Fact]
    public void LevelResolvesItsBatchesThroughTheBatchConfig()
    {
        var go = new GameObject("ConfigManager");
        var cm = go.AddComponent<ConfigManager>();
        cm.levelConfig = ScriptableObject.CreateInstance<LevelConfig>();
        cm.batchConfig = ScriptableObject.CreateInstance<BatchConfig>();
        // Level 1 lists batch 2 before batch 1. Index 0 must therefore give batch 2 (hp 20) and
        // index 1 batch 1 (hp 10), which shows the level keeps its own order rather than sorting
        // by id.
        cm.levelConfig.ReSetData(null, new List<List<string>> { new List<string> { "1", "[2,1]" } });
        cm.batchConfig.ReSetData(null, new List<List<string>>
        {
            new List<string> { "1", "10", "0.1", "[1,2]", "[3,4]", "[0.5,0.5]" },
            new List<string> { "2", "20", "0.2", "[1,2]", "[3,4]", "[1]" },
        });
        var level = cm.levelConfig.GetLevelInfo(1);
        Assert.Equal(20, level.GetBatchInfo(0).enemyHpCount);
        Assert.Equal(10, level.GetBatchInfo(1).enemyHpCount);
        Assert.Equal(new List<float> { 0.5f, 0.5f }, level.GetBatchInfo(1).sizeProbability);
    }

    [Fact]
    public void ConfigsReadDottedDecimalsUnderACommaLocale()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE writes 0.2 as 0,2, so a culture-bound parse would misread these rows. The finally
        // block puts the old culture back even when an assert fails, so later tests run under
        // their usual culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var config = ScriptableObject.CreateInstance<EnemyConfig>();
            config.ReSetData(null, new List<List<string>> { new List<string> { "0", "EnemyNormal", "0", "10", "0.2", "0.4", "1.7" } });
            Assert.Equal((0.2f, 0.4f, 1.7f), (config.infos[0].speed, config.infos[0].maxSpeed, config.infos[0].size));
            var batch = ScriptableObject.CreateInstance<BatchConfig>();
            batch.ReSetData(null, new List<List<string>> { new List<string> { "1", "10", "0.1", "[1,2]", "[3,4]", "[0.5,0.5]" } });
            Assert.Equal((0.1f, 0.5f), (batch.infos[0].propProbability, batch.infos[0].sizeProbability[0]));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }
}
