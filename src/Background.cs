/*
 * Moves a background layer with the camera for a parallax effect. Each LateUpdate the layer's x,
 * and y when VerticalMovement is set, becomes its initial position plus the camera's distance from
 * the layer's bounds center times scale. GetTilePercent measures how far the camera has crossed
 * the layer's bounds, widened by half the camera width on each side. With LocalCamera on, the
 * layer moves only while that fraction is strictly between 0 and 1, and the fraction also drives
 * an optional lens flare's brightness. Init records the start position and the renderer bounds
 * that all of this is measured from.
 */
using UnityEngine;
using System;

public class Background : MonoBehaviour
{
    /// <summary>
    /// Starts true and is turned off only in LateUpdate when MouseReact is set.
    /// </summary>
    private bool LocalCamera = true;

    private bool reinit = false;

    public float scale;
    public bool VerticalMovement = false;
    public bool MouseReact = false;
    public LensFlare flare;

    private Vector3 cameraAbsPosition;
    private Vector3 initialTileAbsPosition;
    private Vector3 initialTileLocalPosition;

    /// <summary>
    /// Offset of the combined bounds center from the transform, used to measure the camera against
    /// the visible content rather than the pivot.
    /// </summary>
    Vector3 offset;

    public Camera cam;

    Bounds combinedBounds;

    private float localCameraKoef = 0f;
    private float donePercent = 0f;

    void Destroy()
    {
    }

    void Awake()
    {
        cam = Camera.main;
    }

    void Start()
    {
        Init();
    }


    public void SetBounds()
    {
        combinedBounds = new Bounds();
        // Seeds the bounds from the first renderer found, which may be this object's own; with no
        // renderer, the bounds stay empty and the width is 0.
        Renderer rend = transform.GetComponentInChildren<Renderer>();
        if (rend != null)
        {
            combinedBounds = rend.bounds;
            Renderer[] rends = transform.GetComponentsInChildren<Renderer>();
            if (rends.Length > 0)
            {
                foreach (Renderer subRend in rends)
                {
                    if (subRend != gameObject.GetComponent<Renderer>())
                    {
                        combinedBounds.Encapsulate(subRend.bounds);
                    }
                }
            }
            else
            {
                Debug.Log("No renderers found!", gameObject);
            }
        }
        else
        {

        }
    }

    void Gizmo()
    {
        SetCollider();
        Gizmos.color = new Color(1, 1, 1, 0.3f);
        Vector3 size = Vector3.one;
        size.x = combinedBounds.size.x;
        size.y = combinedBounds.size.y;
        size.z = combinedBounds.size.z;
        Gizmos.DrawWireCube(combinedBounds.center, size);
        // Previews the distance the camera must travel for the layer to cross its own width; scale
        // 1 means the layer never falls behind, so an extreme width is drawn instead.
        if (scale > 0)
        {
            if (scale == 1f)
            {
                Gizmos.color = Color.red;
                size.x = combinedBounds.size.x * 10000;
            }
            else if (scale > 1)
            {
                Gizmos.color = Color.yellow;
                size.x = combinedBounds.size.x / (scale - 1);
            }
            else
            {
                Gizmos.color = Color.blue;
                size.x = combinedBounds.size.x / (scale - 1);
            }
        }
        else
        {
            size.x = combinedBounds.size.x / (1 - scale);
            Gizmos.color = Color.green;
        }

        Gizmos.DrawWireCube(combinedBounds.center + (initialTileAbsPosition - transform.position), size);
    }

    void OnDrawGizmos()
    {
    }

    void OnDrawGizmosSelected()
    {
        Gizmo();
    }
    public void SetCollider()
    {
        SetBounds();
        offset = combinedBounds.center - gameObject.transform.position;
    }

    public float GetWidth()
    {
        return combinedBounds.size.x;
    }

    public float GetXOffset()
    {
        return offset.x;
    }

    public float GetYOffset()
    {
        return offset.y;
    }

    void OnEnable()
    {
        Init();
    }

    internal void EditorUpdate()
    {
        LateUpdate();
    }

