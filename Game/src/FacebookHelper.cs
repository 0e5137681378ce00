using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Signs the player in to and out of Facebook.
/// </summary>
public class FacebookHelper : MonoBehaviour
{
    private static readonly List<string> ReadPermissions = new List<string> { "public_profile", "email" };

    private void Awake()
    {
        FB.Init();
    }

    /// <summary>
    /// Asks Facebook to sign the player in; onComplete runs once Facebook has answered, signed in
    /// or not.
    /// </summary>
    public void Login(Action onComplete)
    {
        FB.LogInWithReadPermissions(ReadPermissions, (ILoginResult result) =>
        {
            if (!FB.IsLoggedIn)
            {
                Debug.Log("Facebook login did not sign in: " + (result.Error ?? "cancelled"));
            }

            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    public void Logout()
    {
        FB.LogOut();
    }
}
