using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an icon over its object on the screen. While the object is off the screen or behind the
/// camera, the icon waits at the screen's edge, m_edgeBuffer pixels inside it, on the line from the
/// centre toward the object.
/// </summary>
public class UIIndicatorManager : MonoBehaviour
{
    public Sprite m_targetIconOnScreen;
    public float m_edgeBuffer;
    public Vector3 m_targetIconScale;
    public GameObject m_iconImage;

    void Start()
    {
        m_iconImage = new GameObject("Indicator");
        m_iconImage.AddComponent<RectTransform>();
        m_iconImage.AddComponent<Image>().sprite = m_targetIconOnScreen;
        m_iconImage.transform.parent = GameObject.Find("Canvas").transform;
        m_iconImage.transform.localScale = m_targetIconScale;
    }

    void LateUpdate()
    {
        Vector3 screenPoint = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        bool behind = screenPoint.z < 0;

        if (behind || screenPoint.x < 0 || screenPoint.x > Screen.width || screenPoint.y < 0 || screenPoint.y > Screen.height)
        {
            Vector3 toward = new Vector3(screenPoint.x - centre.x, screenPoint.y - centre.y, 0);
            // Behind the camera the projection is mirrored through the centre.
            if (behind) toward = -toward;

            // Stretch the line from the centre until it meets the edge less the buffer.
            float scaleX = toward.x == 0 ? float.MaxValue : (centre.x - m_edgeBuffer) / Mathf.Abs(toward.x);
            float scaleY = toward.y == 0 ? float.MaxValue : (centre.y - m_edgeBuffer) / Mathf.Abs(toward.y);
            screenPoint = centre + toward * (scaleX < scaleY ? scaleX : scaleY);
        }

        m_iconImage.transform.position = new Vector3(screenPoint.x, screenPoint.y, 0);
    }
}
