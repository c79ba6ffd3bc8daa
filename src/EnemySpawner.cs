/*
 * Populates the level when ObjectSpawner raises OnSpawned. On a boss level it places the boss
 * first, and below hard difficulty it stops there. Otherwise it spawns numOfEnemies plus
 * MapGenerator.enemyCount enemies, each a random prefab at a random grid position with a random
 * heading, all parented here.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject bossPrefab;
    [SerializeField]
    private List<GameObject> enemies;
    [SerializeField]
    private int numOfEnemies = 10;
    [SerializeField]
    private int around = 2;
    private void OnEnable()
    {
        ObjectSpawner.OnSpawned += Spawn;
    }
    private void OnDisable()
    {
        ObjectSpawner.OnSpawned -= Spawn;
    }

    public void Spawn()
    {
        if (LevelManager.IsBossLevel)
        {
            Instantiate(bossPrefab, ObjectSpawner.grid.GetRandomPosition(around, true), Quaternion.identity, transform);
            // Compares enum order, so any difficulty declared before hard gets only the boss.
            if (DataManager.Instance.PlayerOptions.difficulty < Difficulty.hard)
                return;
        }
        
        Debug.Log("Spawning " + numOfEnemies + " enemies + " + MapGenerator.enemyCount + " from last level.");

        // E.g. 10 plus 3 carried over gives 13 enemies.
        for (int i = 0; i < numOfEnemies + MapGenerator.enemyCount; i++)
        {
            int rndIndex = Utils.RandomInt(0, enemies.Count);
            SpawnEnemy(rndIndex);
        }
    }

    private void SpawnEnemy(int rndIndex)
    {
        Vector3 position = ObjectSpawner.grid.GetRandomPosition(around, true);
        Quaternion rotation = Quaternion.Euler(0, Utils.RandomInt(0, 360), 0);
        Instantiate(enemies[rndIndex], position, rotation, transform);
    }
}
