/*
 * Shows an error text by activating the dialog and filling its caption; pressing OK deactivates it
 * again, through a handler subscribed once in Awake.
 */
using UnityEngine;

public class ErrorMessageDialog : MonoBehaviour
{

    public Clickable3DObject m_ButtonOk;

    public TextMesh m_Caption;

    void Awake()
    {
        m_ButtonOk.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonOk_OnMousePressed);
    }

    public void Show(string errorMessage)
    {
        gameObject.SetActive(true);
        m_Caption.text = errorMessage;
    }

    void m_ButtonOk_OnMousePressed(object sender, int touchID)
    {
        gameObject.SetActive(false);
    }

    void Update()
    {

    }
}
