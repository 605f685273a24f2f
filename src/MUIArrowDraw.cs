/*
 * Draws a drag-to-aim arrow and reports the shot on release. While the button is held, Update
 * turns the drag into an angle and a power from 0 to 1, then places and tints the line and arrow
 * images. On release it hides them and emits OnArrowDragFinish unless the power is too small.
 * Instance holds the most recently awakened copy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TelbeNex;

public class MUIArrowDraw : MonoBehaviour
{
    [SerializeField]
    private Image imageArrow;
    [SerializeField]
    private Image imageLine;
    [SerializeField]
    private Image imageFinger;

    public bool reverseAngle = true;

    public float distanceMax = 200f;

    public float dragOffsetScale = 2f;

    public float arrowLineWidth = 12;

    public float arrowSizeMax = 0.5f;

    public static MUIArrowDraw Instance;

    public bool isDraging;

    public Vector3 dragStartPos;

    public float radiusOffset;

    private float lastPower;

    private float lastAngle;
    void Awake()
    {
        Instance = this;
        if (imageFinger)
        {
            imageFinger.gameObject.SetActive(false);
        }
        imageArrow.gameObject.SetActive(false);
        imageLine.gameObject.SetActive(false);
    }
    /// <summary>
    /// Converts a world point to screen pixels, so the arrow's pivot sits over that object on
    /// screen.
    /// </summary>
    public void SetArrowStartPosition(Vector3 position)
    {
        transform.position = Camera.main.WorldToScreenPoint(position);
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDraging = true;
            dragStartPos = Input.mousePosition;
            if (imageFinger)
            {
                imageFinger.gameObject.SetActive(true);
                imageFinger.transform.position = dragStartPos;
            }
            imageArrow.gameObject.SetActive(true);
            imageLine.gameObject.SetActive(true);
        }
        if (isDraging && Input.GetMouseButton(0))
        {
            Vector3 dragVector = Input.mousePosition - dragStartPos;
            // angle is measured about +Z and rotates the images. shootAngle is measured about -Z,
            // so it has the opposite sign before the shared 180-degree offset that makes the arrow
            // point away from the pull.
            float angle = Vector3.SignedAngle(Vector3.up, dragVector.normalized, Vector3.forward) + (reverseAngle ? 180f : 0f);
            float shootAngle = Vector3.SignedAngle(Vector3.up, dragVector.normalized, Vector3.back) + (reverseAngle ? 180f : 0f);
            Vector3 linePosition = default;
            Vector3 arrowPosition = default;
            Quaternion rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
            // Drag length is scaled, then capped. A 60 pixel drag with scale 2 gives 120, and with
            // distanceMax 200 that is power 0.6.
            float distance = Vector3.Distance(Input.mousePosition, dragStartPos) * dragOffsetScale;
            if (distance > distanceMax)
            {
                distance = distanceMax;
            }
            imageLine.transform.rotation = rotation;
            // These rotate the up direction by angle. The line starts radiusOffset from the pivot,
            // and the arrow sits a further distance out.
            linePosition.y = radiusOffset * Mathf.Cos(angle * Mathf.Deg2Rad);
            linePosition.x = -radiusOffset * Mathf.Sin(angle * Mathf.Deg2Rad);
            arrowPosition.y = (radiusOffset + distance) * Mathf.Cos(angle * Mathf.Deg2Rad);
            arrowPosition.x = -(radiusOffset + distance) * Mathf.Sin(angle * Mathf.Deg2Rad);
            lastAngle = shootAngle;
            float power = distance / distanceMax;
            lastPower = power;
            // Size grows from half at power 0 to full at power 1, so power 0.6 gives 0.8.
            float scale = 0.5f * power + 0.5f;
            imageLine.transform.localPosition = linePosition;
            imageLine.GetComponent<RectTransform>().sizeDelta = new Vector2(arrowLineWidth * scale, distance);
            imageArrow.transform.localScale = new Vector3(scale, scale, scale) * arrowSizeMax;
            imageArrow.transform.localPosition = arrowPosition;
            imageArrow.transform.rotation = imageLine.transform.rotation;
            Color targetColor = new Color(1, 1, 1);
            // Color ramps toward red. Full power is red, power 0.6 gives (1, 0.8, 0), and power
            // 0.2 gives (1, 1, 0.3).
            if (power >= 1)
            {
                targetColor = new Color(1, 0, 0);
            }
            else if (power >= 0.5f)
            {
                targetColor = new Color(1, 1 * ((1 - power) / 0.5f), 0);
            }
            else
            {
                targetColor = new Color(1, 1, 1 * (0.5f - power));
            }
            imageLine.color = Color.Lerp(imageLine.color, targetColor, Time.deltaTime * 10);
            imageArrow.color = Color.Lerp(imageArrow.color, targetColor, Time.deltaTime * 10);
        }
        if (isDraging && Input.GetMouseButtonUp(0))
        {
            isDraging = false;
            if (imageFinger)
            {
                imageFinger.transform.position = default;
                imageFinger.gameObject.SetActive(false);
            }
            imageArrow.gameObject.SetActive(false);
            imageLine.gameObject.SetActive(false);
            // Short pulls are dropped without a message. With the default values, power 0.1 is a
            // 10 pixel drag.
            if (lastPower <= 0.1)
            {
                return;
            }
            MessageCenter.Instance.Emit("OnArrowDragFinish", lastPower, lastAngle);
        }
    }
}