    void LateUpdate()
    {
        if (reinit)
        {
            Init();
            reinit = false;
        }

        if (cam == null)
        {
            cam = Camera.main;
        }

        cameraAbsPosition = cam.transform.position;

        if (MouseReact)
        {
            LocalCamera = false;
            Vector3 mousePos = Input.mousePosition -
                           new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Debug.Log(mousePos);
            // In MouseReact mode the mouse's world point replaces the camera position.
            cameraAbsPosition = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        localCameraKoef = 0f;
        donePercent = GetTilePercent();

        if (LocalCamera)
        {
            if (IsTileVisible())
            {
                // Outside its span the factor stays 0, so the layer rests at its initial position.
                localCameraKoef = 1f;
            }
        }
        else
        {
            localCameraKoef = 1f;
        }

        float y = initialTileAbsPosition.y;
        if (VerticalMovement)
        {
            y = (cameraAbsPosition.y - initialTileAbsPosition.y - GetYOffset()) * (scale * localCameraKoef) + initialTileAbsPosition.y;
        }

        if (flare != null)
        {
            // Brightest at the middle of the span: a fraction of 0.5 gives 1, and 0.75 gives 0.5.
            flare.brightness = 1f - Math.Abs(donePercent - 0.5f) * 2;
        }
        // With the layer at x 0, offset 0, scale 0.5 and the camera at 10, the layer moves to 5.
        SetPosition(new Vector3((cameraAbsPosition.x - initialTileAbsPosition.x - GetXOffset()) * (scale * localCameraKoef) + initialTileAbsPosition.x, y, initialTileAbsPosition.z));
    }

    bool IsTileVisible()
    {
        return donePercent > 0f && donePercent < 1f;
    }

    float GetTilePercent()
    {
        float cameraWidth = UIUtils.GetCameraWidth();
        float leftBorder = GetTileLeftBorder(cameraWidth);
        float rightBorder = GetTileRightBorder(cameraWidth);
        // When the camera sits exactly on a border, no branch matches and the previous frame's
        // fraction is kept.
        if (leftBorder > cameraAbsPosition.x)
        {
            donePercent = 0f;
        }
        if (rightBorder < cameraAbsPosition.x)
        {
            donePercent = 1f;
        }
        if (leftBorder < cameraAbsPosition.x && cameraAbsPosition.x < rightBorder)
        {
            // Sets the shared factor as a side effect; LateUpdate resets it before this call and
            // decides it again afterwards.
            localCameraKoef = 1f;
            // With a span from -15 to 15 and the camera at 0, this gives 1 - 15/30 = 0.5.
            donePercent = 1 - (rightBorder - cameraAbsPosition.x) / (rightBorder - leftBorder);
        }
        else
        {

        }
        return donePercent;
    }

    float GetBackgroundRightBorder(float cameraWidth)
    {
        // Includes half the camera width, so the span starts when the layer's left edge reaches
        // the screen's right edge.
        return initialTileAbsPosition.x + GetWidth() / 2 + GetXOffset() + cameraWidth / 2;
    }

    float GetBackgroundLeftBorder(float cameraWidth)
    {
        return initialTileAbsPosition.x - GetWidth() / 2 + GetXOffset() - cameraWidth / 2;
    }

    float GetTileRightBorder(float cameraWidth)
    {
        return GetBackgroundRightBorder(cameraWidth);
    }

    float GetTileLeftBorder(float cameraWidth)
    {
        return GetBackgroundLeftBorder(cameraWidth);
    }

    private void SetPosition(Vector3 newPos)
    {
        transform.position = newPos;
    }

    public void Revert()
    {
        // Restores the local position recorded by the last Init.
        transform.localPosition = initialTileLocalPosition;
        Debug.Log("Transform " + transform.name + " X:" + initialTileLocalPosition.x);
    }

    public void Init()
    {
        // Called from both OnEnable and Start, so the start position is re-read each time the
        // object is enabled.
        initialTileAbsPosition = transform.position;
        initialTileLocalPosition = transform.localPosition;
        cameraAbsPosition = Vector3.zero;
        if (!LocalCamera)
        {
            // Nested Background components throw, since each one positions its own transform in
            // world space.
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                if (parent.GetComponent<Background>() != null)
                {
                    throw new System.Exception(string.Format("Nested background components in {0} and {1}", parent.name, name));
                }
            }
        }

        SetCollider();
    }
}
