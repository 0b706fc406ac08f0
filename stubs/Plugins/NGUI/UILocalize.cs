// Plain stand-in for NGUI's UILocalize: puts Localization.Get(key) into the UILabel on its object
// when it starts, when it is enabled again, and when OnLocalize is called or sent. An empty key
// takes the label's text as the key.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    private bool _started;

    public string value
    {
        set
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                label.text = value;
            }
        }
    }

    private void Start()
    {
        _started = true;
        OnLocalize();
    }

    private void OnEnable()
    {
        if (_started)
        {
            OnLocalize();
        }
    }

    public void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                key = label.text;
            }
        }
        if (!string.IsNullOrEmpty(key))
        {
            value = Localization.Get(key);
        }
    }
}
