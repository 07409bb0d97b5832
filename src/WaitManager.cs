/*
 * Animates a waiting label by cycling through zero to three trailing dots, one step every ten
 * frames, so a full cycle takes forty frames.
 */
using UnityEngine;

public class WaitManager : MonoBehaviour {

	public UILabel lable;

	int count=0;

	int i=0;
	void Start()
	{}
	void Update () {
		i=i+1;
		if(i==1)
		{
			if(count==0)
			{
				lable.text="请稍等" ;
			}
			if(count==1)
			{
				lable.text="请稍等.";
			}
			if(count==2)
			{
				lable.text="请稍等..";
			}
			if(count==3)
			{
				lable.text="请稍等...";
			}
			count=count+1;
			if(count==4)
			{
				count=0;
			}
		}
		if(i==10)
		{
			i=0;
		}
	}
}
