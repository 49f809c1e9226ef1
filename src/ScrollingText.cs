/*
 * Drives one pooled TextMesh label through timed display modes. Each Show* entry point sets the
 * caption and position, sets m_Behavior, and schedules callbacks by method name with
 * MonoBehaviour.Invoke. While the label is not Stopped, Update moves it each frame, and in
 * Bouncing mode Update also checks whether the velocity is due to reverse. Scrolling and
 * FlashingTimed end through a scheduled Hide. FlashingStatic and Bouncing end only when Hide is
 * called or when m_SecondsPerSwitch is not positive. Hide deactivates the GameObject and the Show*
 * methods do not reactivate it, so Show has to be called for Update and the invokes to run.
 */
using UnityEngine;

/// <summary>
/// A pooled HUD label driven by a Behavior. Hide always returns it to Stopped, cancels its pending
/// Invoke calls and deactivates its GameObject.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class ScrollingText : MonoBehaviour
{
    public enum Behavior
    {
        Stopped,
        Scrolling,
        FlashingTimed,
        FlashingStatic,
        Bouncing
    }

    /// <summary>
    /// Both values are added to the position once per frame, not scaled by Time.deltaTime, so
    /// on-screen speed depends on frame rate.
    /// </summary>
    private Vector2 m_Velocity;
    private Vector2 m_Acceleration;

    /// <summary>
    /// Toggle or bounce period for FlashingStatic and Bouncing; when it is zero or negative those
    /// modes call Hide instead of continuing.
    /// </summary>
    private float m_SecondsPerSwitch;
    private float m_SpawnTime;
    private float m_lifeTimeInSeconds;

    [HideInInspector]
    public Transform m_LocalTransform;

    /// <summary>
    /// Uses realtimeSinceStartup, which time scale does not affect, while m_SpawnTime uses
    /// Time.time.
    /// </summary>
    private float m_LastBounce;

    private ScrollingText.Behavior m_Behavior;

    private TextMesh m_TextMesh;

    private Vector3 m_DefaultScale;

    private MeshRenderer m_TextMeshRenderer;

    void Awake()
    {
        // GetComponentInChildren checks this GameObject first, so the TextMesh that
        // RequireComponent guarantees here is the one found.
        m_TextMesh = GetComponentInChildren<TextMesh>();
        m_TextMeshRenderer = m_TextMesh.GetComponent<MeshRenderer>();
        m_LocalTransform = transform;
        m_DefaultScale = transform.localScale;
    }

    void Start()
    {
        // Pooled labels start hidden, Stopped and inactive until a Show call.
        Hide();
    }

    public string Caption
    {
        get
        {
            return m_TextMesh.text;
        }
    }

    public float SecondsPerSwitch
    {
        get
        {
            return m_SecondsPerSwitch;
        }
    }

    public bool IsActive
    {
        get
        {
            return (m_Behavior != Behavior.Stopped);
        }
    }

    void Update()
    {
        if (m_Behavior != Behavior.Stopped)
        {
            if (m_Acceleration.magnitude > 0.0f)
            {
                // apply current velocity to position
                float tSeconds = Time.time - m_SpawnTime;
                // The acceleration term grows with the fraction of lifetime elapsed. With a
                // lifetime of 2 s, 1 s in and acceleration (0, 0.1), each frame adds velocity plus
                // (0, 0.05).
                Vector2 accelerationDeltaFactor = tSeconds / m_lifeTimeInSeconds * m_Acceleration;
                m_LocalTransform.position = new Vector3(
                    m_LocalTransform.position.x + m_Velocity.x + accelerationDeltaFactor.x,
                    m_LocalTransform.position.y + m_Velocity.y + accelerationDeltaFactor.y,
                    m_LocalTransform.position.z);
            }
            else
            {
                // apply current velocity to position
                m_LocalTransform.position = new Vector3(
                    m_LocalTransform.position.x + m_Velocity.x,
                    m_LocalTransform.position.y + m_Velocity.y,
                    m_LocalTransform.position.z);
            }

            
            switch (m_Behavior)
            {
                case Behavior.Bouncing:
                    // Runs every frame; SwitchDirectionAndInvoke reverses the velocity only after
                    // a full m_SecondsPerSwitch has passed since the last bounce.
                    SwitchDirectionAndInvoke();
                    break;
            }
        }
    }

    public void ShowScrolling(string caption, Vector3 origin, Vector2 velocity, float lifeTimeInSeconds)
    {
        ShowScrolling(caption, origin, velocity, lifeTimeInSeconds, ScrollingTextManager.MaterialColor.White);
    }

    public void ShowScrolling(string caption, Vector3 origin, Vector2 velocity, float lifeTimeInSeconds, ScrollingTextManager.MaterialColor color )
    {
        ShowScrolling(caption, origin, velocity, lifeTimeInSeconds, color, new Vector2(0.0f, 0.0f));
    }

    public void ShowScrolling(string caption, Vector3 origin, Vector2 velocity, float lifeTimeInSeconds, ScrollingTextManager.MaterialColor color, Vector2 acceleration)
    {
        SwitchVisibility(true);
        m_TextMesh.text = caption;
        m_LocalTransform.position = origin;
        m_Behavior = Behavior.Scrolling;

        m_Velocity = velocity;
        m_Acceleration = acceleration;
        m_SpawnTime = Time.time;
        m_lifeTimeInSeconds = lifeTimeInSeconds;
        m_TextMeshRenderer.sharedMaterial = ScrollingTextManager.GetMaterialForColor(color);

        Invoke("Hide", lifeTimeInSeconds);
    }

    public void ShowFlashingTimed(string caption, Vector3 position, int totalFlashes, float lifeTimeInSeconds)
    {
        ShowFlashingTimed(caption, position, totalFlashes, lifeTimeInSeconds, ScrollingTextManager.MaterialColor.White);
    }

    public void ShowFlashingTimed(string caption, Vector3 position, int totalFlashes, float lifeTimeInSeconds, ScrollingTextManager.MaterialColor color)
    {
        m_Behavior = Behavior.FlashingTimed;

        SwitchVisibility(true);
        m_TextMesh.text = caption;
        m_TextMeshRenderer.sharedMaterial = ScrollingTextManager.GetMaterialForColor(color);

        m_LocalTransform.position = position;

        // With 3 s and 6 flashes, each switch is 0.5 s and toggles fire at 0.5, 1.0 … 3.0 s; the
        // last one coincides with Hide. If totalFlashes is 0, the float division gives infinity,
        // the loop is skipped and only Hide is scheduled.
        float secondsPerSwitch = lifeTimeInSeconds / totalFlashes;

        for (int i = 0; i < totalFlashes; ++i)
        {
            Invoke("SwitchVisibility", secondsPerSwitch * (i + 1));
        }

        Invoke("Hide", lifeTimeInSeconds);
    }

    /// <summary>
    /// Neither this method nor ShowBouncingStatic sets a material; they keep the white one that
    /// Hide restored.
    /// </summary>
    public void ShowFlashingStatic(string caption, Vector3 position, float secondsPerSwitch)
    {
        m_Behavior = Behavior.FlashingStatic;

        SwitchVisibility(true);
        m_TextMesh.text = caption;
        m_LocalTransform.position = position;
        m_SecondsPerSwitch = secondsPerSwitch;

        Invoke("SwitchVisibilityAndInvoke", m_SecondsPerSwitch);
    }

    public void ShowBouncingStatic(string caption, Vector3 position, Vector2 velocity, float secondsPerSwitch)
    {
        m_Behavior = Behavior.Bouncing;

        SwitchVisibility(true);
        m_TextMesh.text = caption;
        m_LocalTransform.position = position;
        m_Velocity = velocity;

        m_SecondsPerSwitch = secondsPerSwitch;
        m_LastBounce = Time.realtimeSinceStartup;

        // This scheduled call runs once; after it, Update keeps calling the same method every
        // frame.
        Invoke("SwitchDirectionAndInvoke", m_SecondsPerSwitch);
    }

    private void SwitchVisibility()
    {
        // Toggles only the renderer; the GameObject stays active, so the Invoke chain keeps
        // running while the label is invisible.
        SwitchVisibility(!m_TextMeshRenderer.enabled);
    }

    private void SwitchVisibility(bool enabled)
    {
        m_TextMeshRenderer.enabled = enabled;
    }

    private void SwitchVisibilityAndInvoke()
    {
        if (m_SecondsPerSwitch > 0.0f)
        {
            SwitchVisibility();
            // Reschedules itself, so flashing continues until Hide cancels the pending call.
            Invoke("SwitchVisibilityAndInvoke", m_SecondsPerSwitch);
        }
        else
        {
            this.Hide();
        }
    }

    private void SwitchDirection()
    {
        m_Velocity = -m_Velocity;
    }

    private void SwitchDirectionAndInvoke()
    {
        if (m_SecondsPerSwitch > 0.0f)
        {
            if ((m_LastBounce + m_SecondsPerSwitch) < Time.realtimeSinceStartup)
            {
                SwitchDirection();
                m_LastBounce = Time.realtimeSinceStartup;
            }
        }
        else
        {
            this.Hide();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        // Resets the label to its idle state: no pending invokes, stopped, zero switch period,
        // white material, no velocity or acceleration, default scale. This way the next Show
        // starts clean.
        CancelInvoke();
        m_Behavior = Behavior.Stopped;
        m_SecondsPerSwitch = 0.0f;
        SwitchVisibility(false);

        m_TextMeshRenderer.sharedMaterial = ScrollingTextManager.GetMaterialForColor(ScrollingTextManager.MaterialColor.White);
        m_Velocity = new Vector2(0.0f, 0.0f);
        m_Acceleration = new Vector2(0.0f, 0.0f);
        m_LocalTransform.localScale = m_DefaultScale;
        gameObject.SetActive(false);
    }
}
