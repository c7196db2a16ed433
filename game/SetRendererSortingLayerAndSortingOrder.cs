/*
 * Gives every Renderer on this object and its children one sorting layer and order. It applies
 * them again on each enable, using the values SetOrder stored last.
 */
using UnityEngine;

public class SetRendererSortingLayerAndSortingOrder : MonoBehaviour {

    public int sortOrder;
    public string sortingLayer;

	public void SetOrder(int order, string sortingLayer) {
		sortOrder = order;
		this.sortingLayer = sortingLayer;

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in renderers) {
            rend.sortingOrder = sortOrder;
            rend.sortingLayerName = sortingLayer;
		}
	}

    protected virtual void OnEnable() {
		SetOrder(sortOrder, sortingLayer);
    }
}
