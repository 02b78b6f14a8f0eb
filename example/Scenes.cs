using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The scenes by build index, built in code as the scene files would have laid them out.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        Engine.AddScene(0, Menu);
        Engine.AddScene(1, Death);
        Engine.AddScene(2, Loading);
        Engine.AddScene(3, World);
        Engine.AddScene(4, () => Cutscene("Intro", 3));
        for (int i = 5; i <= 7; i++)
        {
            int boss = i - 4;
            Engine.AddScene(i, () => Cutscene("Boss " + boss + " beaten", 0));
        }
    }

    static GameObject Obj(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g;
    }

    static GameObject UI(string name, Transform parent = null)
    {
        var g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent, false);
        return g;
    }

    static TMP_Text Text(string name, string text, Transform parent = null)
    {
        TMP_Text t = UI(name, parent).AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    static Clickable Button(string name, Transform parent = null) => UI(name, parent).AddComponent<Clickable>();

    static void Menu()
    {
        GameObject root = Obj("Menu");
        root.AddComponent<PersistentDatahandler>();
        root.AddComponent<SaveManager>();
        root.AddComponent<startMenu>();
        root.AddComponent<Unpauser>();
        Transform canvas = UI("Canvas").transform;
        NewGameManager manager = canvas.gameObject.AddComponent<NewGameManager>();
        string[] types = Enum.GetNames(typeof(Overlord.WorldType));
        manager.newGameButtons = new GameObject[types.Length];
        manager.highScoreTexts = new TMP_Text[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            Clickable button = Button("New " + types[i], canvas);
            GameStarter starter = button.gameObject.AddComponent<GameStarter>().Set("sceneIndex", 2).Set("type", (Overlord.WorldType)i);
            button.OnClick.AddListener(starter.LoadLoadingSceneAndReset);
            manager.newGameButtons[i] = button.gameObject;
            manager.highScoreTexts[i] = Text("High Score " + types[i], "", canvas);
        }
        Clickable resume = Button("Continue", canvas);
        GameStarter continuer = resume.gameObject.AddComponent<GameStarter>().Set("sceneIndex", 2).Set("continueButton", resume.gameObject);
        resume.OnClick.AddListener(continuer.LoadLoadingScene);
        Clickable quit = Button("Quit", canvas);
        quit.OnClick.AddListener(quit.gameObject.AddComponent<Quit>().QuitGame);
    }

    static void Death()
    {
        Obj("Cursor").AddComponent<startMenu>();
        Transform canvas = UI("Canvas").transform;
        Text("Message", "You died", canvas);
        Clickable menu = Button("Menu", canvas);
        GameStarter starter = menu.gameObject.AddComponent<GameStarter>();
        menu.OnClick.AddListener(() => starter.LoadRegularScene(0));
    }

    static void Loading()
    {
        Text("Loading", "Loading . . .");
        GameObject loader = Obj("Loader");
        loader.AddComponent<PersistentDatahandler>();
        loader.AddComponent<CutsceneLoader>();
    }

    static void Cutscene(string title, int next)
    {
        Text("Cutscene", title);
        Obj("Loader").AddComponent<MainSceneAsynchLoader>().Set("buildIndex", next);
    }
}
