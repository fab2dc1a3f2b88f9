using UnityEngine;

public class Cake 
{
    public CakeGameObject CakeGameObject { get; private set; }

    public string MouldId { get; private set; }
	public Cake()
	{
	   int ran = Random.Range(1, 10);

	   MouldId = string.Format("{0:D2}", ran);
	}
    public void SetMouldId(string id)
    {
		MouldId = id;
    }
    public void SetCakeGameObject(CakeGameObject cakeGob)
    {
        CakeGameObject = cakeGob;
    }
	public void AbandonMould()
	{

	}
	public void AbandonCake()
	{
        if (CakeGameObject != null)
        {
            GameObject.Destroy(CakeGameObject.gameObject);
            CakeGameObject = null;
        }
	}
    public void AbandonChip()
    {
        if (CakeGameObject != null)
        {
            CakeGameObject.AbandonChip();
        }
    }
    public void AbandonDecorate()
    {
        if(CakeGameObject != null)
        {
            CakeGameObject.AbandonDecorate();
        }
    }
}
