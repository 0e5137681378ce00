using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The golf scene's course panel: the name and par of the course being played.
/// </summary>
public class CourseInformationController : MonoBehaviour
{
    [SerializeField] private Text courseNameText;
    [SerializeField] private Text parText;

    /// <summary>
    /// Shows MainController.CourseInfo, so it is called once SetCourseInfo has set the course.
    /// </summary>
    public void Setup()
    {
        courseNameText.text = MainController.CourseInfo.name;
        parText.text = "Par " + MainController.CourseInfo.par;
    }
}
