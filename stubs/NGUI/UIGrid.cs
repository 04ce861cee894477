// Stand-in for NGUI's UIGrid: Reposition lays the children out in cells, in their order under the
// grid, row by row, starting at the grid's origin and going right and down.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	/// <summary>
	/// NGUI's arrangement, sorting and pivot options are absent here.
	/// </summary>
	public void Reposition()
	{
		List<Transform> listChild = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) listChild.Add(t);
		}

		int x = 0;
		int y = 0;
		foreach (Transform t in listChild)
		{
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, cellHeight * -y, z);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
