/*
 * Collects static game helpers: fitting the A* grid to the tagged obstacle, scene and level
 * queries, difficulty checks, the "Type_Level" rune string format and the remapping of saved rune
 * levels, 2D rotation toward a target, JSON file load and save with optional AES, and random
 * points in a ring.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Sylania;
using Sylania.Common;
using Newtonsoft.Json;
using Pathfinding;
using UnityEngine;
using Action = System.Action;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class Utils {
    
    /// <summary>
    /// Counts right shifts until the value is zero, which is the highest set bit's index plus one;
    /// a layer-8 mask of 256 gives 9, and zero or negative input gives 0.
    /// </summary>
    public static int GetLayerNumber(int value) {
        int result = 0;
         
        while (value > 0)
        {
            value >>= 1;
            result++;
        }
        return result;
    }

	/// <summary>
	/// Fits the first grid graph to the bounds of the PolygonCollider2D on the object tagged
	/// Obstacle, centred on it, then rescans; when nodeSize is 0 the size comes from the obstacle's
	/// name, and an unlisted name keeps the grid's existing node size.
	/// </summary>
	public static void UpdateAStar(AstarPath star, int nodeSize = 0) {
	    GameObject obstacle = GameObject.FindGameObjectWithTag("Obstacle");
	    if (!obstacle) {
            Log.Error("No obstacle found!");
	        return;
	    }
		Vector3 size = obstacle.GetComponent<PolygonCollider2D>().bounds.size;

        // Re-runs the pathfinder's initialisation so its graph references exist before the grid is
        // edited.
        star.Awake();
        star.SetUpReferences();

        GridGraph grid = star.graphs[0] as GridGraph;
        // Strips the suffix Unity adds to instantiated copies so spawned prefabs match the names
        // below.
        string obstacleName = Regex.Replace(obstacle.name, @"\(Clone\)", "");
        if (nodeSize == 0) {
            switch (obstacleName) {
                case "Wall 1 Little":
                    grid.nodeSize = 1;
                    break;
                case "Wall 2 Medium":
                    grid.nodeSize = 2;
                    break;
                case "Wall 3 Big":
                    grid.nodeSize = 3;
                    break;
                case "Wall 4 Very Big":
                    grid.nodeSize = 4;
                    break;
                case "Wall 5 Stretched":
                    grid.nodeSize = 1;
                    break;
            }
        }
        else {
            grid.nodeSize = nodeSize;
        }

        // Divides then multiplies by the node size, so unclampedSize equals the bounds size: 12 x
        // 8 with node size 2 becomes 6 x 4, then 12 x 8 again.
        size /= grid.nodeSize;
        grid.unclampedSize = new Vector2(size.x * grid.nodeSize, size.y * grid.nodeSize);
        grid.center = obstacle.transform.position;
        grid.GenerateMatrix();
        star.Scan();
    }

    public static bool IsMainMenu() {
        return Application.loadedLevelName == "menu";
    }

    public static bool IsPaused() {
        // Only an exact zero time scale counts as paused; slow motion does not.
        return Time.timeScale == 0;
    }

    public static void LoadMainMenu() {
        Application.LoadLevel("menu");
    }

    public static void RestartLevel() {
        Application.LoadLevel(Application.loadedLevel);
    }
    
    public static bool IsNormalDifficulty {
        get { return UserSettings.Instance.Difficulty == DifficultyLevel.Normal; }
    }

    public static bool IsHardDifficulty {
        get { return UserSettings.Instance.Difficulty == DifficultyLevel.Hard; }
    }

    public static bool IsEasyDifficulty {
        get { return UserSettings.Instance.Difficulty == DifficultyLevel.Easy; }
    }

    public static bool IsSimpleDifficulty {
        get { return UserSettings.Instance.Difficulty == DifficultyLevel.Simple; }
    }

    public static bool IsFinalLevel() {
        // True when the loaded scene is the last in the build list, e.g. index 4 of 5 scenes gives
        // 5 >= 5.
        return Application.loadedLevel + 1 >= Application.levelCount;
    }

    public static bool IsAllLevelsPassed() {
        // Checks keys level1 through levelN with N from BiowallsLastLevel; a value below 1 skips
        // the loop and returns true.
        for (int i = 1; i <= GameSettings.BiowallsLastLevel; i++) {
            if (!UserSettings.Instance.IsLevelPassed("level" + i)) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Encodes a rune as type name and level joined by an underscore, e.g. Armor_2, the format
    /// RuneFromString splits apart.
    /// </summary>
    public static string RuneViewToString(RuneView rune) {
        return String.Format("{0}_{1}", rune.Type, rune.Level);
    }

    public static string RuneToString(Runes.RuneType rune, int level) {
        return String.Format("{0}_{1}", rune, level);
    }

    public static string ToBuildKey(string prefix, int i) {
        return string.Format("{0}_{1}", prefix, i);
    }

    /// <summary>
    /// Throws on malformed input: no underscore leaves splited[1] out of range, an unknown type
    /// fails Enum.Parse and a non-numeric level fails int.Parse.
    /// </summary>
    public static KeyValuePair<Runes.RuneType, int> RuneFromString(string runeStr) {
        string[] splited = runeStr.Split('_');
        Runes.RuneType rType = (Runes.RuneType) Enum.Parse(typeof(Runes.RuneType), splited[0]);
        int level = int.Parse(splited[1]);
        return new KeyValuePair<Runes.RuneType, int>(rType, level);
    }

    /// <summary>
    /// Repeats the 12-rune set of four types by three levels 8 times, giving 96 entries with
    /// indices 0 to 95, and stores that total both in UserSettings and in PlayerPrefs.
    /// </summary>
    public static void AddRunes() {
        int idx = 0;
        for (var t = 1; t < 9; t++) {
            for (var l = 1; l < 4; l++) {
                AddRune(Runes.RuneType.Armor, l, idx++);
                AddRune(Runes.RuneType.Upgrade, l, idx++);
                AddRune(Runes.RuneType.SphereSpeed, l, idx++);
                AddRune(Runes.RuneType.PointsSpeed, l, idx++);
            }
        }

        UserSettings.Instance.RunesTotal = idx;
        UserSettings.Instance.Save();
        UnityEngine.PlayerPrefs.SetInt("InventoryRunesTotal", idx);
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes the rune to UserSettings and also to PlayerPrefs under Inventory_ plus the index, in
    /// the same "Type_Level" form.
    /// </summary>
    public static void AddRune(Runes.RuneType rType, int level, int idx) {
        UserSettings.Instance.SaveInventoryRune(rType, level, idx);
            string value = String.Format("{0}_{1}", rType, level);
            UnityEngine.PlayerPrefs.SetString(String.Format("Inventory_{0}", idx), value);
    }

    public static void ClearPP() {
        // Erases every PlayerPrefs key, including the inventory entries AddRunes writes.
        UnityEngine.PlayerPrefs.DeleteAll();
        UnityEngine.PlayerPrefs.Save();
    }

    public static bool IsPoolLevel() {
        return Application.loadedLevelName == "pool";
    }

    /// <summary>
    /// Returns the first Obstacle-tagged object that has a Wall component, or null when none has
    /// one.
    /// </summary>
    public static Wall FindWall() {
        GameObject[] obstacles = GameObject.FindGameObjectsWithTag("Obstacle");
        foreach (GameObject obstacle in obstacles) {
            Wall wall = obstacle.GetComponent<Wall>();
            if (wall)
                return wall;
        }
        return null;
    }

    public static void LoadTutorial() {
        Application.LoadLevel("tutorial");
        // Registers a handler through AddOnce so the tutorial's finish event sends the player back
        // to the main menu.
        TutorialControllerBase.OnFinished.AddOnce(() => LoadMainMenu());
    }

    /// <summary>
    /// Remaps the level of each inventory rune and each non-empty rune string in active builds
    /// through AdaptRuneLevel, rewriting build entries in place, then marks RunesAdapted and saves.
    /// </summary>
    public static void UpdateRunes(bool ignoreLevel3 = false) {
        UserSettings settings = UserSettings.Instance;
        foreach (KeyValuePair<int, Pair<Runes.RuneType, int>> rune in settings.InventoryRunes) {
            rune.Value.Value = AdaptRuneLevel(rune.Value.Value, ignoreLevel3);
        }

        var activeBuilds = settings.ActiveRunes.Select(build => build.Value);
        foreach (List<string> build in activeBuilds) {
            for (int r = 0; r < build.Count; r++) {
                string runeStr = build[r];
                if (String.IsNullOrEmpty(runeStr)) {
                    continue;
                }
                KeyValuePair<Runes.RuneType, int> runeInfo = RuneFromString(runeStr);
                int level = AdaptRuneLevel(runeInfo.Value, ignoreLevel3);
                build[r] = RuneToString(runeInfo.Key, level);
            }
        }

        settings.RunesAdapted = true;
        settings.Save();
    }

    /// <summary>
    /// Maps 4 to 2 and 5 to 3; 3 becomes 2 unless ignoreLevel3 is set; other levels are returned
    /// unchanged, so a build entry Upgrade_5 becomes Upgrade_3.
    /// </summary>
    private static int AdaptRuneLevel(int level, bool ignoreLevel3) {
        switch (level) {
            case 3:
                if (ignoreLevel3) {
                    return level;
                }
                level = 2;
                break;
            case 4:
                level = 2;
                break;
            case 5:
                level = 3;
                break;
        }
        return level;
    }

    /// <summary>
    /// Runs the remap again keeping level 3 while still lowering 4 and 5, then sets
    /// RunesAdaptedSecond; UpdateRunes has already saved once before this second save.
    /// </summary>
    public static void FixUpdateRunes() {
        UpdateRunes(true);
        var settings = UserSettings.Instance;
        settings.RunesAdaptedSecond = true;
        settings.Save();
    }

    public static int GetLevelIdx() {
        return Application.loadedLevel;
    }
    
    /// <summary>
    /// Turns at a fixed rate toward the target's side, e.g. speed 180 with a 0.02 s fixed step adds
    /// 3.6 degrees per physics step.
    /// </summary>
    public static void PhysRotateTowards(Vector3 targetPos, Rigidbody2D cachedRigidbody, float speed, float angleShift = 90f) {
        Transform transf = cachedRigidbody.transform;
        float dir = GetAngleDirection(transf, targetPos);
        cachedRigidbody.MoveRotation(transf.eulerAngles.z + dir * speed * Time.fixedDeltaTime);
    }

    public static void RotateTowards(Transform transf, Vector3 targetPos, float speed, float angleShift = 90f) {
        float dir = GetAngleDirection(transf, targetPos);
        Vector3 euler = transf.eulerAngles;
        euler.z += dir*speed*Time.deltaTime;
        transf.eulerAngles = euler;
    }

    /// <summary>
    /// Sign of the z component of up crossed with the target offset: +1 when the target is
    /// counterclockwise of the object's up axis, -1 when clockwise; Mathf.Sign returns 1 for zero,
    /// so an exactly aligned target still yields +1.
    /// </summary>
    public static float GetAngleDirection(Transform transf, Vector3 targetPos) {
        Vector3 target = targetPos - transf.position;
        return Mathf.Sign(Vector3.Cross(transf.up, target).z);
    }

    public static void PhysLookAt(Vector3 targetPos, Rigidbody2D rBody, Transform transf, float rotateSpeed, float angleShift = 90f, bool isFixedtTime = false) {
        Quaternion targetRotation = GetLookRotation(transf, targetPos, rotateSpeed, angleShift, isFixedtTime);
        rBody.MoveRotation(targetRotation.eulerAngles.z);
    }

    public static void LookAt(Transform transf, Vector3 targetPos, float rotateSpeed, float angleShift = 90f) {
        transf.rotation = GetLookRotation(transf, targetPos, rotateSpeed, angleShift);
    }

    /// <summary>
    /// Eases toward the target each call by t*rotateSpeed of the remaining angle, e.g. speed 5 at
    /// 60 fps covers about 8 percent per frame; Slerp clamps the fraction at 1.
    /// </summary>
    public static Quaternion GetLookRotation(Transform transf, Vector3 targetPos, float rotateSpeed, float angleShift = 90f, bool isFixedtTime = false) {
        float t = isFixedtTime ? Time.fixedDeltaTime : Time.deltaTime;
        Quaternion targetRotation = LookAt2D(transf, targetPos, angleShift);
        return Quaternion.Slerp(transf.rotation, targetRotation, t*rotateSpeed);
    }

    /// <summary>
    /// Subtracting angleShift makes local +Y face the target when it is 90: a target straight to
    /// the right gives atan2 0, so z is -90.
    /// </summary>
    public static Quaternion LookAt2D(Transform transf, Vector3 targetPos, float angleShift = 90f) {
        float angle = Mathf.Atan2(targetPos.y - transf.position.y, targetPos.x - transf.position.x);
        float eulerZ = Mathf.Rad2Deg * angle - angleShift;
        return Quaternion.Euler(0, 0, eulerZ);
    }

    public static void RestartApplication() {
        // Derives the executable path from the data folder name, e.g. Game_Data becomes Game.exe,
        // launches it, then quits this instance.
        Process.Start(Application.dataPath.Replace("_Data", ".exe"));
        Application.Quit();
    }

    /// <summary>
    /// Any exception while reading, decrypting or parsing returns default(T), which is null for
    /// reference types, so callers cannot tell a missing file from bad content.
    /// </summary>
    public static T Load<T>(string path, bool decrypt = false) {
        try {
            var sr = new StreamReader(new FileStream(path, FileMode.Open));
            string jsonString = sr.ReadToEnd();
            sr.Close();

            if (decrypt) {
                jsonString = AES.Decrypt(jsonString, "Encrypt");
            }

            return JsonDotNetConverter.To<T>(jsonString);
        }
        catch {
            return default(T);
        }
    }

    /// <summary>
    /// FileMode.Create overwrites an existing file; unlike Load, errors propagate, and encrypted
    /// output only reads back through Load with decrypt set, which uses the same passphrase.
    /// </summary>
    public static void Save<T>(string path, T obj, bool encrypt = false) {
        
        string jsonString = JsonDotNetConverter.From(obj);

        if (encrypt) {
            jsonString = AES.Encrypt(jsonString, "Encrypt");
        }
        
        var sw = new StreamWriter(new FileStream(path, FileMode.Create));
        sw.Write(jsonString);
        sw.Close();
    }

    public static Vector2 GetRandomPositionInRingRadius(float minRadius, float maxRadius) {
        // Random direction scaled by a random radius between the bounds; a zero sample from
        // insideUnitCircle normalises to zero and returns the origin.
        return Random.insideUnitCircle.normalized * Random.Range(minRadius, maxRadius);
    }
}
