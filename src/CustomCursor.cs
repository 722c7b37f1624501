using UnityEngine;

/// <summary>
/// Custom cursor node placed on player character. Provides interface to change cursor
/// </summary>
public class CustomCursor : MonoBehaviour
{
    /// <summary>
    /// List of available cursors to set
    /// </summary>
    public enum Cursors
    {
        None, Arrow, Busy, Look, Enter, Blocked, Arrest
    }

    /// <summary>
    /// Set by Awake; a second instance logs an error but still replaces the first.
    /// </summary>
    static CustomCursor _instance;
    /// <summary>
    /// Accessor instance to CustomCursor singleton
    /// </summary>
    public static CustomCursor Instance
    {
        get
        {
            return _instance;
        }
        private set
        {
            if (_instance != null)
            {
                Debug.LogError("[CustomCursor] Singleton already set");
            }
            _instance = value;
        }
    }

    /// <summary>
    /// The arrow texture
    /// </summary>
    public Texture2D arrowTexture;
    /// <summary>
    /// The clock texture
    /// </summary>
    public Texture2D clockTexture;
    /// <summary>
    /// The examine texture
    /// </summary>
    public Texture2D examineTexture;
    /// <summary>
    /// The negative texture
    /// </summary>
    public Texture2D negativeTexture;
    /// <summary>
    /// The arrest texture
    /// </summary>
    public Texture2D arrestTexture;
    /// <summary>
    /// The shoot texture
    /// </summary>
    public Texture2D shootTexture;
    /// <summary>
    /// The getin texture
    /// </summary>
    public Texture2D getinTexture;

    /// <summary>
    /// Default cursor as specified by calling SetDefaultCursor
    /// </summary>
    public Cursors defaultCursor;

    /// <summary>
    /// Sets the default cursor.
    /// </summary>
    /// <param name="cursor">The cursor.</param>
    public void SetDefaultCursor(Cursors cursor)
    {
        defaultCursor = cursor;
        _change(cursor);
    }

    /// <summary>
    /// Restores the default cursor.
    /// </summary>
    public void RestoreDefaultCursor()
    {
        _change(defaultCursor);
    }

    /// <summary>
    /// Sets the local cursor.
    /// </summary>
    /// <param name="cursor">The cursor.</param>
    public void SetLocalCursor(Cursors cursor)
    {
        _change(cursor);
    }

    /// <summary>
    /// Cursors change only on TV devices, where both the system cursor and the emulated cursor are
    /// set to the same texture and hotspot.
    /// </summary>
    void _change(Cursors cursor)
    {
        if (Game.IsAndroidTV || Game.isTvOS)
        {
            switch (cursor)
            {
                case Cursors.Arrow:
                    Cursor.SetCursor(arrowTexture, Vector2.zero, CursorMode.Auto);
                    MouseEmulatorScript.instance.SetCursor("Arrow", Vector2.zero);
                    break;
                
                case Cursors.Busy:
                    Cursor.SetCursor(clockTexture, new Vector2(11, 11), CursorMode.Auto);
                    MouseEmulatorScript.instance.SetCursor("Clock", new Vector2(11, 11));
                    break;
                
                case Cursors.Look:
                    Cursor.SetCursor(examineTexture, new Vector2(8, 8), CursorMode.Auto);
                    MouseEmulatorScript.instance.SetCursor("Examine", new Vector2(8, 8));
                    break;

                case Cursors.Blocked:
                	Cursor.SetCursor(negativeTexture, new Vector2(15, 15), CursorMode.Auto);
                    MouseEmulatorScript.instance.SetCursor("Negative", new Vector2(15, 15));
					break;
                
                case Cursors.Enter:
                    Cursor.SetCursor(getinTexture, new Vector2(15, 15), CursorMode.Auto);
                    MouseEmulatorScript.instance.SetCursor("Getin", new Vector2(15, 15));
                    break;

                case Cursors.Arrest:
                    Cursor.SetCursor(arrestTexture, new Vector2(15, 15), CursorMode.Auto);
                    MouseEmulatorScript.instance.SetCursor("Arrest", new Vector2(15, 15));
                    break;
            }
        }
    }

    private void Awake()
    {
        Instance = this;
    }

}
