/*
 * Confirmation popup reached from the rank prompt's Skip: Go Back returns to that prompt, and
 * Close hides this one and clears the pause flag. Start hides it, so it begins hidden.
 */
using UnityEngine;

public class AdvancedRanksConfirmationPrompt : MonoBehaviour {
    public static AdvancedRanksConfirmationPrompt mSelf;

    public Clickable3DObject m_Close;
    public Clickable3DObject m_GoBack;

    void Awake()
    {
        mSelf = this;
        m_Close.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Close_OnMouseUp);
        m_GoBack.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_GoBack_OnMouseUp);
    }

    void m_GoBack_OnMouseUp( object sender, int fingerID )
    {
        AdvancedRankPrompt.mSelf.Show();
        Hide();
    }

    void m_Close_OnMouseUp( object sender, int fingerID )
    {
        Hide();
        // Only Close clears the pause flag; Go Back leaves it set, and the rank prompt's Show sets
        // it again anyway.
        PauseButton.mGamePaused = false;
    }

    public void Hide()
    {
        gameObject.SetActive( false );
    }

    public void Show()
    {
        PauseButton.mGamePaused = true;
        gameObject.SetActive( true );
    }

    void Start()
    {
        Hide();
    }

    // Update is called once per frame
    void Update()
    {
	
    }
}
