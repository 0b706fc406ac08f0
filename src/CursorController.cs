/*
 * Swaps a software-rendered mouse cursor between normal and pressed textures as the left button
 * goes down and up. It uses the cursor set whose shape matches the user's setting. Start publishes
 * the static instance and subscribes InitCursor to the shape-changed signal, so a settings change
 * picks the set again; OnDestroy removes that listener.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class CursorController : MonoBehaviour
{
	[SerializeField]
	protected CursorData[] Cursors;

	[SerializeField]
	protected Vector2 CursorHotspot;

	[SerializeField]
	protected Texture2D NormalCursor;
	
	[SerializeField]
	protected Texture2D PressedCursor;

	private CursorData _activeCursor;

	public static CursorController Instance
	{
		get;
		protected set;
	}

	private void Start()
	{
		Instance = this;
		Sylania.SignalProvider.CursorShapeChangedSignal.AddListener(InitCursor);
		InitCursor();
	}

	private void OnDestroy()
	{
		Sylania.SignalProvider.CursorShapeChangedSignal.RemoveListener(InitCursor);
	}

	public void InitCursor()
	{
		if (Cursors == null || Cursors.Length == 0)
		{
			Debug.LogErrorFormat("No cursors found");
			return;
		}

		// Falls back to the first entry when no set matches the chosen shape. That is why the
		// guard above requires a non-empty array.
		_activeCursor = Cursors.FirstOrDefault(data => data.Shape == Sylania.UserSettings.Instance.Cursor) ??
		                Cursors[0];

		SetCursor(_activeCursor.NormalCursor);
	}

	private void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			//cursor pressed
			SetCursor(_activeCursor.PressedCursor);
		}
		else if(Input.GetMouseButtonUp(0))
		{
			//cursor released
			SetCursor(_activeCursor.NormalCursor);
		}
	}

	protected void SetCursor(Texture2D cur)
	{
		Cursor.SetCursor(cur, _activeCursor.CursorHotspot, CursorMode.ForceSoftware);
	}

	[System.Serializable]
	public class CursorData
	{
		public Sylania.CursorShape Shape;
		public Vector2 CursorHotspot;
		public Texture2D NormalCursor;
		public Texture2D PressedCursor;
	}
}
