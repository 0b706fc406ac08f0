/*
 * Lazily creates a persistent sprite lookup. The first access to Instance instantiates the
 * SpritesManager prefab from Resources, and its Awake fills a name-to-sprite dictionary from
 * DebugList, which GetSprite reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpritesManager : MonoBehaviour
{
    [SerializeField] protected Dictionary<string, Sprite> Sprites = new Dictionary<string, Sprite>();

    [SerializeField] protected List<Sprite> DebugList = new List<Sprite>();

    [SerializeField] public string[] SpritesFolders;

    private static SpritesManager _instance;

    public static SpritesManager Instance
    {
        get
        {
            // Unity's bool conversion treats a destroyed instance as absent, so in that case a new
            // one is instantiated.
            if (_instance)
            {
                return _instance;
            }

            var prefab = Resources.Load<GameObject>("SpritesManager");
            if (!prefab)
            {
                throw new System.Exception("SpritesManager prefab not loaded");
            }

            _instance = Instantiate(prefab).GetComponent<SpritesManager>();
            return _instance;
        }
    }

    public Sprite GetSprite(string spriteName)
    {
        // An unknown name returns null rather than throwing.
        if (!Sprites.ContainsKey(spriteName))
            return null;

        return Sprites[spriteName];
    }

    protected void Awake()
    {
        DontDestroyOnLoad(gameObject);
        BuildDictionary();
    }

    private void BuildDictionary()
    {
        foreach (var sp in DebugList)
        {
            // Dictionary.Add throws on a repeated key, so each sprite in DebugList needs a unique
            // name.
            Sprites.Add(sp.name, sp);
        }
    }
}
