using UnityEngine;

/// <summary>
/// Picks the Animator Direction index from the character's yaw plus the camera angle.
/// </summary>
public class AnimationDirection : MonoBehaviour
{
    private Animator _anim;
    [SerializeField]
    private bool _isDiagonal;
    private int _dirOffset;

    private CameraSmoothFollow _cam;

    //Angle values
    private int _direction = -1;
    float _angleOffset = 45.0f;

    void Awake()
    {
        //Choosing the right animator
        _anim = GetComponentInChildren<Animator>();

        //If diagonal the rotation offset doesn't need 45 degrees
        if (_isDiagonal)
        {
            // Diagonal sprite sets use indices 4 to 7 and no 45 degree shift; the others use 0 to
            // 3 with quadrant borders moved by 45 degrees.
            _angleOffset = 0.0f;
            _dirOffset = 4;
        }

        // Needs a main camera at Awake. Without CameraSmoothFollow on it, only the character's own
        // yaw counts.
        _cam = Camera.main.GetComponent<CameraSmoothFollow>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateDirection();
    }

    //Calculates the actual facing direction according to camera and moving direction
    public void UpdateDirection()
    {
        float tAngle;

        if (_cam)
        {
            // All terms are non-negative, so the result lies in [0,360). Yaw 100, CameraAngleY 360
            // and offset 45 give 505 % 360 = 145, which is direction 1.
            tAngle = (transform.rotation.eulerAngles.y + _cam.CameraAngleY + _angleOffset) % 360;
        } else
        {
            tAngle = (transform.rotation.eulerAngles.y + _angleOffset) % 360;
        }

        // Quadrants: under 90 is 2, under 180 is 1, under 270 is 0, and the rest is 3, each plus
        // the diagonal offset.
        if (tAngle < 90)
        {
            _direction = 2 + _dirOffset;
        } else if (tAngle < 180)
        {
            _direction = 1 + _dirOffset;
        } else if (tAngle < 270)
        {
            _direction = 0 + _dirOffset;
        } else
        {
            _direction = 3 + _dirOffset;
        }

        //Animator's Direction parameter is an enum with 8 elements so direction has to be cast to one of those
        _anim.SetInteger("Direction", _direction);
    }
}
