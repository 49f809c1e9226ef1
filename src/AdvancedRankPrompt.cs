/*
 * Runs a popup for reaching the advanced rank limit, with Upgrade and Skip buttons. Awake stores
 * the instance and hooks both buttons; Start fills the message and then hides the popup, so a Show
 * before Start would be undone. Upgrade hides it, toggles the pause button and opens the inventory
 * menu's ADD-INS entry; Skip swaps to the confirmation prompt.
 */
using UnityEngine;

public class AdvancedRankPrompt : MonoBehaviour {

    public static AdvancedRankPrompt mSelf;
    public TextMesh m_Title;
    public TextMesh m_Details;
    public Clickable3DObject m_Ugrade;
    public Clickable3DObject m_Skip;

    void Awake()
    {
        mSelf = this;

        m_Ugrade.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Ugrade_OnMouseUp);
        m_Skip.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Skip_OnMouseUp);
    }

    void m_Skip_OnMouseUp( object sender, int fingerID )
    {
        AdvancedRanksConfirmationPrompt.mSelf.Show();
        Hide();
    }

    void m_Ugrade_OnMouseUp( object sender, int fingerID )
    {
        Hide();
        PauseButton.mSelf.Toggle( true );
        InventoryHUD_BG.mSelf.ToggleMenuForCaption( "ADD-INS" );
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

    // Use this for initialization
    void Start()
    {
        // The suffix is fixed, so a limit of 20 reads 20th.
        m_Details.text = "Congratulations, you have reached the " + AddInsWindow.mAdvancedRankLimit + "th Rank!\nYou may continue playing for free but Experience\nwill no longer accrue until you purchase the\nAdvanced Ranks Add-In.";
        Hide();
    }
	
    // Update is called once per frame
    void Update()
    {
	
    }
}
