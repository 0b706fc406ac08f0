/*
 * Extends the EventSystems EventTrigger so that disabling the component sends a pointer-exit
 * event; every other override only forwards to the base implementation, which keeps EventTrigger's
 * dispatch to the entries configured on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyEventTrigger : EventTrigger
{
	/// <summary>
	/// Built once in Start for the current EventSystem and reused for the synthetic pointer exit,
	/// since OnDisable has no real pointer event to pass.
	/// </summary>
	PointerEventData pd;
	void Start()
	{
		pd = new PointerEventData(EventSystem.current);
	}

	/// <summary>
	/// Firing OnPointerExit here runs the PointerExit entries even though the pointer never left,
	/// so whatever was set on enter can be undone when the object is disabled.
	/// </summary>
	void OnDisable()
	{
		OnPointerExit(pd);
	}

	public override void OnBeginDrag(PointerEventData eventData)
	{
		base.OnBeginDrag(eventData);
	}
	public override void OnCancel(BaseEventData eventData)
	{
		base.OnCancel(eventData);
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		base.OnDeselect(eventData);
	}

	public override void OnDrag(PointerEventData eventData)
	{
		base.OnDrag(eventData);
	}

	public override void OnDrop(PointerEventData eventData)
	{
		base.OnDrop(eventData);
	}

	public override void OnEndDrag(PointerEventData eventData)
	{
		base.OnEndDrag(eventData);
	}

	public override void OnInitializePotentialDrag(PointerEventData eventData)
	{
		base.OnInitializePotentialDrag(eventData);
	}

	public override void OnMove(AxisEventData eventData)
	{
		base.OnMove(eventData);
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
	}

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
	}

	public override void OnScroll(PointerEventData eventData)
	{
		base.OnScroll(eventData);
	}

	public override void OnSelect(BaseEventData eventData)
	{
		base.OnSelect(eventData);
	}

	public override void OnSubmit(BaseEventData eventData)
	{
		base.OnSubmit(eventData);
	}

	public override void OnUpdateSelected(BaseEventData eventData)
	{
		base.OnUpdateSelected(eventData);
	}

}
