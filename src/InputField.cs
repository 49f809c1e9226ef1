/*
 * Collects a short line of text typed into a 3D text mesh. Show binds a target TextMesh and clears
 * it, and outside the editor it also opens the on-screen keyboard. Update then reads keystrokes
 * each frame and edits both m_Value and the displayed text. Pressing Enter, or closing the
 * on-screen keyboard, trims the value to m_MaxLength and raises InputComplete. Hide then unbinds
 * the target so Update stops reading input.
 */
using UnityEngine;

[RequireComponent( typeof(Clickable3DObject) )]
public class InputField : MonoBehaviour
{
    [HideInInspector]
    public Clickable3DObject m_TextInput;
    [HideInInspector]
    public FlashingTextCursor3D m_FlashingCursor;
    public Vector2              m_Dimensions = new Vector2(0.5f, 0.1f);
    public int                  m_MaxLength = 10;
    [HideInInspector]
    public string               m_Value = string.Empty;
    /// <summary>
    /// Characters in this string are dropped when typed. The Contains test in IsCharIgnored matches
    /// each single character, including the trailing space.
    /// </summary>
    public string               m_IgnoredChracters = "|,./;'[]\\<>?:\"{}!@#$%^&*()-=_+ ";

    private TouchScreenKeyboard m_iPhoneKeyboard;
    private Transform           m_Transform;
    private bool                m_KeyboardShown;
    private TextMesh            m_InputTarget;
    public bool                 m_IsPassword;
    private Rect                m_InputPosition;
    public GUIStyle             m_GuiStyle;

    public delegate void InputComplete_EventHandler(InputField sender, string text);
    public event InputComplete_EventHandler InputComplete;

    #region Monobehaviour Methods

    //-------------------------------
    void Awake()
    {
        m_TextInput = GetComponent<Clickable3DObject>();
        m_FlashingCursor = GetComponentInChildren<FlashingTextCursor3D>();
        m_Transform = transform;
    }
    //-------------------------------

    void OnEnable()
    {
    }

    #endregion

    public void Show(ref TextMesh target)
    {
        // In the editor no on-screen keyboard is opened, so only Input.inputString feeds the
        // field. m_KeyboardShown stays false, and Update never touches m_iPhoneKeyboard.
        if( !Application.isEditor )
        {
            TouchScreenKeyboard.hideInput = false;
            m_iPhoneKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.ASCIICapable);   
            
            m_KeyboardShown = true;
        }
        m_InputTarget = target;

        target.text = string.Empty;
        if( null != m_FlashingCursor ){ m_FlashingCursor.enabled = true;}
        m_Value = string.Empty;
    }

    public void Hide()
    {
        
        if( null != m_FlashingCursor ){ m_FlashingCursor.enabled = false; }
        m_KeyboardShown = false;
        m_InputTarget = null;
    }

    void Update()
    {
        // Nothing is read until Show has bound a target, and Hide sets it back to null.
        if (null == m_InputTarget){ return; }
        

        char[] keys = Input.inputString.ToCharArray();

        foreach (char k in keys)
        {
            // Backspace key - 8
            if (8 == k)
            {
                if (m_InputTarget.text.Length > 0)
                {
                    m_InputTarget.text = m_InputTarget.text.Substring(0, m_InputTarget.text.Length - 1);
                }
                if (m_Value.Length > 0)
                {
                    m_Value = m_Value.Substring(0, m_Value.Length - 1);
                }
            }// New Line key - 10, 13
            else if (k == '\n' || k == '\r')
            {
                SendComplete(m_Value);
                Hide();
            }
            else if (!IsCharIgnored(k) && m_InputTarget.text.Length < m_MaxLength)
            {
                // The length check reads the displayed text, which has one character per value
                // character even when masked. So at most m_MaxLength characters are kept.
                m_Value += k;
                m_InputTarget.text = ApplyPassword(m_Value);
            }
        }

        // For iOS keyboard
        if (m_KeyboardShown && !m_iPhoneKeyboard.active)
        {
            // Reached once the on-screen keyboard closes. Its text replaces whatever was typed,
            // cut to m_MaxLength. InputComplete fires only if the user confirmed with done.
            UpdateValue(m_iPhoneKeyboard.text);

            if (null != InputComplete && m_iPhoneKeyboard.done)
            {
                SendComplete(m_iPhoneKeyboard.text);                
            }

            Hide();
        }
    }

    void UpdateValue(string text)
    {
        // Example: with m_MaxLength 10, a 12-character text keeps its first 10 characters.
        if (text.Length > m_MaxLength)
            text = text.Substring(0, m_MaxLength);

        m_Value = text;
    }

    void SendComplete(string text)
    {
        UpdateValue(text);
        if (null != InputComplete)
        {
            // Listeners receive the value after ApplyPassword, so with m_IsPassword set they get
            // one asterisk per character.
            InputComplete(this, ApplyPassword(m_Value));
        }
    }

    string ApplyPassword(string value)
    {
        if (m_IsPassword)
        {
            return new string('*', value.Length);
        }
        return value;
    }

    bool IsCharIgnored(char c)
    {
        return m_IgnoredChracters.Contains(c.ToString());
    }
}
