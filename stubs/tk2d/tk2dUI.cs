// Stand-in for 2D Toolkit (tk2d) UI: the UI manager (mouse picking through the cameras, hover, press and click),
// buttons (tk2dUIItem with events and send-message wiring), scrollbar, progress bar and layout bounds.
using System;
using UnityEngine;

public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;
	public static tk2dUIManager Instance { get { if (instance == null) { instance = FindObjectOfType<tk2dUIManager>(); if (instance == null) instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>(); } return instance; } }
	public Camera UICamera; // when unset, every camera is tried, highest depth first
	public Vector3 hitPoint { get; private set; }
	tk2dUIItem hit, pressed, delivering;
	int polledFrame = -1;
	public tk2dUIItem hitUIItem { get { Poll(); return delivering ?? hit; } }
	public tk2dUIItem pressedUIItem { get { Poll(); return delivering ?? pressed; } }

	void Update() => Poll();

	// Runs once a frame, whichever script asks first, so that every script sees this frame's press and hit.
	void Poll()
	{
		if (polledFrame == Time.frameCount) return;
		polledFrame = Time.frameCount;
		if (!Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0)) pressed = null;
		var now = Pick();
		if (now != hit) { var old = hit; hit = now; if (old != null) old.SimulateHoverOut(); if (now != null) now.SimulateHoverOver(); }
		if (Input.GetMouseButtonDown(0)) pressed = now;
		if (Input.GetMouseButtonUp(0) && pressed != null && pressed == now) now.SimulateClick();
	}

	tk2dUIItem Pick()
	{
		var cams = UICamera != null ? new[] { UICamera } : Camera.allCameras;
		Array.Sort(cams, (a, b) => b.depth.CompareTo(a.depth));
		foreach (var cam in cams)
			if (cam != null && cam.enabled && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit h, cam.farClipPlane, cam.cullingMask & Physics.DefaultRaycastLayers))
			{
				var item = h.collider.GetComponent<tk2dUIItem>();
				hitPoint = h.point;
				return item != null && item.isActiveAndEnabled ? item : null;
			}
		return null;
	}

	internal void Delivering(tk2dUIItem item, Action act)
	{
		var before = delivering;
		delivering = item;
		try { act(); } finally { delivering = before; }
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick, OnHoverOver, OnHoverOut;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	public void SimulateClick() => Deliver(OnClick, SendMessageOnClickMethodName);
	public void SimulateHoverOver() => Deliver(OnHoverOver, null);
	public void SimulateHoverOut() => Deliver(OnHoverOut, null);

	void Deliver(Action evt, string message) => Engine.Handle(() => tk2dUIManager.Instance.Delivering(this, () =>
	{
		evt?.Invoke();
		if (sendMessageTarget != null && !string.IsNullOrEmpty(message)) sendMessageTarget.SendMessage(message);
	}));
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public enum Axes { XAxis, YAxis }
	public Axes scrollAxes = Axes.XAxis;
	public float scrollBarLength = 1;
	public tk2dUIItem barUIItem, thumbBtn;
	public GameObject SendMessageTarget;
	public string SendMessageOnScrollMethodName = "";
	public event Action<tk2dUIScrollbar> OnScroll;
	float value;

	public float Value
	{
		get => value;
		set
		{
			value = Mathf.Clamp01(value);
			if (value == this.value) return;
			this.value = value;
			if (thumbBtn != null) thumbBtn.transform.localPosition = scrollAxes == Axes.XAxis ? new Vector3(value * scrollBarLength, 0, 0) : new Vector3(0, -value * scrollBarLength, 0);
			OnScroll?.Invoke(this);
			if (SendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnScrollMethodName)) SendMessageTarget.SendMessage(SendMessageOnScrollMethodName);
		}
	}

	// While the bar or thumb is held under the mouse, the value follows the mouse along the bar.
	void Update()
	{
		var m = tk2dUIManager.Instance;
		var h = m.hitUIItem;
		if (!Input.GetMouseButton(0) || h == null || m.pressedUIItem != h || (h != barUIItem && h != thumbBtn)) return;
		var p = transform.InverseTransformPoint(m.hitPoint);
		Value = (scrollAxes == Axes.XAxis ? p.x : -p.y) / scrollBarLength;
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public tk2dSlicedSprite slicedSpriteBar;
	float value;
	public float Value { get => value; set => this.value = Mathf.Clamp01(value); }
}

public class tk2dUILayout : MonoBehaviour
{
	public Vector3 bMin = new Vector3(0, -1, 0), bMax = new Vector3(1, 0, 0);
	public Vector3 GetMinBounds() => Vector3.Min(transform.TransformPoint(bMin), transform.TransformPoint(bMax));
	public Vector3 GetMaxBounds() => Vector3.Max(transform.TransformPoint(bMin), transform.TransformPoint(bMax));
}
