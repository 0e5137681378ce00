/*
 * Drives the client's side of matchmaking and a networked round by acting as the match server. The
 * helpers build the player's path from login, through the menu's multiplayer button, to a seat, a
 * spawned network object and a redeemed ticket. Each test then calls that object's ClientRpcs
 * directly and advances the engine with EngineHost. Seat stops before redemption, JoinMatch adds
 * the redemption at MatchmakingService, and NetworkedRound adds the golf hole and the server's
 * golf mode, so each helper builds on the one before it. Logged captures console output so the
 * acknowledgements the client writes can be checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Matchmaking;
using Newtonsoft.Json;
using TelreRex.Data;
using TelreRex.Matchmaking;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job J25: matchmaking and a networked round, the client side. The match server is not rebuilt:
/// these tests play it, spawning the players' network objects as the engine would and calling
/// their ClientRpcs as the server would.
/// </summary>
public class MultiplayerTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this reset runs before every test and a lobby
    /// left in MatchmakingService by one test cannot be found by the next.
    /// </summary>
    public MultiplayerTests()
    {
        MatchmakingService.Reset();
    }

    /// <summary>
    /// A cancel takes effect only before the server's game mode arrives. With false, cancelling
    /// loads the main menu in place of the matchmaking scene, turns multiplayer off and frees the
    /// lobby. With true, the matchmaking scene stays, multiplayer stays on and the player keeps the
    /// lobby captured before the cancel.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RedeemedTicketMakesTheLocalPlayerWhoseScreenShowsTheOpponentAndCancelsUntilTheGameModeArrives(bool gameModeArrived)
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();
        string lobby = connection.LobbyId;
        Assert.Same(player, NetworkPlayer.LocalNetworkPlayer);
        MatchmakingController screen = OpenMatchmakingScreen();
        // This is the server's copy of the opponent; the following frame lets the screen write its
        // name into the first of its opponent labels.
        player.RpcSyncPlayerData(new NetworkPlayer.PlayerSyncData { PlayFabId = "rival-id", DisplayName = "Rival", NetID = new NetworkInstanceId(9000), PlayerNumber = 1 });
        EngineHost.Frame();
        Assert.Equal("Rival", SceneBuilder.Get<Text[]>(screen, "opponentNameTexts")[0].text);
        if (gameModeArrived)
        {
            player.RpcSetGameMode(NinjaGameMode.Golf, 2, 0f, 0f);
        }

        screen.OnCancelButtonClicked();
        // A frame runs so any scene change from the cancel has taken effect before the scene, flag
        // and lobby checks.
        EngineHost.Frame();

        Assert.Equal(gameModeArrived, SceneManager.LoadedSceneNames.Contains("Matchmaking"));
        Assert.Equal(!gameModeArrived, SceneManager.LoadedSceneNames.Contains("MainMenu"));
        Assert.Equal(gameModeArrived, CommandLineArgs.IsMultiplayer);
        Assert.Equal(gameModeArrived ? lobby : null, MatchmakingService.LobbyOf(PlayFabManager.PlayFabId));
    }

    [Fact]
    public void FailedSearchCancelsMatchmaking()
    {
        // Counts cancel events; the handler is removed in finally because the event is static and
        // would otherwise go on counting during later tests.
        int cancels = 0;
        EventManager.CancelMatchmaking onCancel = () => cancels++;
        EventManager.OnCancelMatchmaking += onCancel;
        try
        {
            // Nobody is logged in, so the matchmaking service finds no session.
            CommandLineArgs.IsMultiplayer = true;
            ClientConnection connection = SceneBuilder.Create<ClientConnection>("ClientConnection");
            // Three frames give the connection time to search and fail; exactly one cancel is
            // expected, and no lobby is kept.
            EngineHost.RunFrames(3);
            Assert.Equal(1, cancels);
            Assert.Null(connection.LobbyId);
        }
        finally
        {
            EventManager.OnCancelMatchmaking -= onCancel;
        }
    }

    [Fact]
    public void RefusedTicketCancelsMatchmakingBackToTheMenuAndGivesTheSeatBack()
    {
        (ClientConnection connection, NetworkPlayer player) = Seat();
        // Only Seat runs here, so the ticket is never redeemed at the service, and the refusal
        // below is the server's only answer.
        OpenMatchmakingScreen();

        player.RpcOnRedeemMatchmakingTicket(false);
        EngineHost.Frame();

        // Assert.True with == is used instead of Assert.Null because Unity's overloaded == also
        // reports a destroyed object as null, while Assert.Null checks only the reference. After a
        // refusal there is no local player, the search can no longer be cancelled, the menu
        // replaces matchmaking, multiplayer is off and the lobby seat is released.
        Assert.True(NetworkPlayer.LocalNetworkPlayer == null);
        Assert.False(connection.CanCancelMatchmakingSearch);
        Assert.Contains("MainMenu", SceneManager.LoadedSceneNames);
        Assert.DoesNotContain("Matchmaking", SceneManager.LoadedSceneNames);
        Assert.False(CommandLineArgs.IsMultiplayer);
        Assert.Null(MatchmakingService.LobbyOf(PlayFabManager.PlayFabId));
    }

    [Fact]
    public void ServersGameModeSwitchesThePhaseAndIsAcknowledged()
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();

        // Logged captures what the client writes while handling the RPC, which is where its
        // acknowledgement appears; the 45 and 2 passed in come back as the wind direction and
        // strength.
        string log = Logged(() => player.RpcSetGameMode(NinjaGameMode.Running, 1, 45f, 2f));

        Assert.Equal(NetworkPlayer.PlayerGameState.Running, player.PlayerState);
        Assert.Equal(45f, MainController.WindDirection);
        Assert.Equal(2f, MainController.WindStrength);
        Assert.Contains("Got an Ack from client netId: " + player.netId, log);
    }

    [Fact]
    public void ServersGolfModePutsTheLocalPlayerInGolfAndItsGolfersMovesAreSent()
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();
        player.RpcSetGameMode(NinjaGameMode.Golf, 0, 0f, 0f);
        GolfNinjaBehavior golfNinja = player.GetComponentInChildren<GolfNinjaBehavior>();
        golfNinja.parent.transform.position = new Vector3(2f, 0f, 1f);

        // 0.3 s of engine time lets TransformSync send the moved golfer before its last sent
        // position is read.
        EngineHost.RunSeconds(0.3f);

        Assert.Equal(NinjaGameMode.Golf, player.GetComponent<GamePlayer>().GameMode);
        // The command's body is the match server's, so the sent position is read where TransformSync keeps it.
        FieldInfo sent = typeof(TransformSync).GetField("lastPosition", BindingFlags.Instance | BindingFlags.NonPublic);
        // The golfer's world position is compared, so it includes the (2, 0, 1) given to its
        // turning parent.
        Assert.Equal(golfNinja.transform.position, sent.GetValue(player.GetComponent<TransformSync>()));

        // Aiming turns the golfer in place, and the turn is sent too.
        golfNinja.parent.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        EngineHost.RunSeconds(0.3f);
        FieldInfo sentRotation = typeof(TransformSync).GetField("lastRotation", BindingFlags.Instance | BindingFlags.NonPublic);
        // The turning parent's Euler angles, (0, 90, 0) here, are what TransformSync should hold
        // as its last sent rotation.
        Assert.Equal(golfNinja.parent.transform.rotation.eulerAngles, sentRotation.GetValue(player.GetComponent<TransformSync>()));
    }

    [Fact]
    public void OpponentsNameShowsOnItsTurnAndTheSwitchToGolfIsAcknowledged()
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();
        player.RpcSyncPlayerData(new NetworkPlayer.PlayerSyncData { PlayFabId = "rival-id", DisplayName = "Rival", NetID = new NetworkInstanceId(9000), PlayerNumber = 1 });
        // The controller's name objects get the Text it writes to, and the banner also gets an
        // Animator, so the first frame can fill both names.
        GameController game = SceneBuilder.Create<GameController>("GameController");
        game.playerNameText.AddComponent<Text>();
        game.opNameText.AddComponent<Text>();
        game.currentPlayerNameDisplay.AddComponent<Text>();
        game.currentPlayerNameDisplay.AddComponent<Animator>();
        Text banner = game.currentPlayerNameDisplay.GetComponent<Text>();

        EngineHost.Frame();

        // The first frame loads the scene named TestHole followed by GetGolfHoleToLoad, and the
        // banner shows the opponent while it is the opponent's turn.
        Assert.Contains("TestHole" + game.GetGolfHoleToLoad(), SceneManager.LoadedSceneNames);
        Assert.Equal("Rival", game.opNameText.GetComponent<Text>().text);
        Assert.Equal("Rival", banner.text);

        player.RpcSetGameMode(NinjaGameMode.Golf, 0, 0f, 0f);
        // SendSwitchToGolf is passed as the Action. After the server's golf mode and the switch,
        // the banner shows the local player's name, and both sides of the golf acknowledgement are
        // logged.
        string log = Logged(EventManager.SendSwitchToGolf);

        Assert.Equal(PlayFabManager.DisplayName, banner.text);
        Assert.Contains("Sending golf ACK", log);
        Assert.Contains("Got an Ack from client netId: " + player.netId, log);
    }

    [Fact]
    public void OpponentsSyncedPositionMovesItsRemoteCopy()
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();
        // The manager is created before the opponent's object is spawned and given its first
        // frame.
        SceneBuilder.Create<GamePlayerManager>("GamePlayerManager");
        NetworkPlayer opponent = Spawn(false);
        EngineHost.Frame();
        GolfNinjaBehavior golfNinja = opponent.GetComponentInChildren<GolfNinjaBehavior>();

        // The opponent walks along x and turns, sent at the server's 5 Hz.
        for (int i = 0; i <= 5; i++)
        {
            // Worked values: for i from 0 to 5, the opponent is sent x = 0 to 5 and a y turn of 0
            // to 50 degrees in steps of 10, each followed by 0.2 s. The ranges checked below (1 to
            // 5, and 5 to 50) let the remote copy trail the last sample instead of matching it
            // exactly.
            player.RpcSyncTransform(opponent.netId, new Vector3(i, 0f, 0f), new Vector3(0f, 10f * i, 0f));
            EngineHost.RunSeconds(0.2f);
        }

        Assert.InRange(golfNinja.transform.position.x, 1f, 5f);
        Assert.InRange(opponent.GetComponentInChildren<RunningBehavior>().transform.position.x, 1f, 5f);
        Assert.InRange(golfNinja.parent.transform.rotation.eulerAngles.y, 5f, 50f);
    }

    [Fact]
    public void EmotesShowInChatBubblesForTheChatTimeEachSideKeepingItsOwn()
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();
        // The bubble prefab is inactive and carries an Animator, so the TransOut trigger can be
        // read on the copies made from it.
        ChatBubbleController prefab = SceneBuilder.Create<ChatBubbleController>("ChatBubble", typeof(Animator));
        prefab.gameObject.SetActive(false);
        GolfChatController chat = SceneBuilder.Create<GolfChatController>("GolfChat");
        chat.chatBubblePrefab = prefab.gameObject;
        var niceShot = new Sprite();
        // The sprites follow emote order, as the checks read them: index 0 is Hello, 1 GoodLuck, 2
        // NiceShot and 4 GoodGame.
        chat.emoteSprites = new[] { new Sprite(), new Sprite(), niceShot, new Sprite(), new Sprite() };

        // The RPC is the opponent's emote and lands under opChatAnchor; Talk is the local player's
        // and lands under playerChatAnchor.
        player.RpcSendChat(GolfChatController.Emotes.NiceShot);
        chat.Talk(GolfChatController.Emotes.GoodLuck);

        ChatBubbleController bubble = chat.opChatAnchor.GetComponentInChildren<ChatBubbleController>();
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Same(niceShot, bubble.emote.sprite);
        ChatBubbleController mine = chat.playerChatAnchor.GetComponentInChildren<ChatBubbleController>();
        Assert.Same(chat.emoteSprites[1], mine.emote.sprite);

        // Running 0.6 s past chatTime lets each bubble fire TransOut and go inactive.
        EngineHost.RunSeconds(chat.chatTime + 0.6f);

        Assert.Contains("TransOut", bubble.GetComponent<Animator>().Triggers);
        Assert.False(bubble.gameObject.activeSelf);
        Assert.False(mine.gameObject.activeSelf);

        // Each side's bubble is kept for that side's next emote.
        chat.Talk(GolfChatController.Emotes.GoodGame);
        player.RpcSendChat(GolfChatController.Emotes.Hello);

        // The earlier bubbles are reused: each anchor still holds a single bubble, now active
        // again with the new emote's sprite.
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Same(chat.emoteSprites[0], bubble.emote.sprite);
        Assert.Single(chat.opChatAnchor.GetComponentsInChildren<ChatBubbleController>());
        Assert.True(mine.gameObject.activeSelf);
        Assert.Same(chat.emoteSprites[4], mine.emote.sprite);
        Assert.Single(chat.playerChatAnchor.GetComponentsInChildren<ChatBubbleController>());
    }

    [Fact]
    public void EndMultiplayerDisconnectsAndClearsTheBots()
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();
        // A bot opponent is added and listed among Opponents, so ending the match can be seen to
        // clear it.
        player.RpcSyncBotData(new BotPlayer.BotSyncData { DisplayName = "Bot Ninja", PlayerNumber = 1, CurrentSkinName = "NinjaMale" });
        Assert.Contains(player.Opponents, opponent => opponent.DisplayName == "Bot Ninja");

        UnityEngine.Object.FindObjectOfType<MainController>().EndMultiplayer();
        EngineHost.Frame();

        // One frame after EndMultiplayer there are no bots, no network player or connection
        // object, no lobby for the player, and multiplayer is off; == is used because Unity
        // reports destroyed objects as null through it.
        Assert.Empty(NetworkPlayer.Bots);
        Assert.True(NetworkPlayer.LocalNetworkPlayer == null);
        Assert.True(UnityEngine.Object.FindObjectOfType<NetworkPlayer>() == null);
        Assert.True(UnityEngine.Object.FindObjectOfType<ClientConnection>() == null);
        Assert.Null(MatchmakingService.LobbyOf(PlayFabManager.PlayFabId));
        Assert.False(CommandLineArgs.IsMultiplayer);
    }

    [Fact]
    public void NetworkedRoundFromTheMenusButtonRunsToTheBallByTheRoundsStickAndTakesTheSecondShot()
    {
        (NetworkPlayer player, GolfHole hole) = NetworkedRound();
        // Strokes are read from the same GamePlayer the hole was built with.
        GamePlayer gamePlayer = hole.Player;
        hole.Golf.SelectClub(ClubType.Iron);
        hole.Golf.StartShot(0.5f, 0f);
        // The first shot sends the player running; up to 600 frames are allowed for the switch.
        Assert.True(EngineHost.RunUntil(() => gamePlayer.GameMode == NinjaGameMode.Running, 600));

        // Holding the stick forward runs to the ball, where golf resumes and the client logs its
        // golf acknowledgement.
        PushStickForward();
        string log = Logged(() => Assert.True(EngineHost.RunUntil(() => gamePlayer.GameMode == NinjaGameMode.Golf, 600)));
        Input.SetMouseButton(0, false);
        EngineHost.Frame();
        Assert.Contains("Sending golf ACK", log);

        // The server confirms golf before the second shot, which brings the count to 2 in both the
        // stats and the HUD text.
        player.RpcSetGameMode(NinjaGameMode.Golf, 0, 0f, 0f);
        hole.Golf.StartShot(0.5f, 0f);
        Assert.Equal(2, gamePlayer.GameStats.Strokes);
        Assert.Equal("Strokes: 2", hole.Game.playerStrokesText.GetComponent<Text>().text);
    }

    /// <summary>
    /// The player always ends with 1 stroke and 1 kill. Worked cases: an opponent with 2 strokes
    /// loses whatever its kills (5 here), and one with 0 strokes wins. With 1 stroke each, the
    /// opponent loses with 0 kills and wins with 2, and 1 kill is a tie, which goes to the player.
    /// </summary>
    [Theory]
    [InlineData(2, 5, true)]
    [InlineData(0, 0, false)]
    [InlineData(1, 0, true)]
    [InlineData(1, 2, false)]
    [InlineData(1, 1, true)]
    public void WinnerHasFewerStrokesThenMoreKillsCountedOnTheHudAndATieGoesToThePlayer(int opStrokes, int opKills, bool playerWins)
    {
        (NetworkPlayer player, GolfHole hole) = NetworkedRound();
        NetworkPlayer opponent = Spawn(false);
        GameController game = hole.Game;
        // The player's single stroke and the opponent's opStrokes are counted on the HUD
        // controller.
        game.IncPlayerStrokes();
        for (int i = 0; i < opStrokes; i++) game.IncOpStrokes();

        // The player's runner kills an enemy; the opponent's kills arrive with its stats.
        var enemy = new GameObject("Enemy", typeof(Animator)).AddComponent<EnemyNinjaBehavior>();
        // The frame lets the new enemy start before the switch to running, so the kill below
        // counts for the player's runner.
        EngineHost.Frame();
        EventManager.SendSwitchToRunning();
        enemy.TakeDamage(Vector3.forward, 0f, true);
        // The opponent's stats arrive by netId. With 0 kills its kill text stays empty; otherwise
        // it reads "Ninjas Killed: " followed by the count.
        player.RpcSetPlayerStatsData(opponent.netId, opStrokes, opKills, 0);
        game.TransitionToVictory();

        Assert.Equal("Ninjas Killed: 1", game.playerNinjasKilledText.GetComponent<Text>().text);
        Assert.Equal(opKills > 0 ? "Ninjas Killed: " + opKills : "", game.opNinjasKilledText.GetComponent<Text>().text);
        Assert.Equal(playerWins, game.IsPlayerWinner());
    }

    /// <summary>
    /// A networked round from the menu's multiplayer button: the player's network object is made on
    /// the matchmaking screen, then the golf scene comes with its hole, stick and HUD, and the match
    /// server puts the player in golf.
    /// </summary>
    private static (NetworkPlayer, GolfHole) NetworkedRound()
    {
        (ClientConnection connection, NetworkPlayer player) = JoinMatch();
        // The golf effects, a hole at (0, 0.5, 0) for the player's GamePlayer, floating text and
        // the stick all exist before the frame that starts them and before the server's golf mode.
        player.gameObject.AddComponent<GolfNinjaEffectController>();
        var hole = new GolfHole(new Vector3(0f, 0.5f, 0f), player.GetComponent<GamePlayer>());
        SceneBuilder.Create<FloatingTextController>("FloatingText");
        CreateStick();
        EngineHost.Frame();
        player.RpcSetGameMode(NinjaGameMode.Golf, 0, 0f, 0f);
        EngineHost.Frame();
        return (player, hole);
    }

    /// <summary>
    /// A logged-in player picks multiplayer (the menu sets it), the matchmaking scene's connection
    /// gets a seat, the engine spawns the player's network object, whose Start asks the match server
    /// to redeem the ticket, and the server redeems it at the matchmaking service.
    /// </summary>
    private static (ClientConnection, NetworkPlayer) JoinMatch()
    {
        (ClientConnection connection, NetworkPlayer player) = Seat();

        // This is the match server's side: the ticket is the JSON the connection holds, and
        // redemption counts as a success exactly when the service returns no Error, which is what
        // the RPC passes on.
        RedeemMatchmakingTicketResponse answer = MatchmakingService.Redeem(new RedeemMatchmakingTicketRequest
        {
            PlayFabId = PlayFabManager.PlayFabId,
            LobbyId = connection.LobbyId,
            Ticket = JsonConvert.DeserializeObject<MatchmakingTicket>(connection.MatchmakingAuthTicket)
        });
        player.RpcOnRedeemMatchmakingTicket(answer.Error == null);
        return (connection, player);
    }

    /// <summary>
    /// The player's side up to the ticket's redemption: the player presses the main menu's
    /// multiplayer button, the matchmaking scene's connection gets a seat from the matchmaking
    /// service and the player's network object asks the match server to redeem the ticket.
    /// </summary>
    private static (ClientConnection, NetworkPlayer) Seat()
    {
        // LogIn returns the boot scene, whose loading UI button leads to the menu; each
        // SetActiveScene comes before the objects meant for that scene are created.
        LogIn().LoadingUI.OnPlayfabButtonClicked();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("MainMenu"));
        CarrouselController carrousel = CreateCarrousel();
        EngineHost.Frame();
        carrousel.StartMultiplayer();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Matchmaking"));
        ClientConnection connection = SceneBuilder.Create<ClientConnection>("ClientConnection");
        // The connection has up to 10 frames to get a lobby from the service.
        Assert.True(EngineHost.RunUntil(() => connection.LobbyId != null, 10));
        NetworkPlayer player = Spawn(true);
        EngineHost.Frame();
        return (connection, player);
    }

    /// <summary>The matchmaking scene's screen, with one opponent label.</summary>
    private static MatchmakingController OpenMatchmakingScreen()
    {
        MatchmakingController screen = SceneBuilder.Create<MatchmakingController>("MatchmakingScreen");
        // The screen's private label array is replaced with a single Text, which the tests read as
        // index 0.
        SceneBuilder.Set(screen, "opponentNameTexts", new[] { SceneBuilder.Create("OpponentName", typeof(Text)).GetComponent<Text>() });
        EngineHost.Frame();
        return screen;
    }

    /// <summary>
    /// A player's network object as the engine spawns it: the player with its stats, its golf ninja
    /// under the object that turns it, and its running ninja.
    /// </summary>
    private static NetworkPlayer Spawn(bool isLocalPlayer)
    {
        var root = new GameObject(isLocalPlayer ? "Player" : "Opponent");
        // The root stays inactive while its components and children are added; Unity defers Awake
        // and OnEnable on an inactive object, so they run once, at SetActive(true), with the whole
        // hierarchy in place.
        root.SetActive(false);
        NetworkPlayer networkPlayer = root.AddComponent<NetworkPlayer>();
        networkPlayer.isLocalPlayer = isLocalPlayer;
        root.AddComponent<GamePlayer>();
        root.AddComponent<GameStatsController>();
        root.AddComponent<TransformSync>();
        var turn = new GameObject("GolfNinjaTurn");
        turn.transform.SetParent(root.transform, false);
        GolfNinjaBehavior golfNinja = new GameObject("GolfNinja").AddComponent<GolfNinjaBehavior>();
        golfNinja.transform.SetParent(turn.transform, false);
        // The golfer's parent field is the turning object, which the tests move and rotate to
        // steer it.
        golfNinja.parent = turn;
        SceneBuilder.Create<RunningBehavior>("RunNinja").transform.SetParent(root.transform, false);
        root.SetActive(true);
        return networkPlayer;
    }

    /// <summary>What the game logs while the action runs.</summary>
    private static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        // Output goes to a fresh writer with verbose logging on; finally restores both even if the
        // action throws, so later output is not captured.
        Console.SetOut(log);
        Debug.Verbose = true;
        try
        {
            action();
        }
        finally
        {
            Debug.Verbose = false;
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
