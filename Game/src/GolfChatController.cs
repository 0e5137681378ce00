using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The emote chat of a networked round: the player's emotes show in bubbles on the player's side
/// and go to the opponent through the match server; the opponent's show on the other side. A
/// bubble comes back through DespawnChat when its time is up and is kept for that side's next one.
/// </summary>
public class GolfChatController : MonoBehaviour
{
    /// <summary>
    /// The emotes a player can send; each one's sprite is at its index in emoteSprites.
    /// </summary>
    public enum Emotes
    {
        Hello,
        GoodLuck,
        NiceShot,
        Oops,
        GoodGame
    }

    public GameObject chatBubblePrefab;
    public GameObject playerChatAnchor;
    public GameObject opChatAnchor;
    public Sprite[] emoteSprites;
    /// <summary>
    /// Seconds a bubble shows before it leaves.
    /// </summary>
    public float chatTime = 2f;

    readonly Queue<GameObject> playerBubbles = new Queue<GameObject>();
    readonly Queue<GameObject> opBubbles = new Queue<GameObject>();

    /// <summary>
    /// The emote buttons: shows the player's emote and sends it to the opponent.
    /// </summary>
    public void Talk(Emotes emote)
    {
        ShowChat(emote, true);
        NetworkPlayer.LocalNetworkPlayer.CmdSendChat(emote);
    }

    /// <summary>
    /// Shows the opponent's emote.
    /// </summary>
    public void OpTalk(Emotes emote)
    {
        ShowChat(emote, false);
    }

    /// <summary>
    /// Hides a bubble whose time is up and keeps it for the next emote on its side.
    /// </summary>
    public void DespawnChat(GameObject chatBubble, bool isPlayer)
    {
        chatBubble.SetActive(false);
        (isPlayer ? playerBubbles : opBubbles).Enqueue(chatBubble);
    }

    void ShowChat(Emotes emote, bool isPlayer)
    {
        Queue<GameObject> bubbles = isPlayer ? playerBubbles : opBubbles;
        GameObject anchor = isPlayer ? playerChatAnchor : opChatAnchor;
        GameObject bubble = bubbles.Count > 0 ? bubbles.Dequeue() : Instantiate(chatBubblePrefab, anchor.transform);
        bubble.SetActive(true);
        bubble.GetComponent<ChatBubbleController>().Setup(emoteSprites[(int)emote], chatTime, isPlayer);
    }
}
