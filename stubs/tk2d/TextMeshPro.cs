// Stand-in for TextMesh Pro (TMPro): a text component holding its string, colour and font size; its sorting order
// lives on the object's MeshRenderer (added when missing).
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public float fontSize { get; set; } = 36;
		public int sortingOrder { get => Rend.sortingOrder; set => Rend.sortingOrder = value; }
		MeshRenderer Rend { get { var r = GetComponent<MeshRenderer>(); return r != null ? r : gameObject.AddComponent<MeshRenderer>(); } }
		void Awake() => _ = Rend;
	}
}
