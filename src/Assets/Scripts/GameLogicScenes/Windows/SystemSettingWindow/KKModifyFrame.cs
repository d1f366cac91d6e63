using UnityEngine;

public class KKModifyFrame : MonoBehaviour 
{

	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
	
	void OnClick() 
	{
		
	}
}
