using System;
using UnityEngine;

/// <summary>
/// Cycles through test effect prefabs by key and eases the main camera toward the chosen one.
/// </summary>
public class EffectTester : MonoBehaviour
{
    /// <summary>
    /// The effect we want to test
    /// </summary>
    public Transform[] _testEffects;

    /// <summary>
    /// How far we want to zoom in to specific areas of the effect.  Play around with value to reduce clipping.
    /// Not all effects/rigs/models are the same size so one might work well while another does not
    /// </summary>
    public float[] _effectZoomLevels;

    /// <summary>
    /// This transform is what the camera rotates to so that it always focus on the effect
    /// </summary>
    public Transform[] _effectLookAtObjects;

    /// <summary>
    /// Our current effect
    /// </summary>
    private Transform _currentEffect;

    /// <summary>
    ///Distance the camera is from the object 
    /// </summary>
    private float _camDistance;

    /// <summary>
    /// The direction we want our camera to be
    /// </summary>
    private Vector3 _camDirection;

    /// <summary>
    /// Which effect we are testing
    /// </summary>
    private int _index;

    /// <summary>
    /// Display the name of the effect in play
    /// </summary>
    public TextMesh _effectName;
    
    /// <summary>
    /// Display the LOD of the system
    /// </summary>
    public TextMesh _effectLOD;

    /// <summary>
    /// How fast our camera moves when you switch between effect we're testing
    /// </summary>
    private float _camChangeSpeed = 10;

    /// <summary>
    /// Text for GUI
    /// </summary>
    private string _effectNameText = string.Empty;
    /// <summary>
    /// Default text until SetLODText runs; it stays this way when there is no EffectManager.
    /// </summary>
    private string _effectLODText = "Current LOD = Low";
    

    /// <summary>
    /// _effectZoomLevels, _testEffects and _effectLookAtObjects must all be non-empty and indexed
    /// alike, or Start and Update throw.
    /// </summary>
    void Start()
    {
        //Manually set the first zoom level to 1
        _effectZoomLevels[0] = 1;

        //Calculate the distance between our camera and test object
        _camDistance = (Camera.main.transform.position - transform.position).magnitude;

        //Get the direction the camera is pointing so we can rotate it around when we use keyboard commands
        _camDirection = (Camera.main.transform.position - transform.position).normalized;


        // Registers the text refresh before SpawnTestEffect and SetLODText set the first state.
        RegisterLODInterest();
        SpawnTestEffect(0);
        SetLODText();
    }

    /// <summary>
    /// Register LOD settings changed events so we can adjust text on screen to display correct LOD
    /// </summary>
    public void RegisterLODInterest()
    {
        // Without an EventManager the LOD text only updates once at Start.
        if (EventManager.Instance != null)
        {
            EventManager.Instance.RegisterCallback(EventManager.EventID.LOD_SETTING_CHANGED, HandleLODChange);
        }
    }

    /// <summary>
    /// The event manager may outlive the tester, so the callback goes with it
    /// </summary>
    void OnDestroy()
    {
        if (EventManager.Instance != null)
        {
            EventManager.Instance.UnregisterCallback(EventManager.EventID.LOD_SETTING_CHANGED, HandleLODChange);
        }
    }

    /// <summary>
    /// LOD settings have changed so update out text display
    /// </summary>
    /// <param name="eventID">LOD settings changed</param>
    private void HandleLODChange(EventManager.EventID eventID)
    {
        if (eventID == EventManager.EventID.LOD_SETTING_CHANGED)
        {
            SetLODText();
        }
    }

    /// <summary>
    /// Change update demo LOD text on screen
    /// </summary>
    private void SetLODText()
    {
        // Only the three known LODs change the text; any other value leaves the previous text.
        if (EffectManager.Instance != null && _effectLOD != null)
        {
            switch (EffectManager.Instance._globalEffectLOD)
            {
                case Effect.EFFECT_LOD.LOW:
                    _effectLOD.text = _effectLODText = "Current LOD = Low";
                    break;
                case Effect.EFFECT_LOD.MEDIUM:
                    _effectLOD.text = _effectLODText = "Current LOD = Medium";
                    break;
                case Effect.EFFECT_LOD.HIGH:
                    _effectLOD.text = _effectLODText = "Current LOD = High";
                    break;
            }
        }
    }
	
