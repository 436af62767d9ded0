using UnityEngine;

public class MustDie : MonoBehaviour {

    /*-----------------------------------
        FIELDS
    -----------------------------------*/

    private GameObject GameSessionManager;

    /*-----------------------------------
       ROUTINES
    -----------------------------------*/

    // Use this for initialization
    void Start()
    {
        //Find GameSessionManager object
		GameSessionManager = GameObject.Find("GameManager");

        //Have the GameSessionManager object track the number of enemies in play
        GameSessionManager.GetComponent<GameInfoManager>().IncrementEnemyCount(1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
