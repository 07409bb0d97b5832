/*
 * Lays out played cards as small rotated cards in rows of ten. Cards start at x 77 and step 30
 * right, and each new row sits 40 lower. The cursor resets on ClearCard and on the game-end event.
 */
using UnityEngine;

public class OutCardsAreaManager : MonoBehaviour
{
    float startX = 77;
    float startY;
    // Use this for initialization   
    void Start()
    {
        EventGameDispatcher.addGameEndEventHandler(EventOnGameEnd); 
    }

    // Update is called once per frame
    void Update()
    {
    }

    void EventOnGameEnd(byte[] data)
    {
        startX = 77;
        startY = 0;        
    }   

    void OnSelfClick(GameObject go)
    {
        Log.Debug("go.transform.localRotation:" + go.transform.localRotation);
    }

    public void AddCard(int value)
    {
        GameObject card = Resources.Load("Prefabs/UI/Game/Card") as GameObject;
        card = NGUITools.AddChild(gameObject, card);
        card.GetComponent<Card>().Value = value;
        card.transform.localPosition = new Vector3(startX, startY, 0);
        card.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        // Roughly a quarter turn about the z axis.
        card.transform.localRotation = new Quaternion(0, 0, 0.7f, 0.7f);
        
        startX += 30;
        // Wraps after the card that makes childCount a multiple of ten. The tenth card sits at x
        // 347, then the next row starts at x 77, y -40.
        if (transform.childCount % 10 == 0)
        {
            startY -= 40;
            startX = 77; 
        }        
    }

    public void ClearCard(){
        int total = transform.childCount;
        for (int j = total - 1; j >= 0; j--)
        {
            NGUITools.Destroy(transform.GetChild(j).gameObject);
        }        
        Resources.UnloadUnusedAssets();
        startX = 77;
        startY = 0;
    }
}
