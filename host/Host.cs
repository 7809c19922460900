// Stand-in for the Unity player: it lays out the objects of the game's two scenes, as their scene files
// (not written) would, loads SelectMode, then plays from typed lines and prints what the screen shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the game as text. Start registers a builder for each scene name, builds the cell template,
/// queues SelectMode and runs one frame so the scene is laid out, awoken and started. Play reads
/// one command, finds its target among visible objects, then sends a click or sets an input field's
/// text, runs a frame and returns the redrawn screen. Main repeats this for each console line.
/// Screen walks the active hierarchy parent-first, printing buttons, toggles, fields and texts by
/// name, and draws the grid as rows of one-character cells.
/// </summary>
public static class Host
{
    private static GameObject s_ItemTemplate;

    public static void Main()
    {
        Start();
        Console.Write(Screen());
        string line;
        // The quit flag is tested before each read, so after a command that calls Application.Quit
        // its screen is still printed and then the loop ends; end of input also ends it.
        while (!Player.m_Quit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Play(line));
        }
    }

    public static void Start()
    {
        Player.m_Scenes["SelectMode"] = BuildSelectMode;
        Player.m_Scenes["GamePlay"] = BuildGamePlay;
        // Made before any scene loads, so like a prefab it belongs to none.
        s_ItemTemplate = BuildItemTemplate();
        // LoadScene only stores the name; the Frame after it builds SelectMode, calls Awake and
        // then Start, so the first Screen shows a scene that is ready.
        SceneManager.LoadScene("SelectMode", LoadSceneMode.Single);
        Player.Frame();
    }

    // One typed line: "click NAME", "right NAME" or "type NAME TEXT"; then a frame, and the screen.
    public static string Play(string line)
    {
        // At most three parts, so the text of a type command keeps its spaces: "type XLen 1 2"
        // gives the text "1 2".
        string[] words = line.Trim().Split(' ', 3);
        // A line with no name, or with a name that is not visible now, gets the "nothing to see"
        // answer whatever its command word.
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        InputField field = target?.GetComponent<InputField>();
        string answer = "";
        if (target == null)
        {
            answer = "nothing to see by that name\n";
        }
        else if (words[0] == "click" || words[0] == "right")
        {
            // The stub Button and Toggle act only on the left button, so a right click reaches
            // only the target's other click handlers.
            Player.Click(target, words[0] == "click" ? PointerEventData.InputButton.Left : PointerEventData.InputButton.Right);
        }
        else if (words[0] == "type" && field != null)
        {
            // With no text after the name the field is emptied; a type command on an object
            // without an InputField falls through to the usage answer.
            field.text = words.Length > 2 ? words[2] : "";
        }
        else
        {
            answer = "use: click NAME, right NAME, type NAME TEXT\n";
        }
        // A frame runs on every line, even a rejected one, so a queued scene load or a running
        // coroutine still moves on.
        Player.Frame();
        return answer + Screen();
    }

    // The visible object of that name, or null.
    public static GameObject Find(string name)
    {
        // Searching into the grid lets cells be named in commands; if names repeat, the first in
        // parent-before-child order wins.
        foreach (GameObject gameObject in Visible(Player.m_Roots, true))
        {
            if (gameObject.name == name)
            {
                return gameObject;
            }
        }
        return null;
    }

    public static string Screen()
    {
        var screen = new StringBuilder("----\n");
        // Cells are left out of this walk; ShowMineArea draws them as one block at the grid's
        // place in the order.
        foreach (GameObject gameObject in Visible(Player.m_Roots, false))
        {
            // Each object gets one line, from the first check here that matches; objects with none
            // of these components, such as the panels, print nothing, though their children may.
            if (gameObject.GetComponent<GridLayoutGroup>() != null)
            {
                ShowMineArea(gameObject.transform, screen);
            }
            else if (gameObject.GetComponent<Button>() != null)
            {
                screen.Append($"[{gameObject.name}]\n");
            }
            else if (gameObject.GetComponent<Toggle>() is Toggle toggle)
            {
                screen.Append($"[{gameObject.name}: {(toggle.isOn ? "on" : "off")}]\n");
            }
            else if (gameObject.GetComponent<InputField>() is InputField field)
            {
                screen.Append($"{gameObject.name}: {field.text}\n");
            }
            else if (gameObject.GetComponent<Text>() is Text text)
            {
                screen.Append($"{gameObject.name}: {text.text}\n");
            }
        }
        return screen.ToString();
    }

    #region private
    private static IEnumerable<GameObject> Visible(IEnumerable transforms, bool intoMineArea)
    {
        // An inactive object hides its whole subtree, because only active objects are descended
        // into.
        foreach (Transform transform in transforms)
        {
            GameObject gameObject = transform.gameObject;
            if (gameObject.activeSelf)
            {
                yield return gameObject;
                if (intoMineArea || gameObject.GetComponent<GridLayoutGroup>() == null)
                {
                    foreach (GameObject child in Visible(transform, intoMineArea))
                    {
                        yield return child;
                    }
                }
            }
        }
    }

    // A row for each y, a column for each x, from the cells' names Item_x_y.
    private static void ShowMineArea(Transform mineArea, StringBuilder screen)
    {
        var rows = new SortedDictionary<int, string>();
        foreach (Transform cell in mineArea)
        {
            // The third underscore-separated part is y: "Item_3_1" gives y 1. Within a row, cells
            // are appended in child order, not sorted by x.
            int y = int.Parse(cell.gameObject.name.Split('_')[2]);
            rows[y] = (rows.TryGetValue(y, out string row) ? row : "") + Show(cell.GetComponent<BtnItem>());
        }
        foreach (string row in rows.Values)
        {
            screen.Append(row + "\n");
        }
    }

    private static string Show(BtnItem item)
    {
        // The checks follow precedence: a flagged cell shows F even if its mine image is also
        // active, and "." means flag, mine, cover and count are all hidden.
        if (item.m_Flag.gameObject.activeSelf)
        {
            return "F";
        }
        if (item.m_MineImg.gameObject.activeSelf)
        {
            return "*";
        }
        if (item.m_Cover.gameObject.activeSelf)
        {
            return "#";
        }
        return item.m_MineCount.gameObject.activeSelf ? item.m_MineCount.text : ".";
    }

    private static T Add<T>(Component parent, string name) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform);
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Each reference is wired by hand, as the scene file would wire it; the names given here are
    /// the ones typed in commands and printed on screen.
    /// </summary>
    private static void BuildSelectMode()
    {
        new GameObject("GameMode").AddComponent<GameMode>();
        SelectMode selectMode = new GameObject("SelectMode").AddComponent<SelectMode>();
        selectMode.m_BtnJunior = Add<Button>(selectMode, "Junior");
        selectMode.m_BtnSenior = Add<Button>(selectMode, "Senior");
        selectMode.m_BtnExpert = Add<Button>(selectMode, "Expert");
        selectMode.m_BtnCustomer = Add<Button>(selectMode, "Customer");
        selectMode.m_BtnExist = Add<Button>(selectMode, "Exist");
        CustomerPanel customer = selectMode.m_CustomerPanel = Add<CustomerPanel>(selectMode, "CustomerPanel");
        customer.m_IFxLen = Add<InputField>(customer, "XLen");
        customer.m_IFyLen = Add<InputField>(customer, "YLen");
        customer.m_IFmineCount = Add<InputField>(customer, "MineCount");
        customer.m_BtnConfirm = Add<Button>(customer, "CustomerConfirm");
        ExistConfirmPanel exist = selectMode.m_ExistConfirmPanel = Add<ExistConfirmPanel>(selectMode, "ExistConfirmPanel");
        exist.m_BtnConfirm = Add<Button>(exist, "ExistConfirm");
        exist.m_BtnCancel = Add<Button>(exist, "ExistCancel");
    }

    private static void BuildGamePlay()
    {
        GamePlay gamePlay = new GameObject("GamePlay").AddComponent<GamePlay>();
        gamePlay.m_BtnReturn = Add<Button>(gamePlay, "Return");
        gamePlay.m_BtnReset = Add<Button>(gamePlay, "Reset");
        gamePlay.m_LeftMineCountText = Add<Text>(gamePlay, "LeftMineCount");
        gamePlay.m_Time = Add<Text>(gamePlay, "Time");
        gamePlay.m_Probability = Add<Toggle>(gamePlay, "Probability");
        gamePlay.m_Flag = Add<Toggle>(gamePlay, "Flag");
        gamePlay.m_GLGMineArea = Add<GridLayoutGroup>(gamePlay, "MineArea");
        gamePlay.m_GLGMineArea.cellSize = new Vector2(30, 30);
        // The template was made before the first load and is not kept, so that load dropped it
        // from the roots. It is never drawn, found, woken or started; GamePlay holds only this
        // reference.
        gamePlay.m_ItemTemplate = s_ItemTemplate;
        WinPanel winPanel = gamePlay.m_WinPanel = Add<WinPanel>(gamePlay, "WinPanel");
        winPanel.m_Mode = Add<Text>(winPanel, "Mode");
        winPanel.m_Time = Add<Text>(winPanel, "WinTime");
        winPanel.m_NewLog = Add<Text>(winPanel, "NewLog");
        winPanel.m_NewLog.text = "新纪录";
        winPanel.m_BtnConfirm = Add<Button>(winPanel, "WinConfirm");
    }

    private static GameObject BuildItemTemplate()
    {
        // The Button sits on the cell's own object, so a click on the cell reaches its onClick;
        // the four children are the layers Show reads.
        BtnItem item = new GameObject("Item").AddComponent<BtnItem>();
        item.m_BtnItem = item.gameObject.AddComponent<Button>();
        item.m_MineCount = Add<Text>(item, "MineCount");
        item.m_MineImg = Add<Image>(item, "MineImg");
        item.m_Cover = Add<Image>(item, "Cover");
        item.m_Flag = Add<Image>(item, "FlagImg");
        return item.gameObject;
    }
    #endregion
}
