using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Engine = UnityEngine.Object;

// The start: plays the engine's part. Data files go to the folder given as the first argument,
// or to ./save.
Host.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
Directory.CreateDirectory(Host.persistentDataPath);
Console.WriteLine("Data folder: " + Host.persistentDataPath);

Scenes.Register();
SceneManager.LoadScene("Menu");
Host.Step(3);
NoticePanel noticePanel = Engine.FindAnyObjectByType<NoticePanel>();
var notice = (GameObject)Scenes.SerializedField(noticePanel, "noticePanel").GetValue(noticePanel);
Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + ", notice shown: " + notice.activeSelf);

// Play, then walk into the cave: the physics would report the player's contact with its trigger.
Engine.FindAnyObjectByType<MainMenu>().GoLobby();
Host.Step(3);
Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
Engine.FindAnyObjectByType<Cave>().gameObject.SendMessage("OnTriggerEnter", Engine.FindAnyObjectByType<PlayerController>().GetComponent<Collider>());
Host.Step(5);

Transform objects = Engine.FindAnyObjectByType<ObjectSpawner>().transform;
int cannons = Enumerable.Range(0, objects.childCount).Count(i => objects.GetChild(i).GetComponent<Cannon>() != null);
Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + ", level " + LevelManager.CurrentLevel
    + ": " + objects.childCount + " objects placed, " + cannons + " of them cannons, "
    + Engine.FindAnyObjectByType<EnemySpawner>().transform.childCount + " enemies; player at "
    + Engine.FindAnyObjectByType<PlayerController>().transform.position + ", entry portal at " + ObjectSpawner.entryPortalPosition);

// Pause, then quit from the pause menu.
Host.Press("Pause");
Host.Release("Pause");
Engine.FindAnyObjectByType<LevelMenu>().QuitGame();
Console.WriteLine("Quit; saved: " + string.Join(", ", Array.ConvertAll(Directory.GetFiles(Host.persistentDataPath), Path.GetFileName)));
