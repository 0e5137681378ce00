using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class CarrouselController : MonoBehaviour
{
    public enum CourseBelt { white, yellow, orange, green, blue, purple, red, brown, black }
    MainMenuController mainMenuController;
    public float speed;
    public float margin;
    public float maxGrowth;
    public float minGrowth;
    public float growthSpeed;
    public GameObject tourBeltPrefab;
    private List<GameObject> tourBelts;
    public int whitePrice;
    public int yellowPrice;
    public int orangePrice;
    public int greenPrice;
    public int bluePrice;
    public int purplePrice;
    public int redPrice;
    public int brownPrice;
    public int blackPrice;

    List<float> transitionPoints = new List<float>();
    List<String> activeCourses = new List<String> {"white","yellow"};

    Button[] carContent;
    float carWidth;
    float carSpace;
    float offset;
    float moveInc;

    public GameObject multiplayerButton;

    RectTransform rectTransform;

    [SerializeField]
    private DailyChallengeCarrouselItem dailyChallengeItem;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    void Start()
    {
        CommandLineArgs.IsMultiplayer = false;
        mainMenuController = FindObjectOfType<MainMenuController>();

        SetupTours();

        carContent = GetComponentsInChildren<Button>();
        carWidth = carContent[0].GetComponent<RectTransform>().rect.width;
        carSpace = GetComponent<HorizontalLayoutGroup>().spacing;
        offset = carWidth / 2 + carSpace / 2;
        moveInc = carWidth + carSpace;
        transitionPoints.Add(0);

        for (int i = 0; i < carContent.Length; i++)
        {
            transitionPoints.Add(offset + moveInc * i);
        }

        int padX = (int)GetComponentInParent<ScrollRect>().GetComponent<RectTransform>().rect.width;
        padX /= 2;
        padX -= (int)carWidth / 2;
        GetComponent<HorizontalLayoutGroup>().padding.left = padX;
        GetComponent<HorizontalLayoutGroup>().padding.right = padX;
    }

    private void Update()
    {
        float newX = Math.Abs(rectTransform.anchoredPosition.x);
        bool mouse = false;
        float target = 0;

        if (Input.GetMouseButton(0))
            mouse = true;

        for (int i = 0; i < transitionPoints.Count-1; i ++) {
            if (newX > transitionPoints[i] && newX <= transitionPoints[i+1]) {
                target = transitionPoints[i+1] - transitionPoints[i];
                target /= 2;
                target += transitionPoints[i];
            }
        }

        if (target < moveInc)
            target = 0;

        if (!mouse) {
            if (newX < target - margin) {
                newX += speed * Time.deltaTime;
            } else if (newX > target + margin) {
                newX -= speed * Time.deltaTime;
            } else {
                newX = target;
            }

            rectTransform.anchoredPosition = new Vector2(-newX, rectTransform.anchoredPosition.y);
        }
    }

    private void SetupTours()
    {
        tourBelts = new List<GameObject>();

        if(!PlayFabManager.IsNewPlayer)
        {
            var dailyChallengeItemLocal = Instantiate<DailyChallengeCarrouselItem>(dailyChallengeItem, gameObject.transform);

            var dailyChallengeHole = DataStore.ResortData.Resorts.Find(r => r.ID == DataStore.LocalPlayerData.DailyChallenge.ResortID).Holes.Find(h => h.ID == DataStore.LocalPlayerData.DailyChallenge.HoleID);
            dailyChallengeItemLocal.Name = dailyChallengeHole.Name;
            dailyChallengeItemLocal.IsFreeTry = DataStore.LocalPlayerData.DailyChallengeTicketCount > 0;
            dailyChallengeItemLocal.FirstPrize = DataStore.LocalPlayerData.DailyChallenge.FirstRewardID;
            dailyChallengeItemLocal.SecondPrize = DataStore.LocalPlayerData.DailyChallenge.SecondRewardID;
        }       

        foreach (var resort in DataStore.ResortData.Resorts)
        {
            var tour = Instantiate(tourBeltPrefab, gameObject.transform);
            tour.GetComponent<TourBeltController>().SetupResort(resort);
        }
    }

    public void StartWhiteBelt()
    {
        mainMenuController.GoToMatchmaking(whitePrice, "white");
    }

    public void StartYellowBelt()
    {
        mainMenuController.GoToMatchmaking(yellowPrice, "yellow");
    }

    public void StartOrangeBelt()
    {
        mainMenuController.GoToMatchmaking(orangePrice, "orange");
    }

    public void StartGreenBelt()
    {
        mainMenuController.GoToMatchmaking(greenPrice);
    }

    public void StartBlueBelt()
    {
        mainMenuController.GoToMatchmaking(bluePrice);
    }

    public void StartPurpleBelt()
    {
        mainMenuController.GoToMatchmaking(purplePrice);
    }

    public void StartRedBelt()
    {
        mainMenuController.GoToMatchmaking(redPrice);
    }

    public void StartBrownBelt()
    {
        mainMenuController.GoToMatchmaking(brownPrice);
    }

    public void StartBlackBelt()
    {
        mainMenuController.GoToMatchmaking(blackPrice);
    }

    public void StartMultiplayer()
    {
        CommandLineArgs.IsMultiplayer = true;
        mainMenuController.GoToMatchmaking(whitePrice);
    }

    public void StartTutorial()
    {
        CommandLineArgs.IsMultiplayer = false;
        mainMenuController.GoToMatchmaking(0);
    }

    void StartDebug()
    {
        CommandLineArgs.IsMultiplayer = false;
        mainMenuController.OpenPopupDebugCourseSelect();
    }

}
