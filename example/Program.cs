using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: plays the engine's part. Data files go to the folder given as the first argument,
// or to ./save.
Host.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
Directory.CreateDirectory(Host.persistentDataPath);
Console.WriteLine("Data folder: " + Host.persistentDataPath);

Scenes.Register();
SceneManager.LoadScene("Menu");
Host.Step(3);
var notice = (GameObject)typeof(NoticePanel).GetField("noticePanel", BindingFlags.Instance | BindingFlags.NonPublic)
    .GetValue(UnityEngine.Object.FindAnyObjectByType<NoticePanel>());
Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name + ", notice shown: " + notice.activeSelf);

UnityEngine.Object.FindAnyObjectByType<MainMenu>().QuitGame();
Console.WriteLine("Quit; saved: " + string.Join(", ", Array.ConvertAll(Directory.GetFiles(Host.persistentDataPath), Path.GetFileName)));
