using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The tests share one engine world, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene as the example builds it, in a fresh world with its own data folder.</summary>
public static class World
{
    private static readonly TextWriter standardError = Console.Error;

    public static string Start(string scene, Action<string> prepareData = null, bool playing = true)
    {
        Console.SetError(standardError);
        Host.Reset();
        Console.SetError(new Reported());
        Host.playing = playing;
        string folder = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Host.persistentDataPath = folder;
        prepareData?.Invoke(folder);
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Host.Step(2);
        return folder;
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindAnyObjectByType<T>();

    public static PlayerController Player() => Find<PlayerController>();

    /// <summary>The body of a spawned enemy, still idle, of exactly this kind (the ranged kind derives from the melee one).</summary>
    public static EnemyBase Enemy<T>() where T : EnemyBase
    {
        Transform enemies = Find<EnemySpawner>().transform;
        return Enumerable.Range(0, enemies.childCount).Select(i => enemies.GetChild(i).GetComponentInChildren<EnemyBase>())
            .First(e => e.GetType() == typeof(T) && !e.transform.parent.GetComponent<EnemyParent>().active);
    }

    /// <summary>Sends a trigger contact between two objects' colliders, as the physics would report it: only from an enabled collider.</summary>
    public static void Touch(Component target, UnityEngine.Object other, string message = "OnTriggerEnter")
    {
        Collider collider = (other as GameObject ?? ((Component)other).gameObject).GetComponent<Collider>();
        Assert.True(collider.enabled, "Unity reports no contact from a disabled collider");
        target.gameObject.SendMessage(message, collider);
    }

    /// <summary>Walks the player into the level's exit portal.</summary>
    public static void EnterExitPortal()
    {
        Touch(Find<ExitPortal>(), Player());
        Host.Step(2);
    }

    /// <summary>Reads a serialized or private field, as the inspector would show it.</summary>
    public static T Field<T>(object target, string name) => (T)Scenes.SerializedField(target, name).GetValue(target);

    /// <summary>Sets a serialized or private field, as the inspector would.</summary>
    public static void Set(object target, string name, object value) => Scenes.SerializedField(target, name).SetValue(target, value);

    /// <summary>A data file that the game saved, read back as the game reads it.</summary>
    public static T Saved<T>(string folder, string file) => JsonUtility.FromJson<T>(File.ReadAllText(Path.Combine(folder, file)));

    /// <summary>A player's projectile carrying the given damage.</summary>
    public static Projectile Shot(float damage)
    {
        var shot = UnityEngine.Object.Instantiate(Field<GameObject>(Find<PlayerAttack>(), "projectile")).GetComponent<Projectile>();
        shot.damage = damage;
        return shot;
    }

    /// <summary>Standard error, where the engine reports an exception that a game script threw: it fails the test.</summary>
    private sealed class Reported : StringWriter
    {
        public override void WriteLine(string value) => throw new Xunit.Sdk.XunitException(value);
    }
}
