// Stand-in for the Facebook SDK's sign-in (Facebook.Unity): never logged in; a login answers cancelled on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>The answer of a login.</summary>
    public interface ILoginResult
    {
        string Error { get; }
    }

    /// <summary>Facebook sign-in; no account is ever signed in.</summary>
    public static class FB
    {
        private class LoginResult : ILoginResult
        {
            public string Error { get { return null; } }

            public override string ToString()
            {
                return "{\"cancelled\":true}";
            }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(Action onInitComplete = null)
        {
            EngineHost.Post(() =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, Action<ILoginResult> callback = null)
        {
            EngineHost.Post(() => callback?.Invoke(new LoginResult()));
        }

        public static void LogOut()
        {
        }
    }
}