	void Update ()
	{
	    // Keys 1 to 4 map to indices 0 to 3, so fewer than four test effects makes a higher key
	    // throw.
	    if (Input.GetKeyDown(KeyCode.Alpha1))
	    {
	        SpawnTestEffect(0);
	    }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SpawnTestEffect(1);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SpawnTestEffect(2);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            SpawnTestEffect(3);
        }

        // LOD keys do nothing without an EffectManager.
        if (EffectManager.Instance != null)
        {
	        if (Input.GetKeyDown(KeyCode.L))
	        {
                EffectManager.Instance.AdjustLOD(Effect.EFFECT_LOD.LOW);
	        }

	        if (Input.GetKeyDown(KeyCode.M))
	        {
                EffectManager.Instance.AdjustLOD(Effect.EFFECT_LOD.MEDIUM);
	        }

	        if (Input.GetKeyDown(KeyCode.H))
	        {
                EffectManager.Instance.AdjustLOD(Effect.EFFECT_LOD.HIGH);
	        }
        }

        // Move camera to a new position based on the _zoomLevel for this effect.
        //Change values of _effectZoomLevels depending on the effect model we're using
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, _camDirection * (_camDistance * _effectZoomLevels[_index]), 0.25f * Time.deltaTime * _camChangeSpeed);

        // Both lerps use 0.25 * deltaTime * 10; at 60 fps that is about 4% of the remaining gap
        // per frame, so the camera eases in rather than snaps.
        Camera.main.transform.rotation = Quaternion.Lerp(Camera.main.transform.rotation,
                    Quaternion.LookRotation(_effectLookAtObjects[_index].position - Camera.main.transform.position),
                    0.25f * Time.deltaTime * _camChangeSpeed);
	}

    /// <summary>
    /// Create an instance of the new test effect and remove the current effect
    /// </summary>
    /// <param name="index">Which test effect to use.  Set directly in UNity editor</param>
    private void SpawnTestEffect(int index)
    {
        // Only one test effect exists at a time; the old one is destroyed before the new spawn.
        if (_currentEffect != null)
        {
            //Destroy it so that we can show the new effect
            Destroy(_currentEffect.gameObject);
        }

        _index = index;

        //Instantiate the text effect at the origin with no rotation
        _currentEffect = (Transform)Instantiate(_testEffects[_index], transform.position, Quaternion.identity);

        if (_effectName != null)
        {
            // Instantiated objects carry a "(Clone)" suffix; the part before the first '(' is the
            // prefab name.
            string[] fxName = _currentEffect.name.Split('(');
            _effectName.text = _effectNameText = "Current Effect = " + fxName[0];
        }
    }

    /// <summary>
    /// These buttons only show text; their return values are ignored.
    /// </summary>
    private void OnGUI()
    {
        GUILayout.Button(new GUIContent("Keys L, M and H change the level of detail (LOD)"));
        GUILayout.Button(new GUIContent("Keys 1, 2, 3 and 4 change the demonstration effect."));
        GUILayout.Space(10);
        GUILayout.Button(new GUIContent(_effectLODText));
        GUILayout.Button(new GUIContent(_effectNameText));
        GUILayout.Space(10);
        // The hints for index 0 to 3 match the four effect keys; other indices show no hint.
        switch (_index)
        {
            case 0:
                GUILayout.Button(new GUIContent("Single Left Mouse Click Activates Effect"));
                break;
            case 1:
                GUILayout.Button(new GUIContent("Single Left Mouse Click Activates Effect"));
                GUILayout.Button(new GUIContent("Hold Left Mouse To Draw Fire"));
                break;
            case 2:
                GUILayout.Button(new GUIContent("Single Left Mouse Click Activates Effect"));
                GUILayout.Button(new GUIContent("Hold Left Mouse To Increase Projectile Speed"));
                break;
            case 3:
                GUILayout.Button(new GUIContent("Single Left Mouse Click Activates Effect"));
                GUILayout.Button(new GUIContent("Hold Left Mouse To Continually Create Effect"));
                break;
        }
    }
}
