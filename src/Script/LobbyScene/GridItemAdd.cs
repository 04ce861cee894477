/*
 * InitItem adds 30 unit-scale copies of pGameItem as children and labels each with its index, 0 to
 * 29. It then has UIGrid lay them out.
 */
using UnityEngine;

public class GridItemAdd : MonoBehaviour 
{

	public GameObject pGameItem;

	void Start () 
	{

	}
	
	void Update () 
	{	

	}


	public void InitItem() 
	{
		for(int i = 0; i < 30; i++)
		{
			GameObject objItem = (GameObject)GameObject.Instantiate(pGameItem, new Vector3(0,0,0), Quaternion.identity);
			objItem.transform.parent = transform;
			objItem.transform.localScale = new Vector3(1,1,1);
			
			objItem.GetComponentInChildren<UILabel>().text = i.ToString();
		}



		gameObject.GetComponent<UIGrid>().Reposition();
	}
}
