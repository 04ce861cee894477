/*
 * Base title whose Show does nothing; subclasses override it to slide.
 */
using UnityEngine;

public class InGame_Menu_TitleMove : MonoBehaviour {
	public virtual void Show(bool bShow) {
	}
}
