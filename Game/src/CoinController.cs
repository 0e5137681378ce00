using UnityEngine;

public class CoinController : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Only 1 to 3 trigger an animation, and any other number does nothing. The trigger names must
    /// match the Animator parameters.
    /// </summary>
    public void PlayerCoin(int number)
    {
        switch (number)
        {
            case 1:
                // animate player 1's coin when completing their turn.
                GetComponent<Animator>().SetTrigger("Player1");
                break;

            case 2:
                // animate player 2's coin when completing their turn.
                GetComponent<Animator>().SetTrigger("Player2");
                break;

            case 3:
                // animate player 3's coin when completing their turn.
                GetComponent<Animator>().SetTrigger("Player3");
                break;
        }
    }
    /// <summary>
    /// Same as PlayerCoin but for the opponent's coins. Out-of-range numbers are ignored.
    /// </summary>
    public void OpCoin(int number)
    {
        switch (number)
        {
            case 1:
                // animate the computer opponents coin 1 when completing their turn.
                GetComponent<Animator>().SetTrigger("Op1");
                break;

            case 2:
                // animate the computer opponents coin 2 when completing their turn.
                GetComponent<Animator>().SetTrigger("Op2");
                break;

            case 3:
                // animate the computer opponents coin 3 when completing their turn.
                GetComponent<Animator>().SetTrigger("Op3");
                break;
        }
    }
}
