using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The emote chat of a networked round: the opponent's emotes, which come through the match
/// server, show in bubbles at opChatAnchor. A bubble comes back through DespawnChat when its time
/// is up and is kept for the next one.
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
    public GameObject opChatAnchor;
    public Sprite[] emoteSprites;
    /// <summary>
    /// Seconds a bubble shows before it leaves.
    /// </summary>
    public float chatTime = 2f;

    readonly Queue<GameObject> bubbles = new Queue<GameObject>();

    /// <summary>
    /// Shows the opponent's emote.
    /// </summary>
    public void OpTalk(Emotes emote)
    {
        GameObject bubble = bubbles.Count > 0 ? bubbles.Dequeue() : Instantiate(chatBubblePrefab, opChatAnchor.transform);
        bubble.SetActive(true);
        bubble.GetComponent<ChatBubbleController>().Setup(emoteSprites[(int)emote], chatTime, false);
    }

    /// <summary>
    /// Hides a bubble whose time is up and keeps it for the next emote.
    /// </summary>
    public void DespawnChat(GameObject chatBubble, bool isPlayer)
    {
        chatBubble.SetActive(false);
        bubbles.Enqueue(chatBubble);
    }
}
