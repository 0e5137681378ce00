/*
 * Moves an overhead camera rig each frame. While a reset is armed it glides the pivot toward a
 * reset point, then it clamps the pivot's pitch, then it sets the child camera's distance from the
 * zoom slider. ResetToTarget arms the reset by setting the point, the start distance and the flag
 * that Update checks.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class AerialCameraPositionController : MonoBehaviour
{

    public GameObject target;

    public Slider zoomControl;


    public float minZoomDistance;
    private float maxDistance;
    public float defaultDistance = 750f;
    private float resetSpeed = 2000f;
    public float CurrentPercent { get; private set; }

    private GolfController golfController;

    public GameObject aerialViewHUD;

    private bool reset;

    private float resetDistance;
    // Use this for initialization
    void Start()
    {
        var gamePlayers = FindObjectOfType<GamePlayerManager>().GamePlayers;
        foreach(GamePlayer gp in gamePlayers)
        {
            if(gp.IsLocalPlayer())
            {
                golfController = gp.GolfController;
                break;
            }
        }

        // With the default 750 this is 1500, the camera distance at slider value 1.
        maxDistance = defaultDistance * 2;


    }

    // Update is called once per frame
    void Update()
    {
        
        if (reset) ResetPosition();

        CheckBounds();
        CheckZoom();

    }

    public void CheckBounds()
    {
        Vector3 rotation = this.transform.eulerAngles;
        // Keeps the pitch in the wrapped band 340–360 and 0–50; e.g. 200 snaps to 340 and 120
        // snaps to 50.
        if (rotation.x < 340 && rotation.x > 180)
            rotation.x = 340;

        else if (rotation.x > 50 && rotation.x < 180)
            rotation.x = 50;
        this.transform.eulerAngles = rotation;

    }

    public void CheckZoom()
    {

        float percent = zoomControl.value;
        // The camera must be the pivot's first child.
        Transform cam = transform.GetChild(0);
        float distanceToCam = Vector3.Distance(cam.position, transform.position);
        float newDistance = maxDistance * percent;
        // A positive value pulls the camera in and a negative one pushes it out; e.g. slider 0.5
        // with max 1500 and the camera 900 away moves it 150 inward in one step.
        float translateVal = distanceToCam - newDistance;
        cam.position = Vector3.MoveTowards(cam.position, this.transform.position, translateVal);
    }

    public void SetStartPosition(Vector3 startPos)
    {
        this.transform.position = startPos;
    }
    public void ResetToTarget()
    {
        Vector3 pos = target.transform.position;
        Vector3 dir = Camera.main.transform.forward;
        float yClamp = this.transform.position.y;
        float stepLength = 0.5f;

        // This steps in 0.5-unit increments along the camera's forward vector down to the camera's
        // height; a level or upward view never gets there, so the target's own point is kept.
        while (pos.y > yClamp && dir.y < 0)
        {
            pos = pos + stepLength * dir;
        }
        resetPosition = pos;

        resetDistance = Vector3.Distance(this.transform.position, resetPosition);

        reset = true;

    }

    public void ResetPosition()
    {
        Vector3 cameraPos = this.transform.position;
        float percentOfDistance = Vector3.Distance(this.transform.position, this.resetPosition) / resetDistance;

        // Speed scales with the distance left, so the glide starts at twice resetSpeed (4000
        // units/s) and eases off; with 10% left it is 400.
        float speed = resetSpeed * percentOfDistance * 2;

        cameraPos = Vector3.MoveTowards(cameraPos, resetPosition, speed * Time.deltaTime);

        // Ends the reset within 5 units, since the easing speed shrinks along with the distance.
        if (Vector3.Distance(cameraPos, resetPosition) < 5) reset = false;

        this.transform.position = cameraPos;



    }


   
}
