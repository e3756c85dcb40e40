/*
 * Shows a name label and HP bar above the player the local player last hit. A PLAYER_HIT event
 * picks the target: online, the event's player id must match the local Photon player; offline, its
 * name parameter must match this object's name. Each hit restarts a six-second timer that Update
 * counts down. When the timer runs out, Update clears the target and OnGUI stops drawing.
 */
using UnityEngine;

public class PlayerTargetManager : MonoBehaviour
{
    private const float ResetTargetHPBarTime = 6.0f;

    public GUISkin guiSKin;
    private Transform target;
    private PlayerDamage targetDmg;
    /// <summary>
    /// Timer for HP bar. Resets HP bar, when equal to zero.
    /// </summary>
    private float resetTargetTimer = 0.0f;
    private GUIStyle hpStyle = new GUIStyle();
    private Color firstColor = new Color(0.91f, 0.24f, 0.25f, 1.0f);
    public Texture2D hpLine;

    void Awake()
    {
        // guiSKin must be assigned in the inspector before Awake, since its font and Label size
        // are read here.
        hpStyle.font = guiSKin.font;
        hpStyle.fontSize = guiSKin.GetStyle("Label").fontSize;
        hpStyle.normal.textColor = Color.white;
        hpStyle.alignment = TextAnchor.MiddleCenter;
    }

    void Start()
    {
        // Paired with UnRegister in OnDestroy so the handler does not outlive this component.
        EventsManager.Register(OnEvent);
    }

    void OnDestroy()
    {
        EventsManager.UnRegister(OnEvent);
    }

    // Picks the hit player as the target whose HP bar is shown
    void OnEvent(EventsManager sender, GameEventArgs _event)
    {
        // Registration stays while the component is disabled, so events are ignored here instead.
        if (!enabled) return;

        switch (_event.nType)
        {
            case eEventType.PLAYER_HIT:
                if (GlobalManager.Instance.OnlineGame)
                {
                    int nPlayerId = _event.nParam1;
                    GameObject obj = _event.obj1;
                    if (PhotonNetwork.player.ID == nPlayerId && obj.GetComponent<PlayerDamage>())
                    {
                        // Targets whose DrawPlayerName is present and enabled are skipped.
                        if (obj.GetComponent<DrawPlayerName>() == null || (!obj.GetComponent<DrawPlayerName>().enabled))
                        {
                            target = obj.transform;
                            targetDmg = obj.GetComponent<PlayerDamage>();
                            resetTargetTimer = ResetTargetHPBarTime;
                        }
                    }
                }
                else
                {
                    string strGameObjectName = _event.strParam2;
                    GameObject obj = _event.obj1;
                    if (strGameObjectName == gameObject.name && obj.GetComponent<PlayerDamage>())
                    {
                        if (obj.GetComponent<DrawPlayerName>() == null || (!obj.GetComponent<DrawPlayerName>().enabled))
                        {
                            target = obj.transform;
                            targetDmg = obj.GetComponent<PlayerDamage>();
                            resetTargetTimer = ResetTargetHPBarTime;
                        }
                    }
                }

                break;
        }
    }

    void Update()
    {
        if (target != null)
        {
            if (resetTargetTimer > 0.0f)
            {
                // The target is cleared on the frame after the timer reaches zero or below.
                resetTargetTimer -= Time.deltaTime;
            }
            else
            {
                resetTargetTimer = 0.0f;
                target = null;
                targetDmg = null;
            }
        }
    }

    void OnGUI()
    {
        if (target == null) return;
        // Skips drawing while time is stopped.
        if (Time.timeScale <= 0.001f) return;
        GUI.skin = guiSKin;
        GUI.depth = 2;
        float dist = 0.0f;
        GUI.color = firstColor;
        if (Camera.main)
        {
            Vector3 VPos = Camera.main.WorldToScreenPoint(target.position + new Vector3(0.0f, 2.3f, 0.0f));
            // Raises the label by three pixels per unit of depth, capped at 30: depth 5 gives 15,
            // and depth 10 or more gives 30.
            if (VPos.z * 3 < 30)
            {
                dist = VPos.z * 3;
            }
            else
            {
                dist = 30;
            }

            // Negative z means the point is behind the camera. Screen y is flipped below because
            // GUI rects start at the top.
            if (VPos.z > 0)
            {
                float currentHp = targetDmg.currentHp;

                if (target != gameObject.transform)
                {
                    GUI.Label(new Rect(VPos.x - Screen.width * 0.05f,
                                                        Screen.height - VPos.y - 5 - dist,
                                                        Screen.width * 0.1f,
                                                        Screen.height * 0.02f),
                                                        target.name, hpStyle);
                }
                // Thresholds are absolute HP values, not fractions of max HP.
                if (currentHp > 60.0f) GUI.color = Color.green;
                else if (currentHp > 30.0f) GUI.color = Color.yellow;
                else GUI.color = Color.red;
                // Box width is max HP times 0.1% of screen width, for example 100 HP on a
                // 1920-pixel screen gives 192 pixels. The fill texture starts at the same x, so it
                // shrinks from the right as currentHp drops.
                GUI.Box(new Rect(VPos.x - targetDmg.hp * Screen.width * 0.001f / 2,
                                                    Screen.height - VPos.y + Screen.height * 0.025f - dist,
                                                    targetDmg.hp * Screen.width * 0.001f,
                                                    Screen.height * 0.006f),
                                                    string.Empty);

                GUI.DrawTexture(new Rect(VPos.x - targetDmg.hp * Screen.width * 0.001f / 2,
                                                    Screen.height - VPos.y + Screen.height * 0.025f - dist,
                                                    currentHp * Screen.width * 0.001f,
                                                    Screen.height * 0.006f),
                                                    hpLine);
            }
        }
    }
}
