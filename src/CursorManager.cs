/*
 * Sets a custom cursor with its hotspot at the texture's top-left corner, only in the editor or a
 * Windows build.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public Texture2D cursorTexture;
    public CursorMode cursorMode = CursorMode.ForceSoftware;
    private Vector2 hotSpot = Vector2.zero;
    
    // Use this for initialization
    void Start()
    {
        if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) { Cursor.SetCursor(cursorTexture, hotSpot, cursorMode); }
        
    }
}
