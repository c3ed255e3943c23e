using System.Reflection;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part of loading the game's scene: its root objects are built inactive, the
/// serialized references are filled in as the scene file would, and then they are activated
/// together, so every Awake sees the whole scene.
/// </summary>
public static class Scene
{
    public static GameApp Load()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject eventSystem = new GameObject("EventSystem");
        eventSystem.SetActive(false);
        eventSystem.AddComponent<EventSystem>();

        GameObject viewRoot = new GameObject("Canvas");
        viewRoot.SetActive(false);
        viewRoot.tag = "viewroot";
        Canvas canvas = viewRoot.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        viewRoot.AddComponent<GraphicRaycaster>();
        AY_ViewManager viewManager = viewRoot.AddComponent<AY_ViewManager>();
        GameObject mainPanel = new GameObject("MainPanel", typeof(RectTransform));
        mainPanel.transform.SetParent(viewRoot.transform, false);
        RectTransform panel = (RectTransform)mainPanel.transform;
        panel.anchorMin = Vector2.zero;
        panel.anchorMax = Vector2.one;
        panel.sizeDelta = Vector2.zero;
        Prefabs.Set(viewManager, "m_MainCanvas", canvas);
        Prefabs.Set(viewManager, "m_MainPanel", panel);
        Prefabs.Set(viewManager, "prefabs", Prefabs.Build());

        // Its sprite arrays were filled in the editor by its own context menu and saved with the scene.
        GameObject resources = new GameObject("ResourcesManager");
        resources.SetActive(false);
        ResourcesManager resourcesManager = resources.AddComponent<ResourcesManager>();
        RunContextMenu(resourcesManager, "LoadIconSprite");

        // The level list's thumbnail maker, with the letter grids its editor builder made.
        GameObject thumbnails = new GameObject("LevelThumbnailCreater", typeof(RectTransform));
        thumbnails.SetActive(false);
        LevelThumbnailCreater creater = thumbnails.AddComponent<LevelThumbnailCreater>();
        Prefabs.Set(creater, "m_CharItemPrefab", Prefabs.Blank<ThumbnailCharItem>().gameObject);
        Sprite blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        Prefabs.Set(creater, "m_LevelBg", new[] { blank, blank, blank, blank, blank });
        creater.CreateLevelGrids();

        GameObject app = new GameObject("GameApp");
        app.SetActive(false);
        GameApp gameApp = app.AddComponent<GameApp>();

        eventSystem.SetActive(true);
        resources.SetActive(true);
        viewRoot.SetActive(true);
        thumbnails.SetActive(true);
        app.SetActive(true);
        return gameApp;
    }

    static void RunContextMenu(object target, string method)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }
}
