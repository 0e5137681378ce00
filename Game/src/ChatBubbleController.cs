/*
 * Shows an emote bubble for a set time and then removes it. Setup sets the sprite and remembers
 * whether the bubble belongs to the player. After the given time it fires the "TransOut" animator
 * trigger, waits half a second more, and then asks the GolfChatController to despawn it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChatBubbleController : MonoBehaviour
{
    GolfChatController golfChatController;
    public Image emote;
    float chatTime;
    bool isPlayer;

    void Start()
    {
        golfChatController = FindObjectOfType<GolfChatController>();
    }

    public void Setup(Sprite image, float time, bool isPlayer)
    {
        SetImage(image);
        SetPlayer(isPlayer);

        StartCoroutine(WaitThenFunc(time, TransOut));
    }

    void SetImage(Sprite image)
    {
        emote.sprite = image;
    }

    void SetPlayer(bool isPlayer)
    {
        this.isPlayer = isPlayer;
    }

    void TransOut()
    {
        GetComponent<Animator>().SetTrigger("TransOut");

        // The half-second wait gives the TransOut animation time to play before the object is
        // handed back for despawning.
        StartCoroutine(WaitThenFunc(0.5f, Delete));
    }

    void Delete()
    {
        golfChatController.DespawnChat(gameObject, isPlayer);
    }

    IEnumerator WaitThenFunc(float time, Action next)
    {
        yield return new WaitForSeconds(time);
        next();
    }
}
